/*
 * Debuff skills follow the same turn countdown as BaseSkill. Applying one runs the base cleanup,
 * then the ProcessForApplySkill hook that subclasses override, then hands the enemy AI its move.
 */
using UnityEngine;

/// <summary>
/// 보드판 상에서 몬스터에게 적용되는 스킬 상태가 Debuff에 해당되는 스킬의 기본 클래스
/// </summary>
public class BaseDebuffSkill : BaseSkill
{
	public BaseDebuffSkill()
	{
	}

	protected override void ApplySkill()
	{
		base.ApplySkill ();
		ProcessForApplySkill ();
		DoNotConsumeTurn ();
	}

	protected virtual void ProcessForApplySkill()
	{

	}

	public override void ProcessForStartTurn()
	{
		if (myDurationInTurn > 0) {
			--myDurationInTurn;
			if(myDurationInTurn <= 0) {
				myNeedToRemoveBuffEffect = true;
			}
		}

		if (myDurationInTurn <= 0 && myNeedToRemoveBuffEffect) {
			// Debuff effects sit on the opponent's side, so a player-owned skill clears the enemy
			// effect point, the reverse of BaseSkill.
			TurnManager.Singleton.ManagerEffect.RemoveNonDestructuableEffect(OwnerHench.GetPilot() == CurTurn.Player ? TurnManager.Singleton.EffectPointToEnemy.transform : TurnManager.Singleton.EffectPointToPlayer.transform);
			myNeedToRemoveBuffEffect = false;
		}
	}
	
}
