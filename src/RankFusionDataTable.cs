/// <summary>
/// Fusion by rank (rarity): feeding material henches to a base hench. The server applies the
/// fusion; these give the cost and experience the fusion window shows beforehand. Both tables are
/// indexed by (int)HenchRarity.
/// </summary>
public class RankFusionDataTable
{
	// Coins per material, per level of the base hench.
	private static readonly int[] CostByBaseRarity = new int[6] { 0, 100, 150, 200, 300, 500 };
	// Experience a material gives, per level of the material.
	private static readonly int[] ExpByMaterialRarity = new int[6] { 0, 100, 200, 400, 800, 1600 };

	/// <summary>
	/// A level 3 rare base with 2 materials costs 200 * 3 * 2 = 1200 coins.
	/// </summary>
	public static int GetCost(HenchUserData target, int materialCount)
	{
		return CostByBaseRarity[(int)target.Rarity] * target.Level * materialCount;
	}

	/// <summary>
	/// The sum over the materials: a level 2 common and a level 1 uncommon give 100 * 2 + 200 * 1 =
	/// 400.
	/// </summary>
	public static int CalculateHenchExp(HenchUserData target, HenchUserData[] materials)
	{
		int exp = 0;
		for (int i = 0; i < materials.Length; i++)
		{
			if (materials[i] == null) continue;

			exp += ExpByMaterialRarity[(int)materials[i].Rarity] * materials[i].Level;
		}
		return exp;
	}
}
