/*
 * Holds one skill slot of a Hench and drives its use from input to effect. A click in the editor,
 * or a short press on a device, calls SelectSkill, which calls UseSkill. UseSkill pays the rune
 * cost, dims the screen and starts the effect; ManagerEffect then calls OnEffectProgress, which
 * runs ApplySkill once. ApplySkill clears the selection, undims and releases
 * TurnManager.isWaitingForSkillEffect. Subclasses override ApplySkill, ProcessForStartTurn/EndTurn
 * and the ApplyBuff hooks, which other code calls on every skill in the owner's SkillList. SetData
 * must run before anything else.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

/// <summary>
/// 스킬 기본 클래스
/// 스킬과 관련된 정보 저장, 기능동작 처리, 연출 처리 로직이 포함돼있음
/// </summary>
public class BaseSkill : MonoBehaviour 
{
	public enum SKILLRUNEEFFECT
	{
		NORMAL,
	}

	private const string ImmuneEffectName = "impact_immune";
	
	public const ACTION ANIM_NAME_SKILL		= ACTION.SKILL;
	/// <summary>
	/// Stays -1 until SetData. It indexes SkillChargingCount or SkillChargingCount_Enemy in
	/// UseSkill.
	/// </summary>
	private int SkillIndexNum = -1;		//현재 몇 번 째 스킬인지 알아야 차징이 된 후 정확한 스킬 인덱스 값을 알 수 있으므로 이 변수에 최초 설정해둠
	
	public bool	isImmune;
	public Hench OwnerHench;
	public Transform EffectStartPos;
	private MonsterAnimation myAnimation;
	
	protected SkillData mySkillData;
	public int CurSkillPower;
	public bool IsLocked;
	public bool IsSelected;
	/// <summary>
	/// Turns left on the effect; above zero means active, and the subclass hooks check this.
	/// UseSkill sets it, and another BUFF of the same owner zeroes it.
	/// </summary>
	protected int myDurationInTurn;
	/// <summary>
	/// Set when the countdown reaches zero, so the lingering effect is removed exactly once.
	/// </summary>
	protected bool myNeedToRemoveBuffEffect;

	protected string StartEffectName = string.Empty;
	protected string TrailEffectName = string.Empty;
	protected string EndEffectName = string.Empty;

	private bool myIsPressing;
	private float myPressingTime;
	private bool myIsShowingTooltip;
	private int preLayer;

	public SkillData Skill
	{
		get { return mySkillData; }
	}

	public string Name
	{
		get { return LocalizeUILabel.Get(mySkillData.NameID, "SKILL_NAME"); }
	}

	public SkillData.RuneType RuneType
	{
		get { return mySkillData.Rune; }
	}

	public float Factor
	{
		get { return mySkillData.Factor; }
	}	

	public int RuneCost
	{
		get { return mySkillData.RuneCost; }
	}

	public string Description
	{
		get { return LocalizeUILabel.Get(mySkillData.DescriptionID, "SKILL_DESCRIPTION"); }
	}

	public int DurationInTurn
	{
		get { return myDurationInTurn; }
		set { myDurationInTurn = value; }
	}
	
	virtual public void Start()
	{
		isImmune = false;
	}
	
	virtual public void Update()
	{
		if (myIsPressing)
		{
			myPressingTime += Time.deltaTime;
			
			// A press held past 0.9 seconds shows the tooltip once; OnPress then treats the
			// release as closing the tooltip rather than as a tap.
			if (myPressingTime > 0.9f)
			{
				if (!myIsShowingTooltip)
				{
					ShowTooltip(myIsShowingTooltip = true);
				}
			}
		}
	}
	
	/// <summary>
	/// Binds the slot index, owner, effect origin (the owner's transform when startPos is null),
	/// animation and data. It also appends this skill to the owner's SkillList, so calling it twice
	/// leaves two entries.
	/// </summary>
	public virtual void SetData(int index, Hench owner, SkillData skillData, Transform startPos = null)
	{
		ShowTooltip(myIsShowingTooltip = false);
		
		SkillIndexNum = index;
		OwnerHench = owner;
		EffectStartPos = startPos == null ? OwnerHench.transform : startPos;
		myAnimation = OwnerHench.GetComponentInChildren<MonsterAnimation>();
		mySkillData = skillData;
		
		OwnerHench.SkillList.Add(this);
	}
	
	/// <summary>
	/// Fails while another skill effect is still playing or when the skill is locked. An already
	/// selected skill returns true without paying again. Otherwise the selection sticks only if
	/// UseSkill succeeds.
	/// </summary>
	public virtual bool SelectSkill(bool usedCom = false)
	{	
		if (TurnManager.Singleton.isWaitingForSkillEffect)	
		{
			return false;
		}
		
		if (IsLocked)
			return false;
		
		if (IsSelected)
		{
			return IsSelected;
		}
		
		IsSelected = IsLocked ? false : true;
		
		if (!IsSelected)
		{
			return IsSelected;
		}

		IsSelected = UseSkill();
		if (TurnManager.Singleton != null && TurnManager.Singleton.IsTutorial && IsSelected)
		{
			TurnManager.Singleton.tutorialUtility.IsClickedSkillButton = true;
		}
		
		return IsSelected;
	}
	
	public virtual void DeselectSkill()
	{
		IsSelected = false;
	}
	
	public virtual void CancelSkill()
	{
		DeselectSkill();
	}

	public virtual bool UseSkill()
	{
		if (!IsSelected)
		{
			Debug.LogWarning(this.GetType() + "::UseSkill: Try to use this skill when it HAS NOT BEEN SELECTED");
			return false;
		}
		
		if(OwnerHench.curHenchState == Hench.HenchState.BLOCKSKILL )
		{
			return false;			
		}		
		
		int runeCost = RuneCost;
		// The cost passes through every skill of the owner, this one included; e.g. RuneCost 10
		// with an active Buff_DecreaseCost of Factor 0.5 becomes 5.
		for (int i = 0; i < OwnerHench.SkillList.Count; ++i)
		{
			runeCost = OwnerHench.SkillList[i].ApplyBuffForSkillCost(runeCost);
		}
		
		if (OwnerHench.GetPilot() == CurTurn.Player)
		{		
			// Returns before paying when the slot's charge is below the adjusted cost; otherwise
			// subtracts the cost from that slot.
			if (TurnManager.Singleton.PuzzleManager.SkillChargingCount[SkillIndexNum].SkillChargingCurCount < runeCost)
				return false;
				
			TurnManager.Singleton.PuzzleManager.setSkillUseCounting(SkillIndexNum, RuneType, -runeCost);
		}
		else
		{
			if (TurnManager.Singleton.PuzzleManager.SkillChargingCount_Enemy[SkillIndexNum].SkillChargingCurCount < runeCost)			
				return false;
				
			TurnManager.Singleton.PuzzleManager.setEnemySkillUseCounting(SkillIndexNum, RuneType, -runeCost);		
		}
		
		// The screen dims only once the cost is paid, since ApplySkill alone undoes it.
		TurnManager.Singleton.ManagerEffect.OnDim();
			
		// Only the player's hench plays the skill sequence animation and hides its effect layers
		// during it.
		if (TurnManager.Singleton.Hench_player == OwnerHench) 
		{
			TurnManager.Singleton.ManagerEffect.AnimSkillSequence.Play();
			StartCoroutine(WaitForAnimSkillSequence());
		}
		myAnimation.setAnimation(ANIM_NAME_SKILL);
		
		StartEffectName = mySkillData.StartEffect;
		TrailEffectName = mySkillData.TrailEffect;
		EndEffectName = mySkillData.EndEffect;

		RunSkillEffect();
		
		// A Duration of zero or less leaves any running countdown unchanged.
		if (mySkillData.Duration > 0)
		{
			myDurationInTurn = mySkillData.Duration;
		}
		
		if (GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>().PuzzleEncount != null)
		{
			++GameObject.Find("PuzzleManager").GetComponent<PuzzleManager>().PuzzleEncount.TotalUsedSkill;
		}

		// Blocks further SelectSkill calls until ApplySkill clears it.
		TurnManager.Singleton.isWaitingForSkillEffect = true;
		return true;
	}

	/// <summary>
	/// Registers OnEffectProgress under the skill ID, then fires the start, trail and end effects
	/// from EffectStartPos toward the opponent's EffectPoint. Against an immune target, the immune
	/// impact replaces the end effect.
	/// </summary>
	public virtual void RunSkillEffect()
	{
		if (isImmune == true)
		{
			EndEffectName = ImmuneEffectName;
		}
		
		TurnManager.Singleton.ManagerEffect.SetEffectProgressDelegate(OnEffectProgress, Skill.ID);
		
		TurnManager.Singleton.ManagerEffect.Run(StartEffectName, TrailEffectName, EndEffectName, 
									(int)OwnerHench.Rarity, 0.5f, 
									getOpponentHench().transform.parent.parent.FindChild("EffectPoint").transform, 
									EffectStartPos, false, mySkillData.Effect == SkillData.EffectType.DEBUFF ? true : false, 7f, 0.2f, false, Skill.ID);
	}
	
	/// <summary>
	/// Overrides call this first. For a BUFF, every other skill of the owner with a different ID
	/// that still has turns left is set to zero duration.
	/// </summary>
	protected virtual void ApplySkill()
	{
		IsSelected = false;
		
		if (Skill.Effect == SkillData.EffectType.BUFF)
		{
			for (int i = 0; i < OwnerHench.SkillList.Count; ++i)
			{
				if (OwnerHench.SkillList[i].Skill.ID == this.Skill.ID)
					continue;
				
				if (OwnerHench.SkillList[i].myDurationInTurn > 0)
					OwnerHench.SkillList[i].myDurationInTurn = 0;
				else	
				{	
					continue;
				}
			}
		}
		TurnManager.Singleton.ManagerEffect.OffDim();
		TurnManager.Singleton.isWaitingForSkillEffect = false;
	}

	/// <summary>
	/// Counts down at turn start; e.g. a duration of 2 becomes 1, then 0, and then the lingering
	/// effect on the owner's own side is removed. A duration zeroed elsewhere never sets the
	/// removal flag.
	/// </summary>
	public virtual void ProcessForStartTurn()
	{
		if (myDurationInTurn > 0)
		{
			--myDurationInTurn;
			if(myDurationInTurn <= 0)
			{
				myNeedToRemoveBuffEffect = true;
			}
		}
		
		if (myDurationInTurn <= 0 && myNeedToRemoveBuffEffect)
		{
			TurnManager.Singleton.ManagerEffect.RemoveNonDestructuableEffect(OwnerHench.GetPilot() == CurTurn.Player ? TurnManager.Singleton.EffectPointToPlayer.transform : TurnManager.Singleton.EffectPointToEnemy.transform);
			myNeedToRemoveBuffEffect = false;
		}
	}
	
	public virtual bool ProcessForEndTurn()
	{
		return true;
	}
	
	/// <summary>
	/// Base hooks return their input unchanged; subclasses alter it only while the duration is
	/// above zero.
	/// </summary>
	public virtual int ApplyBuffForDamage(int damage, bool fromBoard = false, Hench appliedHench = null)
	{
		if (myDurationInTurn <= 0)
			return damage;		
		
		return damage;		
	}
	
	public virtual int ApplyBuffForSkillCost(int cost)
	{
		if (myDurationInTurn <= 0)
			return cost;				
	
		return cost;
	}

	public virtual void ApplyDamageAtSameTime(int damage, Hench appliedHench = null)
	{		
		
	}

	public virtual bool ApplyBuffForWave(bool isFailed)
	{
		if (myDurationInTurn <= 0)
			return true;		
		
		return true;
	}

	public virtual void ApplyBuffForBomb()
	{

	}

	/// <summary>
	/// Callbacks for other skill IDs, or arriving while the skill is not selected, are ignored.
	/// Calls with beforeRun set play the sound for step 1, 2 or 3. Otherwise ApplySkill fires at
	/// step 1 only when the skill has neither a trail nor an end effect, and else at step 3 on the
	/// last shot.
	/// </summary>
	public virtual void OnEffectProgress(string key, int step, Transform target, bool isLastShot, bool beforeRun = false)
	{
		if (!IsSelected || key != Skill.ID) return;

		if (beforeRun)
		{
			if(step == 1)
				MasterAudio.PlaySound(Skill.StartEffectSound, null);
			else if(step == 2)
				MasterAudio.PlaySound(Skill.TrailEffectSound, null);
			else if(step == 3)
				MasterAudio.PlaySound(Skill.EndEffectSound, null);
			
			return;
		}		
		
		if (step == 1)
		{
			if (!string.IsNullOrEmpty(mySkillData.TrailEffect) ||
				!string.IsNullOrEmpty(mySkillData.EndEffect)) return;
			
			ApplySkill();
		}
		else if (step == 3)
		{
			if(isLastShot == false)
			{
				return;
			}
			ApplySkill();
		}
	}
	
	//상대 몬스터의 스크립트와 정보 조회
	public Hench getOpponentHench()
	{
		// Returns the enemy hench when the owner is the player's, and the player's hench
		// otherwise.
		if( TurnManager.Singleton == null )
			return null;
		
		return TurnManager.Singleton.Hench_player == OwnerHench ? TurnManager.Singleton.Hench_enemy : TurnManager.Singleton.Hench_player;
	}
	
	public Hench getOwnerHench()
	{
		if( TurnManager.Singleton == null )
			return null;
		
		return OwnerHench;
	}

	private void OnTooltip(bool show)
	{
		ShowTooltip(show);
	}
	
	/// <summary>
	/// Does nothing while input is disabled, and false clears the tooltip. The text uses NGUI
	/// colour codes: the name in orange, the description in white, then the rune type and cost in
	/// the rune's colour.
	/// </summary>
	private void ShowTooltip(bool show)
	{
		if (!TurnManager.Singleton.PuzzleManager.CanInput)
		{
			return;
		}
		SkillData skillData = show ? mySkillData : null;

		if (skillData == null)
		{
			UITooltip.ShowText(null);
		}
		else
		{
			string text = string.Empty;
			text += "[FF8000]" + Name + "\n";
			text += "[FFFFFF]" + Description + "\n";
			text += SkillData.RuneColorCode[(int)RuneType] + RuneType.ToString() + " x " + RuneCost;
			
			UITooltip.ShowText(text);
		}
	}
	
	/// <summary>
	/// Clicks select only in the editor; on devices, OnPress handles selection.
	/// </summary>
	public void OnClick()
	{
		if (!TurnManager.Singleton.PuzzleManager.CanInput)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			SelectSkill();
		}
	}
	
	public void OnPress(bool isDown)
	{
		if (!TurnManager.Singleton.PuzzleManager.CanInput)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		
		// On release, a press that lasted over 0.9 seconds only hides the tooltip; a shorter one
		// selects the skill. The timer resets afterwards.
		if (!isDown)
		{
			if (myPressingTime > 0.9f)
			{
				ShowTooltip(myIsShowingTooltip = false);
			}
			else
			{
				if (myIsPressing)
				{
					SelectSkill();
				}
			}
		}
		
		myIsPressing = isDown;
		myPressingTime = 0f;
	}
	
	/// <summary>
	/// A drag cancels the pending press and hides any tooltip.
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		if (!TurnManager.Singleton.PuzzleManager.CanInput)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}
		
		myIsPressing = false;
		myPressingTime = 0f;
		
		if (myIsShowingTooltip)
		{
			ShowTooltip(myIsShowingTooltip = false);
		}
	}
	
	/// <summary>
	/// For an enemy-owned skill, calls Play on the BaseAI of the first enemy team member and
	/// returns false. Returns true for the player, or when there is no such AI.
	/// </summary>
	public bool DoNotConsumeTurn()
	{
		if ( this.OwnerHench.GetPilot() == CurTurn.Enemy )
		{
			if( TurnManager.Singleton.Create_henches_enemyTeam[0] == null )
			{
				return false;
			}
				
			BaseAI ai = TurnManager.Singleton.Create_henches_enemyTeam[0].GetComponent<BaseAI>();
			
			if( ai != null )
			{				
				ai.Play();
				return false;
			}
			
		}
		
		return true;
	}
	
	public void ConsumeTurn()
	{
	}
	
	/// <summary>
	/// Moves each child of the player's effect point to the Water layer while the skill sequence
	/// plays, checking every 0.1 seconds. It then gives every child the layer held in preLayer,
	/// which records the last child's original layer.
	/// </summary>
	private System.Collections.IEnumerator WaitForAnimSkillSequence()
	{
		if(TurnManager.Singleton != null && TurnManager.Singleton.EffectPointToPlayer != null)
		{
			for(int i = 0; i < TurnManager.Singleton.EffectPointToPlayer.transform.childCount; ++i)
			{
				preLayer = TurnManager.Singleton.EffectPointToPlayer.transform.GetChild(i).gameObject.layer;
				NGUITools.SetLayer(TurnManager.Singleton.EffectPointToPlayer.transform.GetChild(i).gameObject, LayerMask.NameToLayer("Water"));
			}
			
			while(TurnManager.Singleton.ManagerEffect.AnimSkillSequence.isPlaying)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			for(int i = 0; i < TurnManager.Singleton.EffectPointToPlayer.transform.childCount; ++i)
			{
				NGUITools.SetLayer(TurnManager.Singleton.EffectPointToPlayer.transform.GetChild(i).gameObject, preLayer);
			}			
		}
	}
}
