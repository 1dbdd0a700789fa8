/*
 * Fills five ability buttons from a team's first two members. Member 0 drives the first power
 * button and the first two skill buttons, and member 1 drives the second power button and the
 * third skill button. Start must run before SetInfo or ResetInfo, because it builds the SPCInfo
 * wrappers those methods read. For a present member, the power icon comes from a BombData built
 * from that member and the skill icons from its skill thumbnails. For an absent member, its slots
 * fall back to the "0000" sprite, the default frame icons and a condition of 0.
 */
using UnityEngine;

public class UITeamSPCAbility : MonoBehaviour
{
	public UIButton button_PW1;
	public UIButton button_PW2;
	public UIButton button_SKL1;
	public UIButton button_SKL2;
	public UIButton button_SKL3;
	
	private SPCInfo spc_power1;
	private SPCInfo spc_power2;
	private SPCInfo spc_skill1;
	private SPCInfo spc_skill2;
	private SPCInfo spc_skill3;
	
	/// <summary>
	/// Caches one button's child widgets, found by fixed child names. Only power buttons look up
	/// the condition label, so Label_runeCondition stays null for skill buttons.
	/// </summary>
	private class SPCInfo
	{
		public UILabel Label_runeCondition;
		public UISprite Sprite_SPC;
		public UISprite Sprite_SPC_RuneType;
		
		public SPCInfo(UIButton button, bool isPowerRune)
		{
			Sprite_SPC = button.transform.FindChild("sprite_SPC").GetComponent<UISprite>();
			Sprite_SPC_RuneType = button.transform.FindChild("sprite_runetype").GetComponent<UISprite>();
			if (isPowerRune)
				Label_runeCondition = button.transform.FindChild("label_cast_value").GetComponent<UILabel>();
		}
	}
	
	string DEFAULT_PowerIcon = "iconSpecial_bg";
	string DEFAULT_SKILLIcon = "iconSkill_fg";
	// Use this for initialization
	void Start ()
	{
		DEFAULT_PowerIcon = "iconSpecial_bg";
		DEFAULT_SKILLIcon = "iconSkill_fg";
		spc_power1 = new SPCInfo(button_PW1, true);
		spc_power2 = new SPCInfo(button_PW2, true);
		spc_skill1 = new SPCInfo(button_SKL1, false);
		spc_skill2 = new SPCInfo(button_SKL2, false);
		spc_skill3 = new SPCInfo(button_SKL3, false);
	}
	
