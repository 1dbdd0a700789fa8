/*
 * Bomb levels with INVALID at 0, so LEVEL1 through LEVEL4 equal 1 through 4.
 */
using UnityEngine;

public enum BOMB_LEVEL {
	INVALID = 0,

	LEVEL1,
	LEVEL2,
	LEVEL3,
	LEVEL4,
}
