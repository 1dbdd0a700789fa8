/*
 * Makes the Rune on the same object a timer-bomb obstacle while this component is alive, showing
 * its runeHp on a child label. Once runeHp reaches zero, Update removes the component, and
 * OnDestroy then turns the rune back into a plain one.
 */
using UnityEngine;

public class TimerbombRune : BaseObstacleRune 
{
	public bool isDestroy = false;//이 변수는 이용해주는애가 하나도없고 폭파시키지도 않았는데 남아있었기 때문에 만들었다.
	private UILabel hpLabel;
	
	public override void Start ()
	{
		if( rune == null)
		{
			rune = this.GetComponent< Rune >();
		}

		Sprt_name = "rune_boss_timerrune";
		obstacleRuneType = SkillData.RuneType.RUNETYPE_TIMERBOMB;

		rune.kindType = Rune.KINDTYPE.OBSTACLERUNE;
		rune.mRuneType = SkillData.RuneType.RUNETYPE_TIMERBOMB;

		rune.Sprt_boss.spriteName =  Sprt_name;
		rune.Sprt_boss.enabled = true;

		hpLabel = rune.Sprt_boss.gameObject.GetComponentInChildren<UILabel>();
		isDestroy = false;
		
		if(hpLabel != null)
			hpLabel.enabled = true;
	}
	
	public override void Update()
	{
		// isDestroy stops Destroy from being requested again in the frames before the removal
		// takes effect.
		if(this != null && runeHp <= 0 && !isDestroy)
		{
			isDestroy = true;//이 변수는 이용해주는애가 하나도없고 폭파시키지도 않았는데 남아있었기 때문에 만들었다.
			Destroy(this);
		}

		if(hpLabel != null && rune.Sprt_boss.enabled)
		{
			hpLabel.text = runeHp.ToString();
		}
	}
	
	public void OnDestroy()
	{
		rune.kindType = Rune.KINDTYPE.RUNE;
		// Goes back to the type kept in mLastRuneType, now that kindType is RUNE again.
		rune.SetType((int)rune.mLastRuneType );
		rune.Sprt_boss.enabled = false;
		rune.ExplosionByBomb = false;

		if(hpLabel != null) hpLabel.enabled = false;
	}
}
