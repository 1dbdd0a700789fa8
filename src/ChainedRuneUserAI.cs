/*
 * Two components work together here. ChainedRune turns a rune into a chained obstacle with a boss
 * sprite; once its runeHp reaches zero, it restores the rune's previous type, spawns a chain-piece
 * effect at the rune's position and removes itself. ChainedRuneUserAI counts turns. On turns where
 * it may act, it asks obstacleRuneSystem to place chained runes, and Update waits for that
 * system's getComplete before calling HenchMove. On other turns it ends the turn at once.
 */
using System;
using UnityEngine;

public class ChainedRune : BaseObstacleRune
{
	public bool isDestroy;

	public override void Start()
	{
		if (rune == null)
		{
			rune = base.GetComponent<Rune>();
		}
		Sprt_name = "rune_boss_chained";
		this.obstacleRuneType = SkillData.RuneType.RUNETYPE_CHAINED;
		rune.kindType = Rune.KINDTYPE.OBSTACLERUNE;
		rune.mRuneType = SkillData.RuneType.RUNETYPE_CHAINED;
		rune.Sprt_boss.spriteName = Sprt_name;
		rune.Sprt_boss.enabled = true;
		isDestroy = false;
	}

	public override void Update()
	{
		// isDestroy makes the restore and effect run once, since Destroy only removes the
		// component at the end of the frame.
		if (this != null && runeHp <= 0 && !isDestroy)
		{
			rune.kindType = Rune.KINDTYPE.RUNE;
			rune.SetType((int)rune.mLastRuneType);
			rune.Sprt_boss.enabled = false;
			rune.ExplosionByBomb = false;
			isDestroy = true;
			GameObject gameObject = UnityEngine.Object.Instantiate(PuzzleEffectManager.Singleton.getAboutBombResource(PuzzleEffectManager.ABOUTBOMBEFFECT.chainPiece01)) as GameObject;
			if (gameObject == null)
			{
				return;
			}
			gameObject.transform.parent = GameObject.Find("BoardEffectParent").transform;
			NGUITools.SetLayer(gameObject, GameObject.Find("BoardEffectParent").layer);
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localEulerAngles = Vector3.zero;
			gameObject.transform.localPosition = rune.gameObject.transform.localPosition;
			UnityEngine.Object.Destroy(gameObject, EffectManager.GetEffectLifeTime(gameObject));
			// Removing this component fires OnDestroy, which resets the rune again with the same
			// values.
			UnityEngine.Object.Destroy(rune.GetComponent<ChainedRune>());
		}
	}

	/// <summary>
	/// Restores the rune whenever the component goes away, whether or not its hp reached zero.
	/// </summary>
	public void OnDestroy()
	{
		rune.kindType = Rune.KINDTYPE.RUNE;
		rune.SetType((int)rune.mLastRuneType);
		rune.Sprt_boss.enabled = false;
		rune.ExplosionByBomb = false;
	}
}
[RequireComponent(typeof(obstacleRuneSystem))]
public class ChainedRuneUserAI : PVEAI
{
	public obstacleRuneSystem obstacleRunesystem;

	public BossIcon bossIcon;

	private bool IsBehaviored = true;

	public int makeRuneCount = 5;

	public int maxRuneCount = 1;

	public int runeHp = 1;

	public override void Init()
	{
		base.Init();
		obstacleRunesystem = base.GetComponent<obstacleRuneSystem>();
		// These assignments overwrite any values set on the component in the Inspector.
		runeHp = 1;
		makeRuneCount = 5;
		if (TurnManager.Singleton != null)
		{
			bossIcon = TurnManager.Singleton.bossIcon;
		}
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		// IsBehaviored starts true, so nothing runs until Play clears it; it is set again here so
		// HenchMove runs once per acting turn.
		if (!IsBehaviored && obstacleRunesystem.getComplete)
		{
			IsBehaviored = true;
			HenchMove();
		}
	}

	public override void Play()
	{
		IncreaseTurnCount();
		if (CanBehaviorCheck())
		{
			IsBehaviored = false;
			Behavior();
		}
		else
		{
			NonBehavior();
		}
		// The boss icon is updated after either branch.
		if (bossIcon != null)
		{
			bossIcon.UpdateExtraTurn(getExtraTurn());
		}
	}

	public override void Behavior()
	{
		obstacleRunesystem.Play(makeRuneCount, maxRuneCount, SkillData.RuneType.RUNETYPE_CHAINED, runeHp);
	}

	public override void NonBehavior()
	{
		EndTurn();
	}
}
