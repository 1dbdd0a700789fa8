/*
 * Banner sizes numbered from 1 (BANNER) to 5 (MEDIUM_RECTANGLE); no member has the value 0.
 */
using UnityEngine;


public enum GADBannerSize
{
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}
