/*
 * Shows how four stats change between an old and a new value, as coloured signed labels with a
 * frame sprite. Both SetDifference overloads reduce to the four per-stat setters. Equal values
 * clear the label and hide the frame, a gain shows green "+n" and a loss shows red "-n". The
 * bracketed hex prefixes and [-] are NGUI colour tags.
 */
using UnityEngine;

public class UITeamInfoDifference : MonoBehaviour
{
	public UILabel LabelHPDifference;
	public UILabel LabelATKDifference;
	public UILabel LabelSPDDifference;
	public UILabel LabelSPCDifference;
	
	public UISprite fr_HP;
	public UISprite fr_ATK;
	public UISprite fr_SPC;
	public UISprite fr_SPD;
	// Use this for initialization
	void Start ()
	{
	}
	public void SetDifference(HenchTeamData oldData, HenchTeamData newData)
	{
		// Both teams must exist and each must have a first member. Otherwise every stat is treated
		// as unchanged, which clears every label and hides every frame.
		if (oldData == null || oldData.GetMember(0) == null || newData == null || newData.GetMember(0) == null)
		{
			SetHPDifference(0, 0);
			SetATKDifference(0, 0);
			SetSPDDifference(0, 0);
			SetSPCDifference(0, 0);			
		}
		else
		{
			SetHPDifference(oldData.HP, newData.HP);
			SetATKDifference(oldData.Attack, newData.Attack);
			SetSPDDifference(oldData.Speed, newData.Speed);
			SetSPCDifference(oldData.Special, newData.Special);
		}
	}
	public void SetDifference(HenchUserData oldData, HenchUserData newData)
	{
		// A null member counts as all zeros, so the other side's full value appears as the
		// difference; for example, old null and new HP 120 shows +120.
		SetHPDifference((oldData == null ? 0 : oldData.HP), (newData == null ? 0 : newData.HP));
		SetATKDifference((oldData == null ? 0 : oldData.Attack), (newData == null ? 0 : newData.Attack));
		SetSPDDifference((oldData == null ? 0 : oldData.Speed), (newData == null ? 0 : newData.Speed)); 
		SetSPCDifference((oldData == null ? 0 : oldData.Special), (newData == null ? 0 : newData.Special));
	}
	
	/// <summary>
	/// All four setters share this shape and dereference their label and frame without a null
	/// check, so both must be assigned.
	/// </summary>
	public void SetHPDifference(int oldValue, int newValue)
	{
		if (oldValue == newValue)
		{
			LabelHPDifference.text = string.Empty;
			fr_HP.gameObject.SetActive(false);
		}
		else if (newValue > oldValue)
		{
			int dif = newValue - oldValue;
			LabelHPDifference.text = "[00FF00]+" + dif + "[-]";
			fr_HP.gameObject.SetActive(true);
		}
		else
		{
			int dif = newValue - oldValue;
			// No sign is prepended because the negative number already prints its minus; for
			// example, going from 80 to 50 shows -30.
			LabelHPDifference.text = "[FF0000]" + dif + "[-]";
			fr_HP.gameObject.SetActive(true);
		}
	}
	public void SetATKDifference(int oldValue, int newValue)
	{
		if (oldValue == newValue)
		{
			LabelATKDifference.text = string.Empty;
			fr_ATK.gameObject.SetActive(false);
		}
		else if (newValue > oldValue)
		{
			int dif = newValue - oldValue;
			LabelATKDifference.text = "[00FF00]+" + dif + "[-]";
			fr_ATK.gameObject.SetActive(true);
		}
		else
		{
			int dif = newValue - oldValue;
			LabelATKDifference.text = "[FF0000]" + dif + "[-]";
			fr_ATK.gameObject.SetActive(true);
		}
	}
	public void SetSPDDifference(int oldValue, int newValue)
	{
		if (oldValue == newValue)
		{
			LabelSPDDifference.text = string.Empty;
			fr_SPD.gameObject.SetActive(false);
		}
		else if (newValue > oldValue)
		{
			int dif = newValue - oldValue;
			LabelSPDDifference.text = "[00FF00]+" + dif + "[-]";			
			fr_SPD.gameObject.SetActive(true);
		}
		else
		{
			int dif = newValue - oldValue;
			LabelSPDDifference.text = "[FF0000]" + dif + "[-]";
			fr_SPD.gameObject.SetActive(true);
		}
	}
	public void SetSPCDifference(int oldValue, int newValue)
	{
		if (oldValue == newValue)
		{
			LabelSPCDifference.text = string.Empty;
			fr_SPC.gameObject.SetActive(false);
		}
		else if (newValue > oldValue)
		{
			int dif = newValue - oldValue;
			LabelSPCDifference.text = "[00FF00]+" + dif + "[-]";
			fr_SPC.gameObject.SetActive(true);
		}
		else
		{
			int dif = newValue - oldValue;
			LabelSPCDifference.text = "[FF0000]" + dif + "[-]";
			fr_SPC.gameObject.SetActive(true);
		}
	}
}