	/// <summary>
	/// A null team leaves every slot as it was.
	/// </summary>
	public void SetInfo(HenchTeamData henchTeamData)
	{
		if (henchTeamData == null)
			return;
		
		HenchUserData henchUserData1 = henchTeamData.GetMember(0);
		SkillData skillData;
		
		
		if (henchUserData1 != null)
		{
			BombData bombData = new BombData(henchUserData1);
			if (bombData != null)
			{
				spc_power1.Sprite_SPC.atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_icons");
				// Builds the power sprite name from the lower-cased bomb kind and level, so kind K
				// at level L becomes bomb_k_l; the rune type icon likewise becomes icon_ plus the
				// lower-cased rune type.
				spc_power1.Sprite_SPC.spriteName = "bomb_" + bombData.BombKind.ToString().ToLower() + "_" + bombData.BombLevel.ToString().ToLower();
				
				spc_power1.Sprite_SPC_RuneType.spriteName = "icon_" + bombData.RuneType.ToString().ToLower();
				spc_power1.Label_runeCondition.text = bombData.BombCondition.ToString();
			}
			
			// Skill slots take both the atlas and the sprite name from the thumbnail ID, and the
			// frame sprite from the upper-cased rune name. A null skill leaves that slot showing
			// its previous content.
			skillData = henchUserData1.Skill[0];
			if (skillData != null)
			{
				spc_skill1.Sprite_SPC.atlas = AssetBundleManager.Singleton.GetUIAtlas(skillData.GetThumbnailID());
				spc_skill1.Sprite_SPC.spriteName = skillData.GetThumbnailID();
				spc_skill1.Sprite_SPC_RuneType.spriteName = "skills_FRAME_" + skillData.Rune.ToString().ToUpper();
			}
			
			skillData = henchUserData1.Skill[1];
			if (skillData != null)
			{
				spc_skill2.Sprite_SPC.atlas = AssetBundleManager.Singleton.GetUIAtlas(skillData.GetThumbnailID());
				spc_skill2.Sprite_SPC.spriteName = skillData.GetThumbnailID();
				spc_skill2.Sprite_SPC_RuneType.spriteName = "skills_FRAME_" + skillData.Rune.ToString().ToUpper();
			}

		}
		else
		{
			// This placeholder path null-guards its sprites, but the condition label written below
			// is not guarded, so it must exist.
			if (spc_power1.Sprite_SPC != null)
				spc_power1.Sprite_SPC.spriteName = "0000";
			if (spc_skill1.Sprite_SPC != null)
				spc_skill1.Sprite_SPC.spriteName = "0000";
			if (spc_skill2.Sprite_SPC != null)
				spc_skill2.Sprite_SPC.spriteName = "0000";
			if (spc_power1.Sprite_SPC_RuneType != null)
				spc_power1.Sprite_SPC_RuneType.spriteName = DEFAULT_PowerIcon;
			if (spc_skill1.Sprite_SPC_RuneType != null)
				spc_skill1.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
			if (spc_skill2.Sprite_SPC_RuneType != null)
				spc_skill2.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
			
			spc_power1.Label_runeCondition.text = 0.ToString();
		}
		
		// The second member fills only one skill slot: its first skill goes to the third skill
		// button.
		HenchUserData henchUserData2 = henchTeamData.GetMember(1);
		if (henchUserData2 != null)
		{
			BombData bombData = new BombData(henchUserData2);
			if (bombData != null)
			{
				spc_power2.Sprite_SPC.atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_icons");
				spc_power2.Sprite_SPC.spriteName = "bomb_" + bombData.BombKind.ToString().ToLower() + "_" + bombData.BombLevel.ToString().ToLower();

				spc_power2.Sprite_SPC_RuneType.spriteName = "icon_" + bombData.RuneType.ToString().ToLower();
				spc_power2.Label_runeCondition.text = bombData.BombCondition.ToString();
			}
			
			skillData = henchUserData2.Skill[0];
			if (skillData != null)
			{
				spc_skill3.Sprite_SPC.atlas = AssetBundleManager.Singleton.GetUIAtlas(skillData.GetThumbnailID());
				spc_skill3.Sprite_SPC.spriteName = skillData.GetThumbnailID();
				spc_skill3.Sprite_SPC_RuneType.spriteName = "skills_FRAME_" + skillData.Rune.ToString().ToUpper();
			}
		}
		else
		{
			if (spc_power2.Sprite_SPC != null)
				spc_power2.Sprite_SPC.spriteName = "0000";
			if (spc_skill3.Sprite_SPC != null)
				spc_skill3.Sprite_SPC.spriteName = "0000";
			if (spc_power2.Sprite_SPC_RuneType != null)
				spc_power2.Sprite_SPC_RuneType.spriteName = DEFAULT_PowerIcon;
			if (spc_skill3.Sprite_SPC_RuneType != null)
				spc_skill3.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
			
			spc_power2.Label_runeCondition.text = 0.ToString();
		}
	}
	
	/// <summary>
	/// Returns all five slots to placeholder sprites and default frame icons, but leaves the
	/// condition labels with their last text.
	/// </summary>
	public void ResetInfo()
	{
		if (spc_power1.Sprite_SPC != null)
			spc_power1.Sprite_SPC.spriteName = "0000";
		if (spc_power2.Sprite_SPC != null)
			spc_power2.Sprite_SPC.spriteName = "0000";
		if (spc_skill1.Sprite_SPC != null)
			spc_skill1.Sprite_SPC.spriteName = "0000";
		if (spc_skill2.Sprite_SPC != null)
			spc_skill2.Sprite_SPC.spriteName = "0000";
		if (spc_skill3.Sprite_SPC != null)
			spc_skill3.Sprite_SPC.spriteName = "0000";
		
		if (spc_power1.Sprite_SPC_RuneType != null)
			spc_power1.Sprite_SPC_RuneType.spriteName = DEFAULT_PowerIcon;
		if (spc_power2.Sprite_SPC_RuneType != null)
			spc_power2.Sprite_SPC_RuneType.spriteName = DEFAULT_PowerIcon;
		if (spc_skill1.Sprite_SPC_RuneType != null)
			spc_skill1.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
		if (spc_skill2.Sprite_SPC_RuneType != null)
			spc_skill2.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
		if (spc_skill3.Sprite_SPC_RuneType != null)
			spc_skill3.Sprite_SPC_RuneType.spriteName = DEFAULT_SKILLIcon;
	}
}
