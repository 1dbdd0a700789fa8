/*
 * Turns its Rune into a wild rune and, when that rune is deleted, reports it to the WildRuneSystem
 * so the wild count drops. SetWild also plays a transition animation. Afterwards a BOTH permission
 * shows the wild icon, and the default INVALID permission turns the rune back into a plain rune of
 * its own type.
 */
using UnityEngine;
using System.Collections;

public class Wild : MonoBehaviour {

	public WildRuneSystem   wildRuneSystem;
	public Rune             rune;
	public Rune.PERMISSION  WildPermission = Rune.PERMISSION.INVALID;

	private void Start () {
		wildRuneSystem = GameObject.Find("PuzzleManager").GetComponent<WildRuneSystem>();
		if(null == rune) rune = GetComponent<Rune>();

		rune.kindType = Rune.KINDTYPE.WILDRUNE;
		rune.IsWild = true;
		rune.DelegateWildDelete = DeleteWildRune;
		// Only BOTH wild runes get the flashing wild glow.
		if(WildPermission == Rune.PERMISSION.BOTH)
		{
			rune.IsFlash = true;
			rune.GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "wildRune_flash";
		}
	}

	public void SetWild(Rune.PERMISSION _wildPermission = Rune.PERMISSION.INVALID, bool IsSelectCancle = false)
	{
		WildPermission = _wildPermission;
		if(null == rune) rune = GetComponent<Rune>();
		rune.kindType = Rune.KINDTYPE.WILDRUNE;
		rune.IsWild = true;
		StartCoroutine(WildChangeEffect());
		if(WildPermission == Rune.PERMISSION.BOTH)
		{
			rune.IsFlash = true;
			rune.GlowEffect.GetComponent<PuzzleSpriteAnimation>().namePrefix = "wildRune_flash";
		}

		// The delete hook is set only when none is present, so an existing one is kept.
		if(null == rune.DelegateWildDelete) rune.DelegateWildDelete = DeleteWildRune;
	}
	
	IEnumerator WildChangeEffect()
	{
		rune.IsFlash = true;
		rune.Sprt_type.enabled = false;
		rune.GlowEffect.gameObject.SetActive(false);

		PuzzleSpriteAnimation temp = rune.BombExplosionEffect.GetComponent<PuzzleSpriteAnimation>();
		temp.IsBombExplosionEffect = true;
		temp.namePrefix = "runeTransition";
		temp.SetDelay = 0.1f;
		temp.loop = false;
		rune.BombExplosionEffect.gameObject.SetActive(true);

 		// Polls every 0.1 s until the transition animation stops; a PLAYER or ENEMY permission
 		// leaves the type sprite hidden afterwards.
 		while(temp.isPlaying)
		{
            yield return new WaitForSeconds(0.1f);
		}

		if(!temp.isPlaying)
		{
			if(WildPermission == Rune.PERMISSION.BOTH)
			{
				rune.Sprt_type.enabled = true;
				rune.Sprt_type.spriteName = "icon_wild";
			}
			else if(WildPermission == Rune.PERMISSION.INVALID)
			{
				rune.Sprt_type.enabled = true;
				rune.kindType = Rune.KINDTYPE.RUNE;
				rune.IsWild = false;
				rune.SetType((int)rune.mRuneType);
				StopTweenEffect();
			}
		}		

		yield break;
	}

	void StopTweenEffect()
	{
		TweenScale tempScale = null;
		tempScale = rune.Sprt_type.gameObject.GetComponent<TweenScale>();
		Destroy(tempScale);
		rune.ResetScale();
	}

	/// <summary>
	/// Looks up the RuneInfo at the rune's grid position and passes it, with this rune's
	/// permission, to DecCountRuneNum.
	/// </summary>
	void DeleteWildRune(int delay = 0, bool isChainBomb = false, bool isCom = false, bool isRuneEffect = false)
	{
		if(null != wildRuneSystem)
		{
			PuzzleManager.RuneInfo RuneObj = wildRuneSystem.puzzleManager.GetRuneInfo(rune.PosX, rune.PosY);
			wildRuneSystem.DecCountRuneNum(WildPermission, RuneObj);
		}
	}
}
