/*
 * Shows a boss's weakness icons and extra-turn counter, and a weakness tooltip while the icon is
 * pressed. setWeakness puts each icon name in the first of three sprites that is still disabled,
 * so a sprite's enabled state marks its slot as taken. Close clears all three slots and the flag.
 * OnPress builds a localization key from the play mode, the subzone and the wave, then shows that
 * text on press and hides it on release.
 */
using UnityEngine;

public class BossIcon : MonoBehaviour{

    /// <summary>
    /// setWeakness fills slots 1, 2 and 3 in that order.
    /// </summary>
    public UISprite		sprt_Weakness1;  
    public UISprite		sprt_Weakness2;						// 보스의 약점이 2개라면 이콘 사용
    public UISprite		sprt_Weakness3;						// 보스의 약점이 3개라면 이콘 사용

    public UILabel      extra_Turn = null;			   // visible의 on/off 여부와 관련없이 이콘을 조절할수 있기 때문에 사용
    public GameObject	goExtraTurn;
    public GameObject	goWeakness;

    /// <summary>
    /// setWeakness sets this and Close clears it. OnPress shows a tooltip only while it is true.
    /// </summary>
    bool HaveWeakness = false;                        // 보스가 약점이 있는가?

    /// <summary>
    /// A value of 0 hides the extra-turn group. Any other value shows the group and writes the
    /// number, so 3 displays "3".
    /// </summary>
    public void BossExtraTurn(int _turn = 0)
    {
        if (_turn == 0)
           UIWindow.ShowParentObject(goExtraTurn, false);
        else
        {
            UIWindow.ShowParentObject(goExtraTurn, true);
            extra_Turn.text = _turn.ToString();
        }

    }

    /// <summary>
    /// Only rewrites the number, and only while the label is enabled. It never shows or hides the
    /// group.
    /// </summary>
    public void UpdateExtraTurn(int _turn)
    {
        if (extra_Turn.enabled)
        {
            extra_Turn.text = _turn.ToString();
        }
    }

    // UI에서 3개의 이콘에 셋팅
    public void setWeakness(string _weakness = null)
    {
        // A null name is ignored, so the weakness group and the flag stay as they are.
        if (_weakness == null)
            return;

        UIWindow.ShowParentObject(goWeakness, true);
        if (!HaveWeakness)
        {
            HaveWeakness = true;

        }
        // Once all three sprites are enabled, any further names are dropped until Close resets
        // them.
        if (!sprt_Weakness1.enabled)
        {
            sprt_Weakness1.enabled = true;
            sprt_Weakness1.spriteName = _weakness;
        }
        else if (!sprt_Weakness2.enabled)
        {
            sprt_Weakness2.enabled = true;
            sprt_Weakness2.spriteName = _weakness;
        }
        else if (!sprt_Weakness3.enabled)
        {
            sprt_Weakness3.enabled = true;;
            sprt_Weakness3.spriteName = _weakness;
        }
    }

    /// <summary>
    /// Disabling the sprites lets the next setWeakness start again at slot 1.
    /// </summary>
    public void Close()
    {
        HaveWeakness = false;
        sprt_Weakness1.enabled = false;
        sprt_Weakness2.enabled = false;
        sprt_Weakness3.enabled = false;

        UIWindow.ShowParentObject(goExtraTurn, false);
        UIWindow.ShowParentObject(goWeakness, false);
    }

	/// <summary>
	/// Called with isDown true on press and false on release.
	/// </summary>
	public void OnPress( bool isDown)
    {
        // While the puzzle blocks input this returns before the release branch too, so a tooltip
        // that is already showing stays up.
        if(!TurnManager.Singleton.PuzzleManager.CanInput)
            return;

        TurnManager.PlayMode currentPlayMode = TurnManager.PlayMode.NOTHING;
        // Boss kind is only looked up for PVE and SPECIAL. WORLDBOSS keeps the default and builds
        // its key from the world boss ID.
        EncounterData.BossKind currentBossKind = (EncounterData.BossKind)0;

        if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
        {
            currentPlayMode = TurnManager.PlayMode.PVE;
			currentBossKind = EncounterDataTable.Singleton.SubzoneToPlay.GetBossTypeForWave(EncounterDataTable.Singleton.CurWave);
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
        {
            currentPlayMode = TurnManager.PlayMode.SPECIAL;
			currentBossKind = SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.GetBossTypeForWave(SpecialEncounterDataTable.Singleton.CurWave);
        }
        else if (TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.WORLDBOSS)
        {
            currentPlayMode = TurnManager.PlayMode.WORLDBOSS;
        }
       
        if(isDown)
        {
            if( TurnManager.Singleton == null )
                return;

            // 강약점이 없다면...
            if(!HaveWeakness)
                return;

            if (currentPlayMode == TurnManager.PlayMode.PVE)
            {
				// Only BOSS1 and BOSS2 waves show a tooltip. For subzone 40309, wave 4, the key is
				// "BDIALOG_40309_WAVE4_WEAKNESS".
				if(currentBossKind == EncounterData.BossKind.BOSS1 || currentBossKind == EncounterData.BossKind.BOSS2)
                {
						string BDidalog = string.Format("BDIALOG_{0}_WAVE{1}_WEAKNESS", EncounterDataTable.Singleton.SubzoneToPlay.ID, EncounterDataTable.Singleton.CurWave);
						UIWorldBossTooltip.ShowText(LocalizeUILabel.Get(BDidalog, "BOSS_DIALOG"));
                }
            }
            else if (currentPlayMode == TurnManager.PlayMode.WORLDBOSS)
            {
				string worldbossWeekness = string.Format("{0}_WEAKNESS", WorldBossDataTable.Singleton.WorldBossToPlay.WorldBossID);
                UIWorldBossTooltip.ShowText(LocalizeUILabel.Get(worldbossWeekness, "WORLDBOSS_WEAKNESS"));
            }
            else if (currentPlayMode == TurnManager.PlayMode.SPECIAL)
            {
				if(currentBossKind == EncounterData.BossKind.BOSS1 || currentBossKind == EncounterData.BossKind.BOSS2)
                {
						string BDidalog = string.Format("BDIALOG_{0}_WAVE{1}_WEAKNESS", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, SpecialEncounterDataTable.Singleton.CurWave);
						UIWorldBossTooltip.ShowText(LocalizeUILabel.Get(BDidalog, "BOSS_DIALOG"));
                }
            }
        }
        else
        {

            // Release passes null, which clears the tooltip in every mode.
            UIWorldBossTooltip.ShowText(null);

        }
    }
}
