/*
 * Fills one reward slot in a UI window. SetInfo moves the slot onto the parent window's layer,
 * writes the amount text in a format chosen by reward kind, and shows the icon that
 * REWARDKIND_TO_ICON maps to that kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotReward : MonoBehaviour {
	
	/// <summary>
	/// The range tests in SetInfo depend on these numeric values and their order, so inserting or
	/// renumbering a kind changes which label format it gets.
	/// </summary>
	public enum RewardKind
	{
		REWARD_NONE						= 0,
		REWARD_XP 						= 1,
		REWARD_COINS					= 2,
		REWARD_GEMS						= 3,
		REWARD_SOCIALPOINTS				= 4,
		REWARD_CHALLENGEPOINTS			= 5,
		REWARD_INVITABLEINGAMEFRIEND	= 6,
		REWARD_HENCHSLOTS 				= 7,
		REWARD_HENCHS					= 8,
		REWARD_FORMULA					= 9,
		REWARD_COINGACHABOX				= 10,
		REWARD_GEMGACHABOX				= 11,
		REWARD_PVEMAXSTAMINA			= 12,
		REWARD_PVPMAXSTAMINA			= 13,
		REWARD_REFILLSTAMINA			= 14,
	}
		
	public Dictionary<RewardKind, string> REWARDKIND_TO_ICON = new Dictionary<RewardKind, string> {
		{RewardKind.REWARD_XP,					"icon_xp"},
		{RewardKind.REWARD_COINS,				"icon_coin"},
		{RewardKind.REWARD_GEMS,				"icon_gem"},
		{RewardKind.REWARD_SOCIALPOINTS,		"icon_sp"},
		{RewardKind.REWARD_CHALLENGEPOINTS,		"icon_cp"},
		{RewardKind.REWARD_INVITABLEINGAMEFRIEND,"icon_Friend"},
		{RewardKind.REWARD_HENCHSLOTS,			"icon_monsterslot"},
		{RewardKind.REWARD_HENCHS,				"icon_hench"},
		{RewardKind.REWARD_FORMULA,				"icon_formula"},
		{RewardKind.REWARD_COINGACHABOX,		"icon_gacha_coin"},
		{RewardKind.REWARD_GEMGACHABOX,			"icon_gacha_gem"},
		{RewardKind.REWARD_PVEMAXSTAMINA,		"icon_stamina"},
		{RewardKind.REWARD_PVPMAXSTAMINA,		"icon_pvpstamina"},
		{RewardKind.REWARD_REFILLSTAMINA,		"icon_stamina"},
	};
	
	public UILabel 	LabelCost = null;
	public UISprite	SpriteReward = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void SetInfo(UIWindow parent, RewardKind kind, int count)
	{
		NGUITools.SetLayer(gameObject, parent.gameObject.layer);

		// Kinds 1 to 7 show the bare count, 8 to 11 prefix "X ", 12 and 13 prefix "+ ", 14 shows
		// Full and anything else shows nothing; for example REWARD_HENCHS with count 3 shows X 3.
		if (kind >= RewardKind.REWARD_XP && kind < RewardKind.REWARD_HENCHS)
		{
			LabelCost.text = count.ToString();
		}
		else if (kind >= RewardKind.REWARD_HENCHS && kind <= RewardKind.REWARD_GEMGACHABOX)
		{
			LabelCost.text = "X " + count;
		}
		else if (kind >= RewardKind.REWARD_PVEMAXSTAMINA && kind <= RewardKind.REWARD_PVPMAXSTAMINA)
		{
			LabelCost.text = "+ " + count;
		}
		else if (kind == RewardKind.REWARD_REFILLSTAMINA)
		{
			LabelCost.text = "Full";
		}
		else
		{
			LabelCost.text = string.Empty;
		}

		// Only kinds present in REWARDKIND_TO_ICON can be looked up, and REWARD_NONE is not among
		// them; the Dictionary indexer throws KeyNotFoundException for any other kind.
		SpriteReward.spriteName = REWARDKIND_TO_ICON[kind];
	}
}
