/// <summary>
/// What kind of recipe a reward or product hands out; the server sends the member name.
/// </summary>
public enum FormulaKind
{
	FORMULA_NONE,
	FORMULA_MIX,
	FORMULA_EVOLVE,
}
