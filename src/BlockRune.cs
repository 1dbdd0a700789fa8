/*
 * Turns its Rune into a block obstacle on Start and switches to a damaged sprite at 1 hp. At 0 hp
 * it spawns a rock-piece effect and removes itself, and OnDestroy then returns the Rune to its
 * previous type.
 */
using UnityEngine;

public class BlockRune : BaseObstacleRune
{
	public bool isDestroy;

	public override void Start()
	{
		if (rune == null)
		{
			this.rune = base.GetComponent<Rune>();
		}
		Sprt_name = "rune_boss_block";
		obstacleRuneType = SkillData.RuneType.RUNETYPE_BLOCK;
		rune.kindType = Rune.KINDTYPE.OBSTACLERUNE;
		rune.mRuneType = SkillData.RuneType.RUNETYPE_BLOCK;
		rune.Sprt_boss.spriteName = Sprt_name;
		rune.Sprt_boss.enabled = true;
		isDestroy = false;
	}

	public override void Update()
	{
		// isDestroy stops a second effect from spawning on a later frame, because Unity delays the
		// actual destruction until after the current Update loop.
		if (this != null && runeHp <= 0 && !isDestroy)
		{	
			isDestroy = true;
			
			GameObject fxObject = Instantiate(PuzzleEffectManager.Singleton.getAboutBombResource(PuzzleEffectManager.ABOUTBOMBEFFECT.rockPiece01))as GameObject;
			if( fxObject == null ) return;

			fxObject.transform.parent = GameObject.Find("BoardEffectParent").transform;
			NGUITools.SetLayer(fxObject, GameObject.Find("BoardEffectParent").layer);
			fxObject.transform.localScale = Vector3.one;
			fxObject.transform.localEulerAngles = Vector3.zero;
			fxObject.transform.localPosition = rune.gameObject.transform.localPosition;
			Destroy(fxObject, EffectManager.GetEffectLifeTime(fxObject));
			
			// Only this component is destroyed, which runs OnDestroy below and leaves the Rune
			// object on the board.
			Destroy(this);
		}
		else if (this != null && runeHp > 0 && runeHp <= 1 && !isDestroy)
		{
			Sprt_name = "rune_boss_block1";
			rune.Sprt_boss.spriteName = Sprt_name;
		}
	}

	public void OnDestroy()
	{
		// Restores the kind and type from mLastRuneType, so the tile plays as an ordinary rune
		// again.
		rune.kindType = Rune.KINDTYPE.RUNE;
		rune.SetType((int)rune.mLastRuneType);
		rune.Sprt_boss.enabled = false;
		rune.ExplosionByBomb = false;
	}
}
