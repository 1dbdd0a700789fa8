/*
 * Shows a team's HP, attack, speed and special values in four labels. SetInfo writes the numbers,
 * skipping unassigned labels, and does nothing for a null team. ResetInfo puts a dash in each
 * assigned label.
 */
using UnityEngine;

public class UITeamInfo : MonoBehaviour
{
	public UILabel LabelHP;
	public UILabel LabelATK;
	public UILabel LabelSPD;
	public UILabel LabelSPC;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void SetInfo(HenchTeamData teamData)
	{
		if (teamData == null)
			return;
		if (LabelHP != null)
			LabelHP.text = teamData.HP.ToString();
		if (LabelATK != null)
			LabelATK.text = teamData.Attack.ToString();
		if (LabelSPD != null)
			LabelSPD.text = teamData.Speed.ToString();
		if (LabelSPC != null)
			LabelSPC.text = teamData.Special.ToString();
	}
	
	public void ResetInfo()
	{
		if (LabelHP != null)
			LabelHP.text = "-";
		if (LabelATK != null)
			LabelATK.text = "-";
		if (LabelSPD != null)
			LabelSPD.text = "-";
		if (LabelSPC != null)
			LabelSPC.text = "-";
	}
}
