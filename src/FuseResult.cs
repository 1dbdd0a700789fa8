/*
 * Plays the fusion result screen. SetInfo stores the base hench, the materials and the level and
 * experience from before the fusion. Opening the window makes UpdateValues fill the material slots
 * and start RunningFuseResult. That coroutine plays two animation clips in turn, animates the
 * level bar from the old experience ratio through each gained level while spinning the 3D model,
 * and then switches to the hench info window. The Start… methods spawn prefabs, looked up by kind,
 * at fixed points, and Update destroys the tracked ones when their lifetime ends.
 */
using System.Collections.Generic;

using UnityEngine;
using System;
using System.Collections;

public class FuseResult : UIWindow
{
    /// <summary>
    /// Inspector entry that links an effect kind to the prefab spawned for it.
    /// </summary>
    [System.Serializable]
    public class FuseEffect
    {
        public FuseEffectKind EffectKind;
        public GameObject PrefabEffect;
    }

    public enum FuseEffectKind
    {
        INVALID,
        START_FUSING,
        FUSING_HENCH,
        FUSING_MATERIAL,
        START_LEVELINGUP,
        USING_MATERIAL,
    }

    private const string StrFormatLevel = "Level up! {0}";

    public List<FuseEffect> FusingEffects = new List<FuseEffect>();
    public UI3DHenchView Hench3DView;
    public GameObject ParentLevelup;
    public GameObject[] Chambers;
    public GameObject LevelingUpBG;
    public AnimationClip AnimClipFuseResult;
    public AnimationClip AnimClipFusing;

    public Transform EffectPointStartFusingLeft;
    public Transform EffectPointStartFusingRight;
    public Transform EffectPointStartFusingHench;
    public Transform EffectPointStartFusingMaterial;
    public Transform EffectPointStartLevelingUpHench;
    public Transform EffectPointUsingMaterialToLevelUp;
    public Transform EffectPointLevelupEffect;
    public GameObject PrefabLevelupEffect;
    public Transform EffectPointLuckyEffect;
    public GameObject PrefabLuckyFusion;

    private HenchUserData myBaseHench;
    private HenchUserData[] myMaterialHenchs;
    private int myLevelBeforeFuse;
    private int myExpBeforeFuse;
    private int myEndExpSFZBeforeFuse;
    private bool myIsLuckFusion = false;

    private UIButtonHenchSlot[] myHenchSlots;
    private UISlider myProgressbarLevelup;
    private UILabel myLabelLevel;
    
    private Animation myAnimation;

    private UIWindow myWindow;
    /// <summary>
    /// Spawned effects waiting for removal, counted down in Update in the same way as in
    /// AnimEventForEffects.
    /// </summary>
    private List<AnimEventForEffects.EffectWithLifeTime> myCreatedEffect = new List<AnimEventForEffects.EffectWithLifeTime>();
    private UICompRegister myUIRegiter = null;

    /// <summary>
    /// Linear search that returns the first FusingEffects entry of the given kind. It returns null
    /// when none matches, and each caller then spawns nothing.
    /// </summary>
    private FuseEffect GetFuseEffect(FuseEffectKind kind)
    {
        for (int i = 0; i < FusingEffects.Count; i++)
        {
            if (FusingEffects[i].EffectKind != kind)
                continue;

            return FusingEffects[i];
        }

        return null;
    }

    public override void Start()
    {
        base.Start();
        Init();
    }

    public override void Update()
    {
        base.Update();

        if (myCreatedEffect.Count == 0)
            return;

        // Removing an expired entry shifts the rest down, so i is decremented to revisit the same
        // slot.
        for (int i = 0; i < myCreatedEffect.Count; i++)
        {
            myCreatedEffect[i].LeftLifeTime -= Time.deltaTime;

            if (myCreatedEffect[i].LeftLifeTime > 0)
                continue;

            Destroy(myCreatedEffect[i].Effect);
            myCreatedEffect.RemoveAt(i);
            i--;
        }
    }

    void OnDestroy()
    {
    }

    public override void Open(bool waitForSetting = false)
    {
        base.Open(waitForSetting);

        // Rewinds the fuse result clip to its start so that a reopened window replays it from the
        // beginning.
        if (myAnimation != null && AnimClipFuseResult != null)
        {
            myAnimation[AnimClipFuseResult.name].time = 0;
        }
    }

    public UIWindow GetUIWindow()
    {
        return myWindow;
    }

