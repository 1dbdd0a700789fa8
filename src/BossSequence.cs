/*
 * Runs the boss intro and lets the player skip through it. A legacy Animation clip named
 * "bossSequence" plays alongside an Animator whose three bools, EndStart, EndName and
 * EndDescription, mark the finished stages. Update sets each bool when the Animator reaches the
 * next clip. Click sets the next bool itself and jumps the clip forward, or sends the player on to
 * world boss reward and level-up screens. Click's last branch calls AniEnd, which finishes the
 * sequence once per reset by swapping backgrounds and setting myCompeleteAnimation. The Appear and
 * Disappear methods show and hide the UI group for each stage.
 */
using UnityEngine;

public class BossSequence : MonoBehaviour
{
	/// <summary>
	/// Index in TurnManager.BGObject of the background turned on when the intro ends. The dungeon's
	/// own background, indexed by its Dungeon value, is turned off.
	/// </summary>
	const int BOSSBG = 7;
	
	public GameObject bossInfo;
	public GameObject bossWeakness;
	public GameObject bossSpotlight;
	public GameObject bossDescription;

    public GameObject WorldbossDiscover;
    public GameObject WorldbossButtons;
    public GameObject WorldbossDiscoverReward;

    public GameObject WorldBossUserLevelUp;

    public Camera             bossSequenceCamera;
    public Animation          bossCameraAni;
	
	public Animator			  bossCameraAnimator;
    /// <summary>
    /// AniEnd sets this for PVE, SPECIAL and non-first-discovery world bosses.
    /// InitAniamtionForWorldBoss clears it.
    /// </summary>
    public bool               myCompeleteAnimation = false;

    /// <summary>
    /// Click jumps the clip to skipTime1 seconds to skip the first stage, and to skipTime2 seconds
    /// to skip the second.
    /// </summary>
    public float skipTime1 = 0.57f;
    public float skipTime2 = 4.1f;
    public float skipTime3 = 13.59f;
    public float skipTime4 = 15.5f;

    private string strAnimationName = "bossSequence";

    /// <summary>
    /// When set, AppearBossName shows the discover banner, and AniEnd opens the reward view instead
    /// of marking the animation complete.
    /// </summary>
    public bool IsFirstDiscoverd = false;
    public bool IsVisibleRewardView = false;
    public bool IsUserLevelUp = false;

    /// <summary>
    /// While IsUserLevelUp is set, Click stays on the reward view until this is no longer null.
    /// </summary>
    public NetworkComm.LevelupReward levelupReward = null;

	/// <summary>
	/// Makes AniEnd's mode-specific work run at most once until InitAniamtionForWorldBoss clears
	/// it.
	/// </summary>
	bool IsOnce = false;
	UIBossHenchInfo WindowBossHenchInfo;

	/// <summary>
	/// AniEnd returns early until Click's final branch sets this. Only Start clears it.
	/// </summary>
	bool IsAniEndClick = false;

    /// <summary>
    /// Fills any references left empty from this object or its parent, then clears the three stage
    /// bools so the first click skips the intro.
    /// </summary>
    void Start()
    {
        if (bossCameraAni == null)
            bossCameraAni = this.GetComponent<Animation>();
		if(bossCameraAnimator == null)
			bossCameraAnimator = this.GetComponent<Animator>(); 
		
		if (WindowBossHenchInfo == null)
			WindowBossHenchInfo = transform.parent.GetComponent<UIBossHenchInfo>();
		
		bossCameraAnimator.SetBool("EndStart",false);
		bossCameraAnimator.SetBool("EndName",false);
		bossCameraAnimator.SetBool("EndDescription",false);

		IsAniEndClick = false;
    }

	void Update()
	{
		// Reads the first clip on layer 0. Reaching "name" marks the intro done, "description"
		// marks the name done and "dialog" marks the description done.
		AnimationInfo[] animationInfo = bossCameraAnimator.GetCurrentAnimationClipState (0);
		
		if( animationInfo.Length > 0 )
		{
			if(animationInfo[0].clip.name == "name")
			{
				bossCameraAnimator.SetBool("EndStart", true);
			}
			else if(animationInfo[0].clip.name == "description")
			{
				bossCameraAnimator.SetBool("EndName",true);
			}
			else if(animationInfo[0].clip.name == "dialog")
			{
				bossCameraAnimator.SetBool("EndDescription",true);
			}
		}
	}
	
