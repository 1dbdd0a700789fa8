/*
 * Stun debuff that acts only on an opponent whose HenchType equals byRuneType, a value subclasses
 * set. Applying it stuns such an opponent. Each start of turn counts myDurationInTurn down while
 * keeping the stun, and at zero it restores NORMAL and removes the effect.
 */
using UnityEngine;

public class Skill_Stun : BaseDebuffSkill 
{
	public SkillData.RuneType byRuneType;
	
	public Skill_Stun() 
	{
	}
	
	protected override void ProcessForApplySkill() 
	{
		if (getOpponentHench().HenchType == byRuneType) {
			getOpponentHench().curHenchState = Hench.HenchState.STUN;
		}
	}
	
	override public void ProcessForStartTurn() 
	{
		if (getOpponentHench().HenchType != byRuneType)
			return;
		
		// With duration 2, the first start of turn leaves 1 and keeps the stun; the second drops
		// it to 0, flags removal, and the block below ends the stun in the same call.
		if ( myDurationInTurn > 0 ) {
			myDurationInTurn--;
			
			getOpponentHench().curHenchState = Hench.HenchState.STUN;
			TurnManager.Singleton.ManagerEffect.OffDim();
			// Puzzle input is enabled on the player's turn and disabled otherwise.
			if (TurnManager.Singleton.Turn == CurTurn.Player) {
				TurnManager.Singleton.PuzzleManager.CanInput = true;
			} else {
				TurnManager.Singleton.PuzzleManager.CanInput = false;
			}
			
			if ( myDurationInTurn <= 0 ) {
				myNeedToRemoveBuffEffect = true;
				
			}
		}
		
		if ( myDurationInTurn <= 0 ) {
			CurSkillPower = 0;
			getOpponentHench().curHenchState = Hench.HenchState.NORMAL;
			
			if (myNeedToRemoveBuffEffect) {
				// Removes the effect from the opponent's point: the enemy point when the owner is
				// player-piloted.
				TurnManager.Singleton.ManagerEffect.RemoveNonDestructuableEffect (
					OwnerHench.GetPilot() == CurTurn.Player ? TurnManager.Singleton.EffectPointToEnemy.transform 
					: TurnManager.Singleton.EffectPointToPlayer.transform);
				
				myNeedToRemoveBuffEffect = false;
			}
			
		}
	}

	/// <summary>
	/// Returns true for an opponent of another type or once DurationInTurn is spent, and false
	/// while turns remain.
	/// </summary>
	public override bool ProcessForEndTurn() 
	{
		if (getOpponentHench().HenchType != byRuneType)
			return true;
		
		base.ProcessForEndTurn ();
		
		if (DurationInTurn > 0)
			return false;
		else
			return true;
	}
}
