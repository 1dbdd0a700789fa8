/*
 * Bomb kinds, with INVALID fixed at 0 so the twelve real kinds start at 1.
 */
using UnityEngine;

public enum BOMB {
	INVALID = 0,

	NORMAL,
	ANTI,
	HEAL, 

	RUNECHAIN,
	WARP,
	CLUST,

	STUN,
	RUNEDRAIN,
	MYSTERY,

	TIMER,
	BLOCK,
	CHAINED
}
