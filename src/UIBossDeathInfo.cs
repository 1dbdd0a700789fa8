/*
 * Shows the boss's 3D model and its end-of-wave speech line, then signals through getComplete that
 * the screen may close. Start runs Init, which registers UpdateValues for window changes and
 * OnButtonClick for buttons. Update adds frame time until END_TIME is reached, and a full-screen
 * tap sets the same flag at once.
 */
using UnityEngine;
using JaltaTo;

public class UIBossDeathInfo : UIWindow
{
    #region Member Variables

    private UIWindow myWindow;
    private UICompRegister myUIRegiter;


    // public
    public UI3DHenchView hench3DView;
    /// <summary>
    /// Seconds of summed Time.deltaTime. Update checks before adding, so IsComplete is set on the
    /// frame after time first reaches this value.
    /// </summary>
    public float END_TIME = 2f;  // 바로 종료되지 않도록

    // Private
    private bool IsComplete = false;
    private float time = 0;

    private HenchUserData henchuserData;  
    #endregion

    /// <summary>
    /// Nothing in the class sets IsComplete back to false, so once true it stays true for this
    /// component's lifetime.
    /// </summary>
    public bool getComplete
    {
        get
        {
            return IsComplete;
        }
    }

    #region UI-Related Methods
    public override void Start()
    {
        Init();
    }

    // Destroy
    private void OnDestroy()
    {
    }

    private void Init()
    {
        if (myWindow == null)
        {
            myWindow = this;
            myWindow.OnWindowChange = UpdateValues;
            myWindow.EnableCleanupUIComps = true;
        }

        if (myUIRegiter == null)
        {
            myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
            myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
        }
    }

    public override void Update()
    {
        base.Update();

        if (time >= END_TIME)
        {
            IsComplete = true;
        }
        else
        {
            time += Time.deltaTime;
        }
    }

    public override void Close()
    {
        base.Close();
    }

    private void UpdateValues(bool _isOpening)
    {
        if(_isOpening == true)
        {
			// 마지막 헹치 데이터 가져옴
			if(TurnManager.Singleton != null)
			{
				// Member[0] of the enemy team is the hench shown. Without a TurnManager the field
				// keeps its earlier value, null on first open, and still goes to SetInfo.
				henchuserData = TurnManager.Singleton.EnemyHenchTeam.Member[0];
			}
            // set Hench Model on 3D scene 
            hench3DView.SetInfo(henchuserData);

            if (TurnManager.Singleton != null && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.PVE)
            {
                // For subzone ID 3 on wave 2 this looks up BDIALOG_3_WAVE2_END in the BOSS_DIALOG
                // table. Other play modes leave the label as it was.
                string key = string.Format("BDIALOG_{0}_WAVE{1}_END",  EncounterDataTable.Singleton.SubzoneToPlay.ID, EncounterDataTable.Singleton.CurWave);
                GetUILabel("label_speech").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");
            }
            else if (TurnManager.Singleton != null && TurnManager.Singleton.CurPlayMode == TurnManager.PlayMode.SPECIAL)
            {
                string key = string.Format("BDIALOG_{0}_WAVE{1}_END", SpecialEncounterDataTable.Singleton.SpecialSubzoneToPlay.ID, SpecialEncounterDataTable.Singleton.CurWave);
                GetUILabel("label_speech").text = LocalizeUILabel.Get(key, "BOSS_DIALOG");
            }
        }
    }

    private void OnButtonClick(UIButton _button)
    {
        if (_button == GetUIButton("button_detectFullscreenPress")) // Continue button
        {
            IsComplete = true;
        }
    }
    #endregion
}
