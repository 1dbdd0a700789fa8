/*
 * Builds a horizontal row of reward slots under a UIGrid and can later play an effect that removes
 * them one by one. Each SetInfo overload reads one reward source, such as quest data, world boss
 * data or a network reward packet. It creates one SlotReward per reward it finds, in a fixed
 * order, through CreateRewardSlot. Each slot grows in with a staggered tween. RunRewardEffect then
 * goes through myRewardSlotList from the front, attaching an effect to each slot before destroying
 * it. When the list is empty it invokes the caller's delegate once. Reset empties the grid and the
 * list between uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RewardGridSetter : MonoBehaviour
{
    /// <summary>
    /// Holds the caller's callback while the effect coroutine runs; it is set to null right after
    /// being invoked, so each RunRewardEffect call fires it at most once.
    /// </summary>
    private RewardEffectDelegate myDelegateRewardEffect;

    #region Public Fields
    public UIGrid GridReward;
    public SlotReward PrefabSlotReward;
    public GameObject PrefabEffectReward;
    /// <summary>
    /// Final local scale of each slot's grow-in tween; slots are created at zero scale.
    /// </summary>
    public Vector3 SlotScale = Vector3.one;
    /// <summary>
    /// Seconds each slot's effect is shown before that slot is destroyed.
    /// </summary>
    public float EffectTiming = 0.5f;

    public int NumberOfRewardSlots
    {
        get { return myRewardSlotList.Count; }
    }
    /// <summary>
    /// Slots in creation order, which is also the order RunningRewadEffect consumes them; it
    /// empties as the effect runs.
    /// </summary>
    List<SlotReward> myRewardSlotList = new List<SlotReward>();
    #endregion

    #region MonoBehaviour Implementation
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion

    #region Public Methods
    /// <summary>
    /// A reward gets a slot only when its amount is positive, in the order XP, coins, gems, henchs,
    /// formula. The index counts only created slots, so a quest with just XP and gems gets slots 1
    /// and 2 with no gap. Nothing is cleared here; slots are appended, so call Reset before filling
    /// the grid again.
    /// </summary>
    public void SetInfo(UIWindow parentWindow, QuestData quest)
    {
        int index = 1;

        if (quest.RewardXP > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_XP, quest.RewardXP);
        }

        if (quest.RewardCoins > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_COINS, quest.RewardCoins);
        }

        if (quest.RewardGems > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_GEMS, quest.RewardGems);
        }

        if (quest.RewardHenchNumber > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_HENCHS, quest.RewardHenchNumber);
        }

        if (string.IsNullOrEmpty(quest.RewardFormulaID) == false)
        {
            // A formula reward is shown as a single item whenever its ID is non-empty.
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_FORMULA, 1);
        }
    }

    /// <summary>
    /// Same selection and ordering rules as the QuestData overload, applied to encounter quest
    /// data.
    /// </summary>
    public void SetInfo(UIWindow parentWindow, EncounterQuestData quest)
    {
        int index = 1;
        
        if (quest.RewardXP > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_XP, quest.RewardXP);
        }

        if (quest.RewardCoins > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_COINS, quest.RewardCoins);
        }

        if (quest.RewardGems > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_GEMS, quest.RewardGems);
        }

        if (quest.RewardHenchNumber > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_HENCHS, quest.RewardHenchNumber);
        }

        if (string.IsNullOrEmpty(quest.RewardFormulaID) == false)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_FORMULA, 1);
        }
    }

    /// <summary>
    /// Only the win XP and win coin amounts are shown for a world boss.
    /// </summary>
    public void SetInfo(UIWindow parentWindow, WorldBossData data)
    {
        int index = 1;
        
        if (data.RewardWinXP > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_XP, data.RewardWinXP);
        }

        if (data.RewardWinCoin > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_COINS, data.RewardWinCoin);
        }
    }

    public void SetInfo(UIWindow ParentWindow, NetworkComm.EncounterReward data)
    {
        int index = 1;
        
        if (data.StageRewardExp > 0)
        {
            CreateRewardSlot(index++, ParentWindow, SlotReward.RewardKind.REWARD_XP, data.StageRewardExp);
        }

        if (data.StageRewardCoin > 0)
        {
            CreateRewardSlot(index++, ParentWindow, SlotReward.RewardKind.REWARD_COINS, data.StageRewardCoin);
        }

        if (data.StageRewardHenchBoxId != null)
        {
            // The slot count is the array length, so a non-null empty array still creates a henchs
            // slot showing 0.
            CreateRewardSlot(index++, ParentWindow, SlotReward.RewardKind.REWARD_HENCHS, data.StageRewardHenchBoxId.Length);
        }
    }

    /// <summary>
    /// Order here is coins, challenge points, gems, social points, each only when positive.
    /// </summary>
    public void SetInfo(UIWindow parentWindow, NetworkComm.PVPReward data)
    {
        int index = 1;
        
        if (data.RewardCoin > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_COINS, data.RewardCoin);
        }

        if (data.RewardCP > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_CHALLENGEPOINTS, data.RewardCP);
        }

        if (data.RewardGem > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_GEMS, data.RewardGem);
        }

        if (data.RewardSocialPoint > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_SOCIALPOINTS, data.RewardSocialPoint);
        }
    }

    public void SetInfo(UIWindow parentWindow, NetworkComm.LevelupReward data, bool isPVE)
    {
        int index = 1;

        if (isPVE == true)
        {
            // For PVE a stamina refill slot with count 0 always comes first, whatever the packet
            // holds.
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_REFILLSTAMINA, 0);
        }
		
		if (data.RewardHenchSlotCapacity > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_HENCHSLOTS, data.RewardHenchSlotCapacity);
        }

        if (data.RewardInvitableInGameFriends > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_INVITABLEINGAMEFRIEND, data.RewardInvitableInGameFriends);
        }

        if (data.RewardMaxStamina > 0)
        {
            CreateRewardSlot(index++, parentWindow, SlotReward.RewardKind.REWARD_PVEMAXSTAMINA, data.RewardMaxStamina);
        }
    }

    public void Reset()
    {
        // Grid children and the list are emptied together, so NumberOfRewardSlots matches what is
        // on screen.
        GameObjectUtility.SafeRemoveChildren(GridReward.transform);
        myRewardSlotList.Clear();
    }

    /// <summary>
    /// Places the slot by index rather than waiting for grid repositioning. Example: index 3 with
    /// cellWidth 100 gives slot_03 at local x 200. The slot's tween starts after 0.3 × index
    /// seconds (0.9 s here), so slots appear left to right.
    /// </summary>
    private void CreateRewardSlot(int index, UIWindow parent, SlotReward.RewardKind kind, int count)
    {
        SlotReward newSlot = Instantiate(PrefabSlotReward) as SlotReward;
        newSlot.name = string.Format("slot_{0:D2}", index);
        newSlot.transform.parent = GridReward.transform;
        newSlot.transform.localPosition = Vector3.zero + new Vector3(GridReward.cellWidth * (index - 1), 0f, 0f);
        newSlot.transform.localScale = Vector3.zero;

        // Puts the slot on this setter's layer so the same UI camera renders it.
        NGUITools.SetLayer(newSlot.gameObject, gameObject.layer);

        newSlot.SetInfo(parent, kind, count);
        iTween.ScaleTo(newSlot.gameObject, iTween.Hash("isLocal", true, "scale", SlotScale, "delay", 0.3f * index, "time", 0.5f));

        myRewardSlotList.Add(newSlot);
    }

    /// <summary>
    /// If there are no slots or no effect prefab, the callback runs at once and no coroutine
    /// starts. Otherwise the coroutine invokes it after every slot is gone.
    /// </summary>
    public void RunRewardEffect(RewardEffectDelegate onRewardEffect)
    {
        myDelegateRewardEffect = onRewardEffect;

        if((myRewardSlotList.Count <= 0) || (PrefabEffectReward == null))
        {
            if (myDelegateRewardEffect != null)
            {
                myDelegateRewardEffect();
            }
            myDelegateRewardEffect = null;
            return;
        }

        StartCoroutine(RunningRewadEffect());
    }

    /// <summary>
    /// Each pass works on index 0. It spawns the effect on the head slot and waits EffectTiming.
    /// Then it destroys and detaches the slot, removes it from the list and lets the grid close the
    /// gap. Three slots with EffectTiming 0.5 take about 1.5 s plus a few frames.
    /// </summary>
    IEnumerator RunningRewadEffect()
    {
        GameObject go = null;
        for (int i = 0; i < myRewardSlotList.Count; i++)
        {
            go = Instantiate(PrefabEffectReward) as GameObject;
            // Parenting to a scaled slot would otherwise leave the effect at a different scale, so
            // its prefab scale is restored after parenting.
            Vector3 goOriginalScale = go.transform.localScale;
            go.transform.parent = myRewardSlotList[i].transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = goOriginalScale;

            NGUITools.SetLayer(go.gameObject, go.transform.parent.gameObject.layer);

            yield return new WaitForSeconds(EffectTiming);
            Destroy(myRewardSlotList[i].gameObject);
            // Unity destroys objects only at the end of the frame, so the slot is detached at
            // once; the grid reposition then no longer counts it.
            myRewardSlotList[i].transform.parent = null;
            myRewardSlotList.RemoveAt(i);

            // Undoes the loop increment so the next pass reads the new head of the list.
            i -= 1;
            yield return new WaitForEndOfFrame();
            GridReward.repositionNow = true;
            yield return new WaitForEndOfFrame();
        }

        // By now the list is empty and NumberOfRewardSlots reads 0.
        if (myDelegateRewardEffect != null)
        {
            myDelegateRewardEffect();
        }
        myDelegateRewardEffect = null;
    }
    #endregion

    public delegate void RewardEffectDelegate();
}
