using System.Collections.Generic;

/// <summary>
/// Which game service achievement a cleared stage or a reached level earns: the value is the
/// achievement's number in GameServiceManager.Achievements, counting from 1.
/// </summary>
public static class AchievementsList
{
	// By encounter ID read as a number, e.g. 10105.
	public static readonly Dictionary<int, int> ClearEncounterDictionary = new Dictionary<int, int>();

	// By player level.
	public static readonly Dictionary<int, int> UserLevelDictionary = new Dictionary<int, int>();
}
