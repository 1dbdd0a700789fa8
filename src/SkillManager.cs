/*
 * Drives the four skill-button slots of a battle HUD. SetSkill fills each slot from a team's skill
 * data, tints the slot's sprites by rune type and attaches a skill component found by the name
 * "Skill_" plus the skill ID. The UpdateRune overloads start RaisingSkillMeter coroutines, which
 * animate a slot's fill sprite from an old rune count to a new one, rewrite its count/cost label
 * and light its glow when the meter is full. The per-slot lists are filled by SetSkill and read by
 * slot index, so SetSkill must run before any UpdateRune call. RemoveSkillComponent detaches the
 * components again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour {
	/// <summary>
	/// Skill buttons indexed by slot 0 to 3; SetSkill reads four entries, so the array needs at
	/// least four.
	/// </summary>
	public GameObject[] go_btn_skill;
	/// <summary>
	/// Glow object per slot, switched on only when that slot's meter ends full.
	/// </summary>
	public GameObject[] go_skill_glow;
	/// <summary>
	/// Fill sprite per slot in slot order, with a null entry for an empty slot so indexes stay
	/// aligned with mySkillList.
	/// </summary>
	private List<UISprite> mySprite_fillSkill = new List<UISprite>();
	/// <summary>
	/// One label per "rune_count" child found by SetSkill, read by slot index.
	/// </summary>
	private List<UILabel> myRuneCountLabel = new List<UILabel>();
	/// <summary>
	/// Skill data per slot, null for an empty slot; the UpdateRune overloads skip null entries.
	/// </summary>
	private List<SkillData> mySkillList = new List<SkillData>();

	private Dictionary<string, string> skillRename = new Dictionary<string, string>();

	/// <summary>
	/// Starts a meter animation for every filled slot whose rune matches runeKind, each using that
	/// slot's own RuneCost. Unlike the index overloads, it does not check whether this object is
	/// active.
	/// </summary>
	public void UpdateRune(SkillData.RuneType runeKind, int curNumber, int oldNumber) {
		for (int i = 0; i < mySkillList.Count; ++i) {
			if (mySkillList[i] == null)
				continue;

			if (mySkillList[i].Rune != runeKind)
				continue;

			StartCoroutine(RaisingSkillMeter(mySprite_fillSkill[i], mySkillList[i].RuneCost, curNumber, oldNumber, go_skill_glow[i], myRuneCountLabel[i]));
		}
	}

	/// <summary>
	/// Forwards to the five-argument overload with the slot's RuneCost, but only if the slot holds
	/// a skill of _runeType; otherwise nothing happens.
	/// </summary>
	public void UpdateRune (int _index, SkillData.RuneType _runeType, int _curNumber, int _oldNumber) {
		if ( mySkillList[_index] == null )
			return ;
		
		if ( mySkillList[_index].Rune != _runeType )
			return ;

		UpdateRune( _index, mySkillList[_index].RuneCost, _runeType, _curNumber, _oldNumber);
	}

	public void UpdateRune(int index, int runeCost, SkillData.RuneType runeType, int curNumber, int oldNumber) {
		// Unity cannot start a coroutine on an inactive GameObject, so the update is dropped while
		// this object or its parent is hidden.
		if (!gameObject.activeSelf || !gameObject.transform.parent.gameObject.activeSelf)
			return;
			
		StartCoroutine(RaisingSkillMeter(mySprite_fillSkill[index], runeCost, curNumber, oldNumber, go_skill_glow[index], myRuneCountLabel[index]));
	}
	
	/// <summary>
	/// Animates one slot's meter toward curNumber, then sets the label, the final fill, the
	/// full-meter pulse and the glow.
	/// </summary>
	IEnumerator RaisingSkillMeter(UISprite spriteToFill, float cost, float curNumber, float oldNumber, GameObject goGlow, UILabel runeCountLabel)
	{
		// The cost is passed through ApplyBuffForSkillCost of every skill of the hench whose turn
		// it is, each result feeding the next and truncated to int; with no TurnManager, or any
		// other turn value, the cost is used unchanged.
		if (TurnManager.Singleton != null)
		{
			if (TurnManager.Singleton.Turn == CurTurn.Player)
			{
				for ( int i = 0 ; i < TurnManager.Singleton.Hench_player.SkillList.Count ; ++i )
				{
					cost = TurnManager.Singleton.Hench_player.SkillList[i].ApplyBuffForSkillCost( (int)cost );
				}               
			}
			else if (TurnManager.Singleton.Turn == CurTurn.Enemy)
			{
				for ( int i = 0 ; i < TurnManager.Singleton.Hench_enemy.SkillList.Count ; ++i )
				{
					cost = TurnManager.Singleton.Hench_enemy.SkillList[i].ApplyBuffForSkillCost( (int)cost );
				}
			}
		}

		// 채워짐 감소 전 셋팅
		float to = 0f;
		// Number of whole costs already held, by integer division, so the buffed cost must stay at
		// least 1 or this throws.
		int filledCount = (int)oldNumber / (int)cost;
		// Runs one pass per held full meter, and at least one pass; between passes oldNumber drops
		// by one cost.
		do {
			int filledGage = (int)oldNumber % (int)cost;
			if (filledCount > 0) {
				// An exact multiple of the cost reads as a full meter rather than an empty one:
				// old 10 with cost 5 gives 5, not 0.
				filledGage = filledGage > 0 ? filledGage : (int)cost;
			}

			// Equal counts are treated as falling.
			bool isDown = curNumber > oldNumber ? false : true;
			float varNumber = curNumber - oldNumber;
			float toGage = 0f;
			if (isDown == false) {
				// When rising from a full meter the gauge restarts from zero, so only the gain
				// counts.
				toGage = varNumber + (filledGage >= (int)cost ? 0 : filledGage);
			} else {
				toGage = varNumber + filledGage;
			}

			// The target is clamped: rising to the cost or past it gives 1, falling to zero or
			// below gives 0, otherwise toGage over cost. Example: cost 5, old 2, cur 4 gives
			// filledCount 0, filledGage 2, toGage 4, so to is 0.8.
			if (isDown == false && toGage >= (float)cost) {
				to = 1f;
			} else if (isDown == true && toGage <= 0f) {
				to = 0f;
			} else {
				if (isDown == false) {
					to = toGage / (float)cost;
				} else {
					to = toGage / (float)cost;
				}
			}

			// 1장 채워지거나 감소
			while ((isDown == false) ? (spriteToFill.fillAmount < to) : (spriteToFill.fillAmount > to)) {
				if (isDown == false){
					spriteToFill.fillAmount += Time.deltaTime * 1f;
				}
				else{
					spriteToFill.fillAmount -= Time.deltaTime * 1f;}

				yield return new WaitForSeconds(0.001f);
			}
			
			// 장수 감소 & RuneCost
			filledCount 	-=	1;
			if ( filledCount > 0 )
				oldNumber 	-=	cost;
			
			yield return new WaitForSeconds(0.001f);
		}while ( filledCount > 0 );

		string labelColor = "[ff0000]";
		if (to >= 1f) {
			labelColor = "[ffffff]";
		}
		// Shows the new count over the buffed cost using NGUI color tags, red unless the meter
		// ended full; the example above gives "[ff0000]4[ffffff]/5".
		runeCountLabel.text = string.Format(labelColor + "{0}[ffffff]/{1}", curNumber, cost);
		// Snaps to the exact target because the animation steps can overshoot it.
		spriteToFill.fillAmount = to;
		// A full meter pulses its parent: the scale is reset to one, tweened to 1.2 times over 0.1
		// seconds, and then OnScaleTweenFinished shrinks it back.
		if (spriteToFill.fillAmount >= 0.9999){
			spriteToFill.transform.parent.localScale = Vector3.one;
			// iTween calls the oncomplete method by name on this GameObject, so renaming
			// OnScaleTweenFinished silently stops the shrink-back.
			iTween.ScaleTo(spriteToFill.transform.parent.gameObject, iTween.Hash("scale", 
            	spriteToFill.transform.parent.localScale * 1.2f,
			    "time", 0.1f, "oncompletetarget",this.gameObject,"oncomplete","OnScaleTweenFinished", "oncompleteparams", spriteToFill.transform.parent.gameObject));
		}

		if (to >= 1f) {
			goGlow.SetActive(true);
		} else {
			goGlow.SetActive(false);
		}
	}
	/// <summary>
	/// Divides the pulsed scale by 1.2 over 0.1 seconds, returning the parent to scale one.
	/// </summary>
	private void OnScaleTweenFinished (GameObject target) {
		iTween.ScaleTo(target, iTween.Hash("scale", target.transform.localScale/ 1.2f,
			                                   "time", 0.1f));
	}
	
	/// <summary>
	/// Fills the four slots from teamData. Each slot is hidden when empty, made untappable for an
	/// enemy-piloted hench, and its children are configured by name. If a skill component cannot be
	/// found or added, the method returns and leaves the later slots unset.
	/// </summary>
	public void SetSkill (Hench hench, HenchTeamData teamData) {
		mySkillList.Clear();
		mySprite_fillSkill.Clear();
		SkillData data = null;
		BaseSkill baseSkill = null;
		
		for (int i = 0; i < 4; ++i ) {
			data = teamData.GetSkill(i);
			mySkillList.Add(data);
			if ( data == null){
				// Shrunk rather than deactivated; scale one is restored at the end of the loop,
				// only for a filled slot.
				go_btn_skill[i].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			}
			if (hench.GetPilot() == CurTurn.Enemy)
				go_btn_skill[i].collider.enabled = false;
			
			go_skill_glow[i].SetActive(false);
			
			// Children are matched by exact name, and any other child is ignored.
			for (int j = 0; j < go_btn_skill[i].transform.childCount; ++j) {
				GameObject subChild = go_btn_skill[i].transform.GetChild(j).gameObject;
				if ( subChild.name == "Sprite_skill") {
					if ( data != null) {
						UISprite sprite = subChild.GetComponent<UISprite>();
						sprite.atlas = AssetBundleManager.Singleton.GetUIAtlas(data.GetThumbnailID());
    					sprite.spriteName = data.GetThumbnailID();
					}
				}
				else if (subChild.name == "Sprite_filledFrame") {
					if (data != null) {
						UISprite sprite = subChild.GetComponent<UISprite>();
						// Tints by rune name; a rune not listed in this switch keeps the sprite's
						// current color.
						switch (data.Rune.ToString()) {
							case "AQUA":
							    sprite.color = new Color(80f/255f, 197f/255f, 227f/255f);
							    break;
							case "DEVIL":
							    sprite.color = new Color(194f/255f, 80f/255f, 227f/255f);
							    break;
							case "DRAGON":
							    sprite.color = new Color(227f/255f, 120f/255f, 80f/255f);
							    break;
							case "ELEMENTAL":
							    sprite.color = new Color(253f/255f, 210f/255f, 105f/255f);
							    break;
							case "NATURE":
							    sprite.color = new Color(146f/255f, 227f/255f, 80f/255f);
							    break;
							case "MACHINE":
							    sprite.color = new Color(204f/255f, 193f/255f, 171f/255f);
							    break;
						}
						// Added in both branches so the fill list stays slot-indexed, which relies
						// on each button having exactly one "Sprite_filledFrame" child.
						mySprite_fillSkill.Add(sprite);
					} else { mySprite_fillSkill.Add(null); }
				}
				else if (subChild.name == "Sprite_filledFrameBG") {
					if (data != null) {
						UISprite sprite = subChild.GetComponent<UISprite>();
						// Same tints as the fill frame, at half alpha.
						switch(data.Rune.ToString()) {
							case "AQUA":
								sprite.color = new Color(80f/255f, 197f/255f, 227f/255f, 0.5f);
							    break;
							case "DEVIL":
								sprite.color = new Color(194f/255f, 80f/255f, 227f/255f, 0.5f);
							    break;
							case "DRAGON":
								sprite.color = new Color(227f/255f, 120f/255f, 80f/255f, 0.5f);
							    break;
							case "ELEMENTAL":
								sprite.color = new Color(253f/255f, 210f/255f, 105f/255f, 0.5f);
							    break;
							case "NATURE":
								sprite.color = new Color(146f/255f, 227f/255f, 80f/255f, 0.5f);
							    break;
							case "MACHINE":
								sprite.color = new Color(204f/255f, 193f/255f, 171f/255f, 0.5f);
							    break;
						}
					}
				}
				else if (subChild.name == "Sprite_frame") {
					if (data != null) {
						UISprite sprite = subChild.GetComponent<UISprite>();
						sprite.spriteName = "skills_FRAME_" + data.Rune;
					}
				}
				else if ( subChild.name.Equals("rune_count")) {
					UILabel label = subChild.GetComponent<UILabel>();
					// Starts at zero over the unbuffed cost, in red; the label of an empty slot
					// keeps its text but is still added to the list.
					if(data != null) label.text = string.Format("[ff0000]{0}[ffffff]/{1}",0, data.RuneCost);
					myRuneCountLabel.Add(label);
				}
			}

			if (data == null) { continue; }

			// Indexing by slot relies on the alignment kept above.
			mySprite_fillSkill[i].fillAmount = 0f;
			
			// The component type is looked up by name, so each skill ID needs a matching class
			// such as Skill_1001.
			baseSkill = go_btn_skill[i].GetComponent("Skill_" + data.ID) as BaseSkill;
			if (baseSkill == null) {
				baseSkill = go_btn_skill[i].AddComponent("Skill_" + data.ID) as BaseSkill;
				if ( baseSkill == null ) {
					Debug.LogError(this.GetType() + "::SetSkill: Can't find Skill Component Skill_" + data.ID);
					return;
				}
			}
			
			// Slots 0 and 1 bind to the hench alone; slots 2 and 3 also get the transform of team
			// member i-1 from the pilot's side, so slot 2 uses member 1 and slot 3 uses member 2.
			if ( i < 2)
				baseSkill.SetData(i, hench, data);
			else {
				if (hench.GetPilot() == CurTurn.Player) {
					baseSkill.SetData(i, hench, data, TurnManager.Singleton.Create_henches_playerTeam[i-1].transform);
				} else {
					baseSkill.SetData(i, hench, data, TurnManager.Singleton.Create_henches_enemyTeam[i-1].transform);
				}
			}
			go_btn_skill[i].transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Destroys the Skill_ component attached for each filled slot of teamData, then empties
	/// mySkillList so UpdateRune finds no slots until SetSkill runs again.
	/// </summary>
	public void RemoveSkillComponent(HenchTeamData teamData) {
		for (int i = 0; i < 4; ++i ) {
			if ( teamData.GetSkill(i) != null) {
				BaseSkill baseSkill = go_btn_skill[i].GetComponent("Skill_" + teamData.GetSkill(i).ID) as BaseSkill;
				
				if (baseSkill != null)
					Object.Destroy(baseSkill);
			}
		}
		mySkillList = new List<SkillData>();
	}
}
