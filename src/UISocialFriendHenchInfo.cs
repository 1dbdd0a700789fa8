/*
 * Shows a friend's profile and first hench in detail, with a 3D model, stats, bomb and skill
 * icons, and lets the player delete that friend. setInfo fills every widget and must run before
 * the window is used, since tooltips and deletion read the stored FriendData. Tooltips appear on
 * hover in the editor and after a 0.9 second press on devices. OnButtonPress starts the press,
 * Update times it, and OnButtonPress or OnButtonDrag ends it. Deletion goes through
 * ClientNetwork.DELETE_FRIEND and ends by removing the friend from the UIFriends window.
 */
using UnityEngine;
using JaltaTo;

public class UISocialFriendHenchInfo : UIWindow, NetworkCaller {
	
	public UI3DHenchView henchView;
	
	public UILabel labelGuildName;
	public UILabel labelLevel;
	public UILabel labelUserName;
	public UISprite spriteAvatar;
	public UISprite spriteFacebook;
	public UILabel labelHPCount;
	public UILabel labelATKCount;
	public UILabel labelSPCCount;
	public UILabel labelSPDCount;
	public UILabel labelHenchLevel;
	public UILabel labelHenchName;
	public UISprite spriteInfoRunetype;
	public UISprite spriteBomb;
	public UISprite spriteBombRuneType;
	public UILabel labelRuneCount;
	public UISprite spriteSkillIcon1;
	public UISprite spriteSkillIcon2;
	
	private UIWindow myWindow;
	private UICompRegister myUIRegiter;
	
	private FriendData myFriendData;
	
	/// <summary>
	/// Press state shared by Update, OnButtonPress and OnButtonDrag. An index of -1 means no skill
	/// or power rune button is held.
	/// </summary>
	private bool myIsPressing;
	private int myPressingSkillIndex = -1;
	private int myPressingPowerRuneIndex = -1;
	private float myPressingTime;
	private bool myIsShowingTooltip;
	
	private bool myIsWaitngNetwork;
	
	public override void Start () {
		base.Start ();
		Init();
	}
	
	void OnDestroy()
	{
		
	}
	
