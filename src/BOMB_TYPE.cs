/*
 * Bomb blast shapes: INVALID is 0, and the six shapes run from COLUMN at 1 to DOT at 6.
 */
using UnityEngine;

public enum BOMB_TYPE {
	INVALID = 0,

	COLUMN,
	ROW,
	CROSS,
	CROSS_EXPANSION,
	CROSS_STAR,
	DOT,
}