	/// <summary>
	/// Prepares the sequence to play again. It rewinds the clip, clears the stage bools and the
	/// once-guard, and hides the four stage groups.
	/// </summary>
	public void InitAniamtionForWorldBoss()
	{
        if(bossCameraAni == null)
            bossCameraAni = this.GetComponent<Animation>();
		if(bossCameraAnimator == null)
			bossCameraAnimator = this.GetComponent<Animator>();
		
		if(WindowBossHenchInfo == null)
			WindowBossHenchInfo = transform.parent.GetComponent<UIBossHenchInfo>();

		myCompeleteAnimation = false;
		
		bossCameraAni[strAnimationName].time = 0;
		bossCameraAnimator.GetCurrentAnimationClipState (0).Initialize ();

		// With this cleared, AniEnd can swap backgrounds or open the reward view again.
		IsOnce = false;

		bossCameraAnimator.SetBool("EndStart",false);
		bossCameraAnimator.SetBool("EndName",false);
		bossCameraAnimator.SetBool("EndDescription",false);
		
		UIWindow.ShowParentObject(bossInfo,false);
		UIWindow.ShowParentObject(bossWeakness,false);
		UIWindow.ShowParentObject(bossSpotlight,false);
		UIWindow.ShowParentObject(bossDescription,false);	  
	}

    /// <summary>
    /// Checks in this order: the reward view first, then a pending level-up, then skipping to the
    /// next stage.
    /// </summary>
    public void Click()
    {
        // 리워드화면에서 있을 때... 인트로 스킵
	    if(IsVisibleRewardView)
	    {
	        // Returning here keeps the reward view on screen until the level-up reward arrives.
	        if (IsUserLevelUp && levelupReward == null)
	            return; // 무시 (레벨업 리워드를 대기중이다)
	        
            UIWindow.ShowParentObject(WorldbossDiscoverReward, false);
            IsVisibleRewardView = false;
            // 월드보스 발견하고 다음 유저 레벨업으로 이전
	        if (IsUserLevelUp)
	        {
	            // This camera is turned off before the level-up window takes it by ref.
	            bossSequenceCamera.enabled = false;
	            WorldBossUserLevelUp.GetComponent<UILevelup>().setUserLevel(UserDataTable.Singleton.Player.Level, UILevelup.FOROPEN.WORLDBOSS, levelupReward);
	            WorldBossUserLevelUp.GetComponent<UILevelup>().remoteCameraForWorldBoss(ref bossSequenceCamera);
	            WorldBossUserLevelUp.GetComponent<UILevelup>().Open();                
	        }
	        else // 월드보스 떨구고 도전하것인가?
	        {
	            UIWindow.ShowParentObject( WindowBossHenchInfo.GetUILabel("Label_taptoContinue").gameObject, false );  
	            UIWindow.ShowParentObject(WorldbossButtons, true);
	        }
	        
	        return;
	    }
	    
	    // 바로 월드보스 도전이 가능
	    if(IsUserLevelUp)
        {
            // The next click after the reward view hands off to level-up (IsUserLevelUp still
            // true) lands here. It shows the challenge buttons and clears the flag, so later
            // clicks move on to the stage skip.
            UIWindow.ShowParentObject( WindowBossHenchInfo.GetUILabel("Label_taptoContinue").gameObject, false );  
            UIWindow.ShowParentObject(WorldbossButtons, true);

            IsUserLevelUp = false;
            return;
        }

	    // 인트로 스킵
		if (bossCameraAnimator.GetBool("EndStart") == false)
		{
			// Each click ends one stage: it sets that stage's bool and jumps the clip past it.
			// Once all three are set, the next click ends the sequence.
			bossCameraAnimator.SetBool("EndStart", true);
			bossCameraAni[strAnimationName].time = skipTime1;
		}
		else if (bossCameraAnimator.GetBool("EndName") == false)
        {
			bossCameraAnimator.SetBool("EndName", true);
            bossCameraAni[strAnimationName].time = skipTime2;
        }
		else if (bossCameraAnimator.GetBool("EndDescription") == false)
        {
			bossCameraAnimator.SetBool("EndDescription", true);
            // The third skip puts the clip at 10 + 3.18 = 13.18 seconds.
            bossCameraAni[strAnimationName].time = 10;
			bossCameraAni[strAnimationName].time += 3.18f;
        }
        else
        {
			IsAniEndClick = true;
            AniEnd();
        }
    }
	