	public override void Update()
	{
		base.Update ();
		
		if (myIsPressing)
		{
			if (myPressingSkillIndex >= 0 || myPressingPowerRuneIndex >= 0)
			{
				myPressingTime += Time.deltaTime;
				// myIsShowingTooltip makes the tooltip open once per press instead of on every
				// frame after the 0.9 second mark.
				if (myPressingTime > 0.9f && !myIsShowingTooltip)
				{
					myIsShowingTooltip = true;
					if (myPressingSkillIndex >= 0)
					{
						ShowSkillTooltip(myPressingSkillIndex);
					}
					else if (myPressingPowerRuneIndex >= 0)
					{
						ShowPowerRuneTooltip(myPressingPowerRuneIndex);
					}
				}
			}
		}
		
		// Escape only shows a toast; the window is closed through its own close button.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			UIWindow.ShowToast (LocalizeUILabel.Get ("LABEL_POPUP_BACKKEY", "UI_LABEL"));
			return;
		}
	}
	
	private void Init()
	{
		if (myWindow == null)
		{
			myWindow = this;
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer (gameObject);
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			// Editor builds get hover tooltips and other platforms get press and drag handlers.
			// OnButtonPress and OnButtonDrag also return early in the editor.
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) 
				myUIRegiter.SetOnButtonTooltipDelegate(OnButtonTooltip);
			else
			{
				myUIRegiter.SetOnButtonPressDelegate(OnButtonPress);
				myUIRegiter.SetOnButtonDragDelegate(OnButtonDrag);
			}
		}	
	}
	
	private void UpdateValues(bool _isOpening)
	{
	}
	
	public override void Close()
	{
		henchView.ResetInfo();
		base.Close ();	
	}
	
	public void setInfo(FriendData _data)
	{
		myFriendData = _data;
		labelLevel.text = _data.Level.ToString();
		labelUserName.text = _data.Name;
		// The atlas comes from the hench's thumbnail ID, but the sprite name is icon_ plus the
		// HenchID.
		spriteAvatar.atlas = AssetBundleManager.Singleton.GetUIAtlas(HenchUserData.GetThumbnailID( _data.HenchList[0].HenchID));
		spriteAvatar.spriteName = "icon_"+_data.HenchList[0].HenchID;
		
		labelHPCount.text = _data.HenchList[0].HP.ToString();
		labelATKCount.text = _data.HenchList[0].Attack.ToString();
		labelSPCCount.text = _data.HenchList[0].Special.ToString();
		labelSPDCount.text = _data.HenchList[0].Speed.ToString();
		
		labelHenchName.text = _data.HenchList[0].Name;
		labelHenchLevel.text = _data.HenchList[0].Level.ToString();
		// Both rune-type sprites use icon_ plus the lower-case race name.
		spriteInfoRunetype.spriteName = string.Format("icon_{0}", _data.HenchList[0].Race.ToString().ToLower());
		spriteBomb.atlas = AssetBundleManager.Singleton.GetUIAtlas("bomb_");
		spriteBomb.spriteName = PuzzleEffectManager.getBombSpriteName(new BombData(_data.HenchList[0])); 
		spriteBombRuneType.spriteName = "icon_" + _data.HenchList[0].Race.ToString().ToLower();
		labelRuneCount.text = _data.HenchList[0].BombCondition.ToString();
		// Assumes the first hench has at least two skills.
		spriteSkillIcon1.atlas = AssetBundleManager.Singleton.GetUIAtlas ( _data.HenchList[0].Skill[0].GetThumbnailID());
		spriteSkillIcon1.spriteName = _data.HenchList[0].Skill[0].GetThumbnailID();
		spriteSkillIcon2.atlas = AssetBundleManager.Singleton.GetUIAtlas (_data.HenchList[0].Skill[1].GetThumbnailID());
		spriteSkillIcon2.spriteName = _data.HenchList[0].Skill[1].GetThumbnailID(); 
		
		// Close calls henchView.ResetInfo to clear this.
		henchView.SetInfo(_data.HenchList[0]);
	}
	
	private void ShowSkillTooltip(int skillIndex)
	{
		// A negative index hides the tooltip; this is how release, drag and hover-out clear it.
		if (skillIndex < 0) {
			UITooltip.ShowText(null);
			return;
		}
		
		if (myFriendData.HenchList[0] != null )
		{
			string tooltipText = string.Empty;
			// The text is the skill name in orange, its description in white, then the rune's
			// color code, the rune name, " x " and the rune cost; a cost of 3 ends in x 3.
			tooltipText += "[FF8000]" + LocalizeUILabel.Get(myFriendData.HenchList[0].Skill[skillIndex].NameID, "SKILL_NAME") + "\n";
			tooltipText += "[FFFFFF]" + LocalizeUILabel.Get(myFriendData.HenchList[0].Skill[skillIndex].DescriptionID, "SKILL_DESCRIPTION") + "\n";
			tooltipText += SkillData.RuneColorCode[(int)myFriendData.HenchList[0].Skill[skillIndex].Rune] + myFriendData.HenchList[0].Skill[skillIndex].Rune.ToString() + " x " + myFriendData.HenchList[0].Skill[skillIndex].RuneCost;
			UITooltip.ShowText(tooltipText);
		}
	}
	
	private void ShowPowerRuneTooltip(int powerRuneIndex)
	{
		if (powerRuneIndex < 0) {
			UITooltip.ShowText(null);
			return;
		}
		
		// Any non-negative index shows the same tooltip, built from the first hench's bomb data.
		HenchUserData henchData = myFriendData.HenchList[0];
		BombData bomb = null;
		
		
		if (henchData != null)
		{
			bomb = new BombData(henchData);
		}
		
		
		if (bomb != null && henchData != null)
		{
			string tooltipText = string.Empty;
			tooltipText += "[FF8000]" + LocalizeUILabel.Get(henchData.BombNameID, "POW_NAME") + "\n";
			tooltipText += "[FFFFFF]" + LocalizeUILabel.Get(henchData.BombDescriptionID, "POW_DESCRIPTION") + "\n";
			tooltipText += SkillData.RuneColorCode[(int)bomb.RuneType] + bomb.RuneType.ToString() + " x " + bomb.BombCondition;
			UITooltip.ShowText(tooltipText);
		}
	}

	void OnNotExistedFriend(bool isYes)
	{
		// Treats the friend as deleted and removes it locally, which also clears the waiting flag.
		OnSuccessfulCall (FUNC_ID.FN_ID_DELETE_FRIEND, myFriendData);
	}	
	
	void OnButtonClick(UIButton _button)
	{
		if (!IsOpened  ||  myIsWaitngNetwork)
			return;
		
		if (GetUIButton("button_delete") == _button )
		{
			//서버통신
			myIsWaitngNetwork = true;
			// myIsWaitngNetwork blocks further clicks until OnSuccessfulCall clears it, either
			// directly or through OnNotExistedFriend.
			ClientNetwork.DELETE_FRIEND (this, myFriendData); 		
		}
		else if ( GetUIButton("button_FriendHenchInfoPress") == _button)
		{
			UIFriends friendWindow = GetWindowGameObjectWithName ("UIFriends").GetComponent<UIFriends> ();
			// Clears the flag on the UIFriends window before closing this one.
			friendWindow.IsFriendHenchInfoOpen = false;
			myWindow.Close ();
		}
		
	}
	
	void OnButtonTooltip(UIButton button, bool show)
	{
		if (button == myWindow.GetUIButton("button_skill1")) 
		{
			ShowSkillTooltip(show ? 0 : -1);		// 스킬1
		}
		else if (button == myWindow.GetUIButton("button_skill2")) 
		{
			ShowSkillTooltip(show ? 1 : -1);		// 스킬2
		}
		else if (button == myWindow.GetUIButton("button_powerRune")) 
		{
			ShowPowerRuneTooltip(show ? 0 : -1);		// 초능력룬
		}
	}
	
	void OnButtonPress(UIButton button, bool isDown)
	{
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) 
			return;
		
		if (!isDown)
		{
			// Past the 0.9 second mark, release hides both tooltip kinds. Assigning -1 inside each
			// call also resets the held index.
			if (myPressingTime > 0.9f)
			{
				myIsShowingTooltip = false;
				ShowSkillTooltip(myPressingSkillIndex = -1);
				ShowPowerRuneTooltip(myPressingPowerRuneIndex = -1);
			}
			myPressingSkillIndex = -1;
			myPressingPowerRuneIndex = -1;
		}
		
		myIsPressing = isDown;
		myPressingTime = 0;
		
		if (isDown)
		{
			// Press handling uses the SkillAbility and PowerAbility button names, while the editor
			// hover handler uses button_skill1, button_skill2 and button_powerRune.
			if (button == myWindow.GetUIButton("button_SkillAbility1")) 
			{
				myPressingSkillIndex = 0;
			}
			else if (button == myWindow.GetUIButton("button_SkillAbility2")) 
			{
				myPressingSkillIndex = 1;
			}
			else if (button == myWindow.GetUIButton("button_SkillAbility3")) 
			{
				myPressingSkillIndex = 2;
			}
			else if (button == myWindow.GetUIButton("button_PowerAbility1"))
			{
				myPressingPowerRuneIndex = 0;
			}
			else if (button == myWindow.GetUIButton("button_PowerAbility2"))
			{
				myPressingPowerRuneIndex = 1;
			}
		}
	}
	
	void OnButtonDrag(UIButton button, Vector2 dragDelta)
	{
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) 
			return;
		
		// A drag cancels the press timer and hides any open tooltip.
		myIsPressing = false;
		myPressingTime = 0;
		if (myIsShowingTooltip)
		{
			myIsShowingTooltip = false;
			ShowSkillTooltip(myPressingSkillIndex = -1);
			ShowPowerRuneTooltip(myPressingPowerRuneIndex = -1);
		}
	}
	
	// NetworkCaller
	public void OnSuccessfulCall(FUNC_ID funcID, object param = null)
	{
		if (funcID == FUNC_ID.FN_ID_DELETE_FRIEND)
		{
			// When relayed by OnNotExistedFriend, param is myFriendData.
			FriendData friend = param as FriendData;
			
			UIFriends friendsWindow = (UIFriends)UIWindow.GetUIWindowWithName ("UIFriends");
			friendsWindow.RemoveFriendFromFriendList (new FriendData[] {friend}, this);
			myIsWaitngNetwork = false;
		}
	}
	
	public void OnFailedCall (FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID)
	{
		if (funcID == FUNC_ID.FN_ID_DELETE_FRIEND)
		{
			// Every failure ends with a message box whose button runs OnNotExistedFriend, so the
			// friend is removed locally whatever the code. A missing ID shows the user ID, and
			// other codes show the numeric function ID.
			if (resultCode == RESULT_CODE.FAIL_NOTEXISTED_ID)
			{
				string param1 = string.Format (LocalizeUILabel.Get ("85_DESCRIPTION", "MESSAGEBOX"), myFriendData.UserID);
				UIWindow.ShowConfirmMessagebox (param1, new UIMessagebox.OnMessageboxButtonClicked(OnNotExistedFriend), LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
			else
			{
				string param1 = string.Format (LocalizeUILabel.Get ("24_DESCRIPTION", "MESSAGEBOX"), (int)funcID);
				UIWindow.ShowConfirmMessagebox (param1, new UIMessagebox.OnMessageboxButtonClicked(OnNotExistedFriend), LocalizeUILabel.Get ("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
}