    /// <summary>
    /// Must be called before the window opens, because UpdateValues logs an error and stops when no
    /// base hench is set. The experience and end-experience values set the starting fill of the
    /// level bar.
    /// </summary>
    public void SetInfo(HenchUserData baseHench, HenchUserData[] materials, int levelBeforeFuse, int expBeforeFuse, int expSFZBeforeFuse, int endExpSFZBeforeFuse, bool isLuckFusion)
    {
        myBaseHench = baseHench;
        myMaterialHenchs = materials;
        myLevelBeforeFuse = levelBeforeFuse;
        myExpBeforeFuse = expBeforeFuse;
        myEndExpSFZBeforeFuse = endExpSFZBeforeFuse;
        myIsLuckFusion = isLuckFusion;
    }

    private void Init()
    {
        // The window, its change callback and the Animation are fetched only on the first call;
        // later calls keep them.
        if (myWindow == null)
        {
            myWindow = GetComponent<UIWindow>();
            myWindow.OnWindowChange = UpdateValues;
            myAnimation = GetComponent<Animation>();
        }

        if (myUIRegiter == null)
        {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);

            // Looks up six slot buttons named button_henchSlot_Hench1 through
            // button_henchSlot_Hench6, so slot k-1 shows material k.
            myHenchSlots = new UIButtonHenchSlot[6];
            for (int i = 1; i <= 6; i++)
            {
                myHenchSlots[i - 1] = myWindow.GetUIButton("button_henchSlot_Hench" + i).GetComponent<UIButtonHenchSlot>();
            }

            myProgressbarLevelup = myWindow.GetUIProgressbar("progressbar_exp");
            myLabelLevel = myWindow.GetUILabel("label_levelup");
        }
    }
    
    /// <summary>
    /// Window change callback. On opening it fills the view and starts the result sequence. On
    /// closing it hides the flash, the background and the level-up group, and resets the 3D view so
    /// the next opening starts from the initial look.
    /// </summary>
    private void UpdateValues(bool isOpening)
    {
        if (isOpening)
        {
            if (myBaseHench == null)
            {
                ZENTATROLogger.Log("BaseHench hasn't been set", ZENTATROLogger.LEVEL.ERROR);
                return;
            }

            if (Hench3DView != null)
            {
                Hench3DView.SetInfo(myBaseHench);
            }

            for (int i = 0; i < myHenchSlots.Length; i++)
            {
                // A slot is hidden when it lies past the end of the materials array or holds a
                // null material; with three materials, slots 0 to 2 show and 3 to 5 hide.
                if (myMaterialHenchs.Length <= i || myMaterialHenchs[i] == null)
                {
                    myHenchSlots[i].gameObject.SetActive(false);
                    continue;
                }

                myHenchSlots[i].gameObject.SetActive(true);
                myHenchSlots[i].SetType(UIButtonHenchSlot.Type.IsFilled, myMaterialHenchs[i]);
            }

            // Chambers are re-enabled here because the coroutine hides them after the first clip.
            for (int i = 0; i < Chambers.Length; i++)
            {
                Chambers[i].SetActive(true);
            }

            StartCoroutine(RunningFuseResult());
        }
        else
        {
            GetUISprite("sprite_flash").enabled = false;
            LevelingUpBG.renderer.enabled = false;
            Hench3DView.ResetInfo();

            ShowParentObject(ParentLevelup, false);
        }
    }
    
    /// <summary>
    /// Runs the whole sequence over many frames. Each wait loop polls until the current clip stops,
    /// so the steps happen strictly in order, and the hench info window opens only at the end.
    /// </summary>
    IEnumerator RunningFuseResult()
    {
        string logFormat = "-----------------------{0}-----------------------";

        yield return new WaitForSeconds(1f);

        ZENTATROLogger.Log(string.Format(logFormat,"Start Fusing"));
        myAnimation.Play(AnimClipFuseResult.name);
        
        while (myAnimation.isPlaying)
        {
            yield return new WaitForSeconds(0.01f);
        }

        for (int i = 0; i < Chambers.Length; i++)
        {
            if (Chambers[i] == null)
                continue;

            Chambers[i].SetActive(false);
        }
        LevelingUpBG.renderer.enabled = true;
        yield return new WaitForSeconds(1f);

        ZENTATROLogger.Log(string.Format(logFormat, "Fusing!"));
        myAnimation.Play(AnimClipFusing.name);

        while (myAnimation.isPlaying)
        {
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.5f);

        //	Calculate Leveling up time
        myProgressbarLevelup.value = ((float)myExpBeforeFuse / (float)myEndExpSFZBeforeFuse);
        // The bar starts at the pre-fusion experience ratio and the label at the old level; for
        // example, 30 out of 120 gives a fill of 0.25.
        myLabelLevel.text = string.Format(StrFormatLevel, myLevelBeforeFuse);          
         yield return new WaitForEndOfFrame();
        
        ShowParentObject(ParentLevelup, true);

        ZENTATROLogger.Log(string.Format(logFormat, "Leveling up!"));
        
        // Estimated duration in bar fills; since the bar grows by Time.deltaTime each step, one
        // full fill takes about a second. Example: levels 3 to 5 starting from 0.25, ending at
        // 40/100 with a lucky fusion, gives 0.75 + (5 - 4) + 0.4 + 0.5 = 2.65.
        float levelingUpTime = 0;
        if(myLevelBeforeFuse < myBaseHench.Level)
        {
            //	Leveling up first step
            levelingUpTime += (1f - myProgressbarLevelup.value);
            
            //	Leveling up middle step
            levelingUpTime += myBaseHench.Level - (myLevelBeforeFuse + 1); ;
        }

        //	Leveling up last step
        levelingUpTime += (float) myBaseHench.ExpStartFromZero / (float) myBaseHench.EndExpStartFromZero;

        //	Leveling up for effect time
        levelingUpTime += myIsLuckFusion ? 0.5f : 0;

        // A 0/0 in the last-step ratio, with both experience values at zero, yields NaN. The time
        // then falls back to 0.1 so that the tween still gets a finite value.
        if(float.IsNaN(levelingUpTime))
        {
            ZENTATROLogger.Log("Leveling up time reached to NaN. TargetExpStartFromZero: " + myBaseHench.ExpStartFromZero + " / TargetExpStartFromZero: " + myBaseHench.EndExpStartFromZero,
                ZENTATROLogger.LEVEL.ERROR);
            levelingUpTime = 0.1f;
        }

        ZENTATROLogger.Log ("Expected leveling up time : " + levelingUpTime);
        // Spins the loaded model five turns per unit of levelingUpTime, with half a second of
        // extra duration; for 2.65 that is 4770 degrees over 3.15 seconds, easing in.
        iTween.RotateTo(Hench3DView.ParentLoadedHench.gameObject, iTween.Hash("name", "LevelingUpByFuse", "y", (360f * (levelingUpTime * 5f)), "islocal", true, "time", (levelingUpTime + 0.5f), "easetype", iTween.EaseType.easeInCubic));
        
        Vector3 localScale = new Vector3();
        if ( myIsLuckFusion)
        {
            GameObject effect = (GameObject)Instantiate(PrefabLuckyFusion);
            NGUITools.SetLayer(effect, gameObject.layer);
            // The prefab's local scale is saved before reparenting and restored afterwards,
            // because assigning a parent keeps the world scale and would change the local scale.
            localScale = effect.transform.localScale;
            effect.transform.parent = EffectPointLuckyEffect;
            effect.transform.localPosition = Vector3.zero;            
            effect.transform.localScale = localScale;
            
            // The lucky effect gets its half second here, which matches the 0.5 added to
            // levelingUpTime.
            yield return new WaitForSeconds(0.5f);
        }

        if (myLevelBeforeFuse < myBaseHench.Level)
        {
            GameObject effect = null;
            // One pass per gained level: the label shows the level being left, the bar fills to
            // 0.99, resets to zero, and a level-up effect spawns. Going from 3 to 5, the label
            // shows 3 and then 4.
            for (int i = myLevelBeforeFuse; i < myBaseHench.Level; i++)
            {
                myLabelLevel.text = string.Format(StrFormatLevel, i);

                while (myProgressbarLevelup.value < 0.99f)
                {
                    myProgressbarLevelup.value += 1f * Time.deltaTime;
                    yield return new WaitForSeconds(0.001f);
                }

                myProgressbarLevelup.value = 0;

                effect = (GameObject)Instantiate(PrefabLevelupEffect);
                NGUITools.SetLayer(effect, gameObject.layer);
                localScale = effect.transform.localScale;
                effect.transform.parent = EffectPointLevelupEffect;
                effect.transform.localPosition = Vector3.zero;                
                effect.transform.localScale = localScale;
            }
        }
        
        // At or above MaxLevel the label reads MAX in yellow with a shadow; otherwise it shows the
        // new level.
        if(myBaseHench.Level >= myBaseHench.MaxLevel)
        {
            myLabelLevel.text = string.Format(StrFormatLevel, "MAX");
            myLabelLevel.color = Color.yellow;
            myLabelLevel.effectStyle = UILabel.Effect.Shadow;
        }
        else
        {
            myLabelLevel.text = string.Format(StrFormatLevel, myBaseHench.Level.ToString());
        }

        myLabelLevel.text = string.Format(StrFormatLevel, myBaseHench.Level >= myBaseHench.MaxLevel ? "MAX" : myBaseHench.Level.ToString());

        // Final fill ratio within the new level. The loop approaches it at the same speed, and
        // then the value is set exactly because the last step can overshoot.
        float targetValue = ((float)myBaseHench.ExpStartFromZero / (float)myBaseHench.EndExpStartFromZero);
        
        while (myProgressbarLevelup.value < targetValue)
        {
            myProgressbarLevelup.value += 1f * Time.deltaTime;
            yield return new WaitForSeconds(0.001f);
        }
        
        myProgressbarLevelup.value = targetValue;       
        
        yield return new WaitForSeconds(0.4f);        

        // The flash appears half a second before the screen switches away.
        GetUISprite("sprite_flash").enabled = true;

        yield return new WaitForSeconds(0.5f);

        ShowHenchInfo();
    }
    
    /// <summary>
    /// Gives the base hench to the hench info window and switches to it. When a tutorial manager
    /// exists and OnOpenUI returns false, nothing switches and this window stays open.
    /// </summary>
    private void ShowHenchInfo()
    {
        UIWindow henchInfo = UIWindow.GetUIWindowWithName("UIHenchInfo");
        UIHenchInfo henchInfoScript = (UIHenchInfo)henchInfo;

        if (MainTutorialManager.Singleton != null)
        {
            if(MainTutorialManager.Singleton.OnOpenUI(henchInfoScript) == false)
            {
                return;
            }
        }

        henchInfoScript.SetInfo(myBaseHench, UIHenchInfo.UIHenchInfoFor.FOR_FUSION);
        UIWindow.SwitchWindows(myWindow, henchInfo);
    }

    #region UI input delegates
    private void OnButtonClick(UIButton button)
    {
        if (myWindow.IsOpened == false)
            return;

    }
    #endregion
    #region EffectAnimation

    /// <summary>
    /// Spawns the START_FUSING prefab at both the left and the right point, each on its point's
    /// layer with zeroed local rotation and position.
    /// </summary>
    public void StartFusing()
    {
        FuseEffect effect = GetFuseEffect(FuseEffectKind.START_FUSING);
        if (effect == null)
            return;

        //	Left
        GameObject copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointStartFusingLeft.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointStartFusingLeft;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;
        
        //	Right
        copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointStartFusingRight.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointStartFusingRight;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;

        myCreatedEffect.Add(new AnimEventForEffects.EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }

    /// <summary>
    /// Spawns the FUSING_HENCH prefab at the hench point and tracks it for removal after its
    /// lifetime.
    /// </summary>
    public void StartFusingHench()
    {
        FuseEffect effect = GetFuseEffect(FuseEffectKind.FUSING_HENCH);
        if (effect == null)
            return;

        GameObject copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointStartFusingHench.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointStartFusingHench;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;

        myCreatedEffect.Add(new AnimEventForEffects.EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }

    /// <summary>
    /// Spawns the FUSING_MATERIAL prefab at the material point and tracks it for removal after its
    /// lifetime.
    /// </summary>
    public void StartFusingMaterial()
    {
        FuseEffect effect = GetFuseEffect(FuseEffectKind.FUSING_MATERIAL);
        if (effect == null)
            return;

        GameObject copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointStartFusingMaterial.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointStartFusingMaterial;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;

        myCreatedEffect.Add(new AnimEventForEffects.EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }

    /// <summary>
    /// Spawns the START_LEVELINGUP prefab at the hench level-up point and tracks it for removal.
    /// </summary>
    public void StartLevelingUpHench()
    {
        FuseEffect effect = GetFuseEffect(FuseEffectKind.START_LEVELINGUP);
        if (effect == null)
            return;

        GameObject copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointStartLevelingUpHench.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointStartLevelingUpHench;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;

        myCreatedEffect.Add(new AnimEventForEffects.EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }

    /// <summary>
    /// Spawns nothing for an index beyond the stored materials or for a null material. Every valid
    /// index puts the same effect at the same point, so the index only decides whether it appears.
    /// </summary>
    public void StartUsingMaterialToLevelUp(int index)
    {
        if (myMaterialHenchs.Length <= index || myMaterialHenchs[index] == null)
            return;

        FuseEffect effect = GetFuseEffect(FuseEffectKind.USING_MATERIAL);
        if (effect == null)
            return;

        GameObject copyOfPrefab = (GameObject)Instantiate(effect.PrefabEffect);
        NGUITools.SetLayer(copyOfPrefab, EffectPointUsingMaterialToLevelUp.gameObject.layer);
        copyOfPrefab.transform.parent = EffectPointUsingMaterialToLevelUp;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;

        myCreatedEffect.Add(new AnimEventForEffects.EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }
    #endregion
}
