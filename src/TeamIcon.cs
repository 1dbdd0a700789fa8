/*
 * Works out which of the two teams' first members has the type advantage, using a six-step cycle
 * in which each rune type beats the next one. The teams and icons come from TurnManager.Singleton.
 * When the side named by pilot wins, that side's RPCBonus becomes 2, and the icons show a green
 * "Strong" and a red "Weak". The player icon's IsChangeRPC flag is then set, and every later call
 * returns at once.
 */
using UnityEngine;

public class TeamIcon : MonoBehaviour
{
	public CurTurn pilot;

	public UISprite sprt_advantage;
	
	/// <summary>
	/// The order sets the cycle: each entry beats the one after it, and AQUA beats DRAGON. END only
	/// marks the count, which is 6.
	/// </summary>
	private enum RuneType
	{
		DRAGON,
		DEVIL,
		NATURE,
		ELEMENTAL,
		MACHINE,
		AQUA,
		END
	};

	public UILabel label_adv;
	
	public bool IsChangeRPC = false;

//	장렬한 기합소리와 함께 일기토 상성 계산.
	//가위바위보식 개선.
	public void RockPaperScissor(CurTurn pilot = CurTurn.Player)
	{
		if(TurnManager.Singleton.playerTeamIcon.IsChangeRPC)
			return;

		// If either team has no first member, nothing is decided and the flag stays clear, so a
		// later call can try again.
		if(TurnManager.Singleton.PlayerHenchTeam.GetMember(0)==null || TurnManager.Singleton.EnemyHenchTeam.GetMember(0)==null)
			return;

		SkillData.RuneType playerRT,enemyRT;
		if(pilot == CurTurn.Player)
		{
			playerRT = TurnManager.Singleton.PlayerHenchTeam.GetMember(0).RaceToRuneType;
			enemyRT =  TurnManager.Singleton.EnemyHenchTeam.GetMember(0).RaceToRuneType;
		}
		else
		{
			playerRT =  TurnManager.Singleton.EnemyHenchTeam.GetMember(0).RaceToRuneType;
			enemyRT =	TurnManager.Singleton.PlayerHenchTeam.GetMember(0).RaceToRuneType;
		}

		// The match is by name, so a RaceToRuneType whose name is not among DRAGON to END makes
		// Enum.Parse throw.
		RuneType player = (RuneType)System.Enum.Parse(typeof(RuneType),playerRT.ToString());
		RuneType enemy = (RuneType)System.Enum.Parse(typeof(RuneType),enemyRT.ToString());

		int winKind = 0;
		//player 기준
		winKind = (int)player + 1;

		// Example: player AQUA is 5, so winKind becomes 6 and wraps to 0, which means AQUA beats
		// DRAGON.
		if(winKind >= (int)RuneType.END)
			winKind = 0;
		
		// Ties, and cases where the pilot's side loses, leave the icons, the bonuses and the flag
		// unchanged.
		if(winKind == (int)enemy)
		{
			if(pilot == CurTurn.Player)
			{
				TurnManager.Singleton.Hench_player.RPCBonus = 2f;
							
				TurnManager.Singleton.playerTeamIcon.sprt_advantage.spriteName = "img_advantage_green";
				
				TurnManager.Singleton.playerTeamIcon.label_adv.text = "Strong";
				
				TurnManager.Singleton.enemyTeamIcon.sprt_advantage.spriteName = "img_advantage_red";
				
				TurnManager.Singleton.enemyTeamIcon.label_adv.text = "Weak";
				TurnManager.Singleton.playerTeamIcon.IsChangeRPC = true;
			}
			else
			{
				TurnManager.Singleton.Hench_enemy.RPCBonus = 2f;
				
				TurnManager.Singleton.playerTeamIcon.sprt_advantage.spriteName = "img_advantage_red";
				
				TurnManager.Singleton.playerTeamIcon.label_adv.text = "Weak";
				
				TurnManager.Singleton.enemyTeamIcon.sprt_advantage.spriteName = "img_advantage_green";
				
				TurnManager.Singleton.enemyTeamIcon.label_adv.text = "Strong";
				TurnManager.Singleton.playerTeamIcon.IsChangeRPC = true;
			}
		}
	}
}
