/*
 * Shows one arena team in a panel: two slot buttons for the main and assist members, four stat
 * labels, and three skill icons. Each skill icon has a charge bar and a frame chosen by the
 * skill's rune. Start caches the slot button components from mainHench and assistHench, so SetInfo
 * and ResetInfo depend on Start having run first. A null team goes to ResetInfo, which hides the
 * panel and empties both slots.
 */
using UnityEngine;

public class UIBasicArenaInfo : MonoBehaviour
{
	public HenchTeamData		henchTeamData;

	public GameObject			mainHench;
	public GameObject			assistHench;


	public UILabel			hpValue;
	public UILabel			atkValue;
	public UILabel			spdValue;
	public UILabel			spcValue;
	public UISprite				spriteSPC1;
	public UISprite				spriteSPC2;
	public UISprite				spriteSPC3;
	public UISprite				spriteSPC1Charge;
	public UISprite				spriteSPC2Charge;
	public UISprite				spriteSPC3Charge;
	public UISprite				spriteSPC1Frame;
	public UISprite				spriteSPC2Frame;
	public UISprite				spriteSPC3Frame;


	private UIButtonHenchSlot	scriptHenchSlotMain;
	private UIButtonHenchSlot	scriptHenchSlotAssist;

	void Start()
	{
		// Both objects must carry a UIButtonHenchSlot, because every later call uses the cached
		// components without a null check.
		scriptHenchSlotMain = mainHench.GetComponent<UIButtonHenchSlot>();
		scriptHenchSlotAssist = assistHench.GetComponent<UIButtonHenchSlot>();
	}

	public void SetInfo(HenchTeamData data)
	{
		if (data == null)
		{
			ResetInfo();
			return;
		}

		// This stays set until ResetInfo puts it back to null.
		henchTeamData = data;

		HenchUserData mainData = data.GetMember(0);
		if (mainData != null)
		{
			scriptHenchSlotMain.SetType(UIButtonHenchSlot.Type.IsFilled, mainData);
		}

		HenchUserData assistData = data.GetMember(1);
		// The assist slot is filled only when the team has a second member; otherwise it is emptied.
		if (assistData != null)
		{
			scriptHenchSlotAssist.SetType(UIButtonHenchSlot.Type.IsFilled, assistData);
		}
		else
		{
			scriptHenchSlotAssist.SetType(UIButtonHenchSlot.Type.IsEmpty);
		}


		hpValue.text = data.HP.ToString();
		atkValue.text = data.Attack.ToString();
		spdValue.text = data.Speed.ToString();
		spcValue.text = data.Special.ToString();

		// SPC 1
		if (data.GetSkill(0) != null)
		{
			// The atlas is looked up by the skill's thumbnail ID, which is also used as the sprite
			// name. The charge and frame sprite names are built from the rune, so a rune value R
			// gives "3parts_R" and "skills_FRAME_R". The same steps repeat for the second and
			// third skills.
			spriteSPC1.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetSkill(0).GetThumbnailID());
			spriteSPC1.spriteName = data.GetSkill(0).GetThumbnailID();
			spriteSPC1Charge.spriteName = "3parts_" + data.GetSkill(0).Rune;
			spriteSPC1Charge.alpha = 1.0f;
			spriteSPC1Frame.spriteName = "skills_FRAME_" + data.GetSkill(0).Rune;
		}
		else
		{
			// An empty skill slot gets a placeholder sprite, a hidden charge bar and the empty
			// frame. A filled slot sets alpha back, so the charge shows again when the team changes.
			spriteSPC1.spriteName = "0000";
			spriteSPC1Charge.alpha = 0.0f;
			spriteSPC1Frame.spriteName = "skills_FRAME_EMPTY";
		}

		// SPC 2
		if (data.GetSkill(1) != null)
		{
			spriteSPC2.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetSkill(1).GetThumbnailID());
			spriteSPC2.spriteName = data.GetSkill(1).GetThumbnailID();
			spriteSPC2Charge.spriteName = "3parts_" + data.GetSkill(1).Rune;
			spriteSPC2Charge.alpha = 1.0f;
			spriteSPC2Frame.spriteName = "skills_FRAME_" + data.GetSkill(1).Rune;
		}
		else
		{
			spriteSPC2.spriteName = "0000";
			spriteSPC2Charge.alpha = 0.0f;
			spriteSPC2Frame.spriteName = "skills_FRAME_EMPTY";
		}

		// SPC 3
		if (data.GetSkill(2) != null)
		{
			spriteSPC3.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetSkill(2).GetThumbnailID());
			spriteSPC3.spriteName = data.GetSkill(2).GetThumbnailID();
			spriteSPC3Charge.spriteName = "3parts_" + data.GetSkill(2).Rune;
			spriteSPC3Charge.alpha = 1.0f;
			spriteSPC3Frame.spriteName = "skills_FRAME_" + data.GetSkill(2).Rune;
		}
		else
		{
			spriteSPC3.spriteName = "0000";
			spriteSPC3Charge.alpha = 0.0f;
			spriteSPC3Frame.spriteName = "skills_FRAME_EMPTY";
		}
	}

	public void ResetInfo()
	{
		// Only the panel and the two slots are reset. The stat labels and skill sprites keep the
		// last team's values until SetInfo runs again.
		UIWindow.ShowParentObject(gameObject, false);

		henchTeamData = null;

		scriptHenchSlotMain.SetType(UIButtonHenchSlot.Type.IsEmpty);
		scriptHenchSlotAssist.SetType(UIButtonHenchSlot.Type.IsEmpty);
	}
}
