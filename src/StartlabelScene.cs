/*
 * Coroutine that shows the wave or boss banner before play begins. PlayContent fills in the label
 * and, when wave 1 opens under the loading screen, waits for that screen to report it has
 * finished. It then opens WindowWave and scales it in, and when the tween ends it simulates a tap
 * on Button_Tap. OnButtonClick closes the windows, clears the start scene and calls StartGame, so
 * the game begins even without a real tap.
 */
using UnityEngine;
using System.Collections;

public class StartlabelScene : BaseEventScene
{
	public override IEnumerator PlayContent(ResultManager resultManager)
	{
		manager = resultManager;
		
		MakeStageLabel(manager.gameState);
		
		// Reset first, so the wait loop below blocks until the loading-screen callback sets it to
		// true.
		manager.myStartShowingWaveUI = false;
		// Only wave 1 waits, and only while the loading screen is active; otherwise the flag is
		// set at once and the loop is skipped.
		if (UILoadingScreen.Singleton != null && UILoadingScreen.Singleton.gameObject.activeSelf && manager.myCurWaveNum == 1)
		{
			UILoadingScreen.Singleton.onLoadingScreenEvent = delegate (bool isEnded)
			{
				manager.myStartShowingWaveUI = isEnded;
			};
		}
		else
		{
			manager.myStartShowingWaveUI = true;
		}
		
		yield return new WaitForEndOfFrame();
			
		while (manager.myStartShowingWaveUI == false)
		{
			yield return new WaitForEndOfFrame();
		}

		if (UILoadingScreen.Singleton != null)
		{
			// Detaches the callback so that later loading-screen events do not write into this
			// manager.
			UILoadingScreen.Singleton.onLoadingScreenEvent = null;
		}
		
		yield return new WaitForEndOfFrame();
		
		manager.WindowWave.Open();
		
		yield return new WaitForEndOfFrame();
		
		TweenScale tweenScale = TweenScale.Begin(manager.WindowWave.gameObject, 0.75f, Vector3.one);
		tweenScale.method = UITweener.Method.EaseInOut;
		tweenScale.onFinished.Clear();
		tweenScale.onFinished.Add(new EventDelegate(delegate ()
		{
			manager.WindowWave.ActivateAnchors();

			// Presses Tap automatically only if the window is still open, and clearing onFinished
			// keeps the handler from running again.
			if (manager.WindowWave.IsOpened == true)
			{
				OnButtonClick(manager.WindowWave.GetUIButton("Button_Tap", null));
				tweenScale.onFinished.Clear();
			}
		}));
		
		MasterAudio.PlaySound("Prepare_yourself");
		
		TurnManager.Singleton.enableEnemySpwanAni(true);
	}
	
	public override void OnButtonClick(UIButton button)
	{
		// Requires the window to be open, so a tap on a closed window does not start the game.
		if (manager.WindowWave.GetUIButton("Button_Tap", null) == button && manager.WindowWave.IsOpened == true)
		{
			MasterAudio.PlaySound("Begin");
			
			(manager.WindowWave.gameObject.GetComponent<TweenScale>()).onFinished.Clear();
			manager.WindowWave.Close();
			manager.WindowBackground.Close();
			
			manager.SetStartScene(ResultManager.STARTSCENEKIND.NONE);
			
			TurnManager.Singleton.StartGame();
		}
	}
	
	/// <summary>
	/// Chooses which banner sprite is shown and whether the wave count labels are filled.
	/// </summary>
	private void MakeStageLabel(ResultManager.GAME_STATE gameState)
	{
		string text;
		
		// Boss and world-boss states blank both count labels; only the world boss also shows the
		// world sprite.
		if (gameState == ResultManager.GAME_STATE.BOSS)
		{
			UILabel uILabel_Number = manager.WindowWave.GetUILabel("Label_Wavecount");
			text = string.Empty;
			manager.WindowWave.GetUILabel("Label_Wavecount_Shadow").text = text;
			uILabel_Number.text = text;

			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_world").gameObject, false);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_ready").gameObject, false);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_final").gameObject, false);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_boss").gameObject, true);
		}
		else if (gameState == ResultManager.GAME_STATE.WORLDBOSS)
		{
			UILabel uILabel_Number = manager.WindowWave.GetUILabel("Label_Wavecount");
			text = string.Empty;
			manager.WindowWave.GetUILabel("Label_Wavecount_Shadow").text = text;
			uILabel_Number.text = text;

			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_world").gameObject, true);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_ready").gameObject, false);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_final").gameObject, false);
			UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_boss").gameObject, true);
		}
		else if (gameState == ResultManager.GAME_STATE.NORMAL)
		{
			// A stage with a single wave shows the ready sprite instead of the final one.
			if (manager.myCurWaveNum == manager.myTotalWaveNum && manager.myTotalWaveNum == 1)
			{
				UILabel uILabel_Number = manager.WindowWave.GetUILabel("Label_Wavecount");
				text = string.Empty;
				manager.WindowWave.GetUILabel("Label_Wavecount_Shadow").text = text;
				uILabel_Number.text = text;

				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_world").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_ready").gameObject, true);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_final").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_boss").gameObject, false);
			}
			else if (manager.myCurWaveNum == manager.myTotalWaveNum)
			{
				UILabel uILabel_Number = manager.WindowWave.GetUILabel("Label_Wavecount");
				text = string.Empty;
				manager.WindowWave.GetUILabel("Label_Wavecount_Shadow").text = text;
				uILabel_Number.text = text;

				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_world").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_ready").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_final").gameObject, true);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_boss").gameObject, false);
			}
			else
			{
				UILabel uILabel_Number = manager.WindowWave.GetUILabel("Label_Wavecount");
				// Middle waves show the count; for example, wave 2 of 5 gives the text 2/5, and no
				// sprite is shown.
				text = string.Empty + manager.myCurWaveNum + "/" + manager.myTotalWaveNum;
				manager.WindowWave.GetUILabel("Label_Wavecount_Shadow").text = text;
				uILabel_Number.text = text;

				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_world").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_ready").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_final").gameObject, false);
				UIWindow.ShowParentObject(manager.WindowWave.GetUISprite("Sprite_boss").gameObject, false);
			}
		}
	}
}
