/*
 * Start stores minus sa times Factor, so SetDamage heals by that amount. If a wave fails while
 * turns remain, it heals the owner, restores player team members 0 and 1 to full scale and the
 * rest to 0.75, and returns false.
 */
using UnityEngine;

public class Buff_Revival : BaseBuffSkill
{
	public Buff_Revival()
	{
		
	}
	
	public override void Start()
	{
		CurSkillPower = - (int)(OwnerHench.sa * Factor);
	}
	
	public override bool ApplyBuffForWave(bool isFailed)
	{
		if (DurationInTurn <= 0)
			return true;

		if (isFailed)
		{
			OwnerHench.SetDamage(CurSkillPower, false, false);
			
			GameObject[] players = TurnManager.Singleton.Create_henches_playerTeam;
			
			for(int i=0;i < players.Length;++i)
			{
				if(players[i] == null)
					continue;
				
				if( i == 0 || i ==1 )
				{
					players[i].transform.localScale = Vector3.one;
				}else{
					players[i].transform.localScale = new Vector3( 0.75f, 0.75f, 0.75f );
				}				
			}
			
			return false;
		}
		
		return true;
	}
}
