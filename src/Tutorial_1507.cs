/*
 * Runs a dialog-only tutorial: the start state chains four dialog pages through their completion
 * callbacks, each callback opening the next page. The second page highlights a subzone's
 * remaining-time label, and the fourth page's text depends on how many teams have a leader. After
 * the last page, CHECK_TUTORIAL is sent and the machine moves to the End state, which queues quest
 * 1507's reward and empties the machine.
 */
using UnityEngine;

public class Tutorial_1507
{
	private const float DELAY_TO_SHOW_DIALOG = 1f;
	public class Tutorial_1507_Start : FiniteStateMachine.EmptyState
	{
		private MainTutorialManager myTutorial;

		private bool myIsFinishedDialog;
		public override void StartState(object client)
		{
			myTutorial = client as MainTutorialManager;

			myTutorial.PassedTime = 0f;


			myIsFinishedDialog = true;
			(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1507_01" },
                                                                                        new bool[]{ true },
                                                                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                                                                        OnEndOfDialogPart1,
                                                                                        false,
                                                                                        true);
			myTutorial.IsStartingInterativeTutorial = false;
		}
		public void OnEndOfDialogPart1()
		{
			(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1507_02" },
                                                                                        new bool[]{ true },
                                                                                        UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
                                                                                        OnEndOfDialogPart2,
                                                                                        false,
                                                                                        true);


			// Focuses the time-left label of the first active subzone button; with none active,
			// restTime stays null and no focus is shown.
			Zone zone = (UIWindow.GetUIWindowWithName("SPECIAL") as UIWindow).GetComponent<Zone>();
			UILabel restTime = null;
			for ( int j = 0; j < zone.SubzoneButtons.Count; ++j )
			{
				if ( zone.SubzoneButtons[j].gameObject.activeSelf )
				{
					restTime = zone.GetUILabel("label_leftTime", zone.SubzoneButtons[j].transform);
					break;
				}
			}

			if ( restTime != null )
				UITutorialFocus.ShowFocus(restTime.transform.position.x + restTime.relativeSize.x / 2f,
				                          restTime.transform.position.y,
				                          new Vector2(3f, 0.5f));
			myTutorial.PassedTime = 0f;
		}
		public void OnEndOfDialogPart2()
		{
			(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1507_03" },
			                                                                            new bool[]{ true },
			                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
			                                                                            OnEndOfDialogPart3,
			                                                                            false,
			                                                                            true);
			// The time-label highlight from the second page is removed when the third page opens.
			UITutorialFocus.CloseFocus();
		}
		public void OnEndOfDialogPart3()
		{
			// Show the difference dialog for having one team and two teams.
			HenchTeamData [] allOfTeamsWithLeader = HenchTeamDataTable.Singleton.GetTeamsWithLeader(true);
			// More than one team with a leader shows page 04; zero or one shows page 05. Both lead
			// to OnEndOfDialogPart4.
			if ( allOfTeamsWithLeader.Length > 1 )
				(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1507_04" },
			                                                                            new bool[]{ true },
			                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
			                                                                            OnEndOfDialogPart4);
			else
				(UIWindow.GetUIWindowWithName("UITutorialDialog") as UITutorialDialog).Open(new string []{ "TUTORIAL_QUEST_1507_05" },
			                                                                            new bool[]{ true },
			                                                                            UITutorialDialog.TutorialKind.TUTORIAL_QUEST,
			                                                                            OnEndOfDialogPart4);
		}
		public void OnEndOfDialogPart4()
		{
			// Resume
			myIsFinishedDialog = true;

			// Sends CHECK_TUTORIAL and switches to Tutorial_1507_End right away. OnNetworkEvent
			// also switches to the End state on a successful CHECK_TUTORIAL result.
			JaltaTo.ClientNetwork.CHECK_TUTORIAL(MainTutorialManager.Singleton,
			                                            MainTutorialManager.Singleton.CurrentTutorialQuest,
			                                            0						// In this tutorial, 0 means the index of send code data.
			                                            );

			FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1507_End");
		}
		public override bool OnNetworkEvent(object client, object param)
		{
			if ( param.GetType() != typeof(MainTutorialManager.NetworkParam) )
				return false;

			MainTutorialManager.NetworkParam net = param as MainTutorialManager.NetworkParam;
			if ( net.IsSuccess && net.FuncID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL )
			{
				FiniteStateMachine.FSMManager.Singleton.SetState(myTutorial, "Tutorial_1507_End");
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Queues quest 1507's reward and opens the reward window, then empties the machine. If the
	/// reward was already received, it logs and returns without changing state.
	/// </summary>
	public class Tutorial_1507_End : FiniteStateMachine.EmptyState
	{
		public override void StartState(object client)
		{
			MainTutorialManager myTutorial = client as MainTutorialManager;

			QuestData quest = QuestDataTable.Singleton.Find(1507.ToString());
			if ( quest.GetReward )
			{
				ZENTATROLogger.Log("Can't reach to the current state after received reward", ZENTATROLogger.LEVEL.ERROR);
				return;
			}

			QuestManager.Singleton.UpdateQuestListForRewardForAfterAddingTutorialReadyToReward(quest);
			UIWindow.GetUIWindowWithName("UIQuestReward").Open(true);
			FiniteStateMachine.FSMManager.Singleton.SetState(MainTutorialManager.Singleton, FiniteStateMachine.EmptyState.EMPTY_STATE_TYPENAME);
		}
	}
}
