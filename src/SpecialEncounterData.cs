/// <summary>
/// A stage of the special (event) dungeon. It is played as an encounter is, but it is open only
/// for a limited time.
/// </summary>
public class SpecialEncounterData : EncounterData
{
	// When the stage closes, in server time (seconds).
	public long EndTime;

	public SpecialEncounterData()
	{
		EndTime = 0;
	}

	// Seconds left before the stage closes; negative once it has.
	public long TimeLimit
	{
		get { return EndTime - SystemConfig.GetCurServerTime(); }
	}
}
