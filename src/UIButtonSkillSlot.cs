/*
 * Draws one skill slot: a null skill only enables the empty sprite and returns, leaving the other
 * sprites as they were; otherwise the empty sprite is hidden and the charge, icon and rune sprites
 * are named from the skill's rune and thumbnail.
 */
using UnityEngine;

public class UIButtonSkillSlot : MonoBehaviour 
{
	public UISprite sprtBackground;
	
	public UISprite sprtCharge;
	public UISprite sprtSkillIcon;
	public UISprite sprtRuneType;
	public UISprite sprtFrame;
	public UISprite sprtEmpty;

	public void SetInfo(SkillData skillData)
	{
		if (skillData == null)
		{
			sprtEmpty.enabled = true;
			return;
		}
		sprtEmpty.enabled = false;
		
		
		sprtCharge.spriteName = "3parts_" + skillData.Rune.ToString();
		sprtSkillIcon.spriteName = skillData.GetThumbnailID();
		sprtRuneType.spriteName = skillData.Rune.ToString();
	}
}