    public void AniStart()
    {

    }

    public void AniEnd()
    {
		if( IsAniEndClick == false )
			return;
		
        // Info and weakness groups are hidden on every accepted call, even after the once-guard
        // has been used.
        UIWindow.ShowParentObject(bossInfo, false);
        UIWindow.ShowParentObject(bossWeakness, false);

        if (TurnManager.Singleton != null)
        {
            if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE && !IsOnce)
            {
                IsOnce = true;

                myCompeleteAnimation = true;

				// In PVE the subzone's dungeon background is turned off and background 7 is turned
				// on.
				TurnManager.Singleton.BGObject[(int)EncounterDataTable.Singleton.SubzoneToPlay.Dungeon].SetActive(false);
				TurnManager.Singleton.BGObject[BOSSBG].SetActive(true);
            }
			else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS && !IsOnce)
            {
                IsOnce = true;
				
                // 월드보스 첫 발견이 있을 때
                if (IsFirstDiscoverd)
                {
                    // On first discovery the banner is hidden, and myCompeleteAnimation stays
                    // false until the discovery reward flow moves on.
                    UIWindow.ShowParentObject(WorldbossDiscover, false);
                    if (WindowBossHenchInfo.IsDiscoverWorldBoss)
                        WindowBossHenchInfo.OpenWorldBossDiscoverReward();
                }
                else
                {
                    myCompeleteAnimation = true;
                }
            }
            else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL && !IsOnce)
            {
                IsOnce = true;

                myCompeleteAnimation = true;

                TurnManager.Singleton.BGObject[(int)SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.Dungeon].SetActive(false);
                TurnManager.Singleton.BGObject[BOSSBG].SetActive(true);
            }
        }
    }

    public void AppearBossName()
    {
        // The world boss discover banner also appears here, but only on first discovery.
        UIWindow.ShowParentObject(bossInfo, true);

	    // 월드보스 발견
	    if (TurnManager.Singleton != null
	     && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS
         && IsFirstDiscoverd)
	    {
            UIWindow.ShowParentObject(WorldbossDiscover, true);
	    }
    }

    public void DisappearBossName()
    {
        UIWindow.ShowParentObject(bossInfo, false);
    }

    public void AppearBossDescription()
    {
        // The description stage swaps the info group for the weakness group.
        UIWindow.ShowParentObject(bossInfo, false);
        UIWindow.ShowParentObject(bossWeakness, true);
    }

    public void DisappearBossDescription()
    {
        UIWindow.ShowParentObject(bossWeakness, false);
    }

    public void AppearBossPointlight()
    {
		// The spotlight stage replaces the weakness group.
		UIWindow.ShowParentObject(bossWeakness,false);
        UIWindow.ShowParentObject(bossSpotlight, true);
    }

    public void DisappearBossPointlight()
    {
        UIWindow.ShowParentObject(bossSpotlight, false);
    }

    public void AppearBossDialogForSpeech()
    {
        // World bosses skip the dialog group.
        if (TurnManager.Singleton.CurPlayMode != TurnManager.PlayMode.WORLDBOSS)
            UIWindow.ShowParentObject(bossDescription, true);
    }

    public void DisappearBossDialogForspeech()
    {
        UIWindow.ShowParentObject(bossDescription, false);
    }
}
