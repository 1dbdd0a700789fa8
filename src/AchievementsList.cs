using System.Collections.Generic;

/// <summary>
/// Which game service achievement a cleared stage or a reached level earns: the value is the
/// achievement's number in GameServiceManager.Achievements, counting from 1. The first zone's
/// stages earn the first five, a few levels the next four.
/// </summary>
public static class AchievementsList
{
	// By encounter ID read as a number, e.g. 10105.
	public static readonly Dictionary<int, int> ClearEncounterDictionary = new Dictionary<int, int>
	{
		{ 10101, 1 },
		{ 10102, 2 },
		{ 10103, 3 },
		{ 10104, 4 },
		{ 10105, 5 }
	};

	// By player level.
	public static readonly Dictionary<int, int> UserLevelDictionary = new Dictionary<int, int>
	{
		{ 5, 6 },
		{ 10, 7 },
		{ 15, 8 },
		{ 20, 9 }
	};
}
