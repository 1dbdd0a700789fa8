// Tests of the tutorials' state machine: FSMManager stepping a client's states, the
// main tutorial's states registered by its setter and moved on by the game's events, and the
// puzzle tutorial entered and left by quest ID. The set-up is TableKit's (TableTests.cs).
using System;
using System.Collections.Generic;
using FiniteStateMachine;
using JaltaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class TutorialTests : IDisposable
    {
        // A client and states of the test's own that write down what the machine calls on them.
        sealed class Client : FSMClient
        {
            public TypedFiniteState CurrentState { get; set; }
            public TypedFiniteState PreviousState { get; set; }
            public float PassedTime { get; set; }
            public readonly List<string> Calls = new List<string>();
        }

        class StepA : EmptyState
        {
            public override void StartState(object client) { ((Client)client).Calls.Add("A.Start"); }
            public override void ExecuteState(object client) { ((Client)client).Calls.Add("A.Execute"); }
            public override void EndState(object client) { ((Client)client).Calls.Add("A.End"); }
            public override bool OnEvent(object client, object param, object sender)
            {
                FSMManager.Singleton.SetState((Client)client, (string)param);
                return true;
            }
        }

        // Passes straight on to StepC as it starts, as a tutorial step whose goal is already met does.
        class StepB : EmptyState
        {
            public override void StartState(object client)
            {
                ((Client)client).Calls.Add("B.Start");
                FSMManager.Singleton.SetState((Client)client, "StepC");
            }
            public override void EndState(object client) { ((Client)client).Calls.Add("B.End"); }
        }

        class StepC : EmptyState
        {
            public override void StartState(object client) { ((Client)client).Calls.Add("C.Start"); }
            public override bool OnNetworkEvent(object client, object param) { return param is MainTutorialManager.NetworkParam; }
        }

        public TutorialTests() { TableKit.Reset(); }

        public void Dispose() { TableKit.TearDown(); }

        const string Tutorial1005 = @"[
 {'dataKind':11,'id':'1005','type':'NONE','isTutorial':true,'isInteractive':false,'isStoryQuest':false,'titleId':'','descriptionId':'','targetIcon':'','questGiverImage':'',
  'destCondKind':'NONE','destCond':'','countCondKind':'NONE','countCond':0,'maxCountCond':0,'boolCondKind':'NONE','boolCond':false,'equestCond':'',
  'isOpened':true,'isCleared':false,'getReward':false,'isNew':true,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchId':'','rewardHenchNumber':0,'rewardFormulaId':'',
  'dialogId':[],'leftSpeakerImage':[],'rightSpeakerImage':[],'speakerSide':[]},
 {'dataKind':12,'dungeon':1,'zone':1,'stage':5,'costStamina':2,'isOpened':true,'isCleared':false,'isNew':true,'isTutorial':false},
 {'dataKind':14,'id':'10105','type':'WinBattle','dungeon':1,'titleId':'','descriptionId':'','questGiverImage':'','countCondKind':'NONE','countCond':0,'boolCondKind':'NONE',
  'isOpened':true,'isCleared':false,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchNumber':0,'rewardFormulaId':'','dialogId':[],'leftSpeakerImage':[],'rightSpeakerImage':[],'speakerSide':[]}
]";

        // The first puzzle tutorial's stage and its open tutorial quest.
        const string Tutorial00001 = @"[
 {'dataKind':12,'dungeon':0,'zone':0,'stage':1,'costStamina':0,'isOpened':true,'isCleared':false,'isNew':true,'isTutorial':true},
 {'dataKind':14,'id':'00001','type':'TUTORIAL','dungeon':0,'titleId':'','descriptionId':'','questGiverImage':'','countCondKind':'NONE','countCond':0,'boolCondKind':'NONE',
  'isOpened':true,'isCleared':false,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchNumber':0,'rewardFormulaId':'','dialogId':[],'leftSpeakerImage':[],'rightSpeakerImage':[],'speakerSide':[]}
]";

        // A state is entered by name after the last one ends and starts on the client's
        // first execution in a later frame, a start that sets another state moves on from it at
        // the one after, execution and events go to the current state only, which refuses only
        // what its own override refuses, and an unknown name leaves the client where it is.
        [Fact]
        public void TutorialStateMachineStepsStatesInOrder()
        {
            Client client = new Client();
            Client other = new Client();
            foreach (TypedFiniteState state in new TypedFiniteState[] { new EmptyState(), new StepA(), new StepB(), new StepC() })
            {
                FSMManager.Singleton.AddState(client, state);
            }
            FSMManager.Singleton.AddState(other, new EmptyState());

            FSMManager.Singleton.SetState(client, EmptyState.EMPTY_STATE_TYPENAME);
            FSMManager.Singleton.SetState(client, "StepA");
            FSMManager.Singleton.ExecuteState(client);
            Assert.Empty(client.Calls);
            Action nextFrame = () => { Engine.Step(0.05f); FSMManager.Singleton.ExecuteState(client); };
            nextFrame();
            nextFrame();
            Assert.True(FSMManager.Singleton.OnEvent(client, "StepB", null));
            nextFrame();
            nextFrame();
            Assert.Equal(new[] { "A.Start", "A.Execute", "A.End", "B.Start", "B.End", "C.Start" }, client.Calls);
            Assert.IsType<StepC>(client.CurrentState);
            Assert.IsType<StepB>(client.PreviousState);

            Assert.True(FSMManager.Singleton.OnNetworkEvent(client, new MainTutorialManager.NetworkParam()));
            Assert.False(FSMManager.Singleton.OnNetworkEvent(client, null));
            Assert.True(FSMManager.Singleton.OnGUIEvent(client, null, null));
            FSMManager.Singleton.SetState(client, "NoSuchState");
            Assert.IsType<StepC>(client.CurrentState);
            Assert.False(FSMManager.Singleton.ContainsState("StepA", other));
            // Between tutorials nothing is vetoed: no state, or the resting one.
            Assert.True(FSMManager.Singleton.OnEvent(new Client(), "StepA", null));
            FSMManager.Singleton.SetState(other, EmptyState.EMPTY_STATE_TYPENAME);
            Assert.True(FSMManager.Singleton.OnGUIEvent(other, null, null));
            Assert.True(FSMManager.Singleton.OnNetworkEvent(other, null));
        }

        // The main tutorial waits for the data, registers its states, enters the open
        // tutorial quest's start state, and on the won stage checks the quest and rests; the
        // cleared quest's reward opens, and with no tutorial left the manager stops.
        [Fact]
        public void TutorialMainTutorialRunsItsQuestToTheEnd()
        {
            TableKit.LoadAllData(Tutorial1005);
            UIWindow sidebar = TableKit.Window<UIWindow>("UISidebar");
            UIWindow reward = TableKit.Window<UIWindow>("UIQuestReward");
            GameObject holder = new GameObject("MainTutorialManager");
            MainTutorialManager tutorial = holder.AddComponent<MainTutorialManager>();
            holder.AddComponent<TFSSetterForMainTutorialManager>();
            Engine.Step(0.05f);
            Engine.Step(0.05f);
            Assert.True(tutorial.Initialized && tutorial.IsTutorialInProgress);
            Assert.IsType<EmptyState>(tutorial.CurrentState);
            Assert.True(FSMManager.Singleton.ContainsState("Tutorial_1001_06", tutorial));

            tutorial.ProcessTutorial();
            Assert.IsType<Tutorial_1005.Tutorial_1005_Start>(tutorial.CurrentState);
            Assert.Equal("1005", tutorial.CurrentTutorialQuestID);
            Assert.True(MainTutorialManager.IsOkToUseAndroidBackButton);
            Engine.Step(0.05f);
            Assert.False(sidebar.IsOpened);

            // Other windows' buttons work; a lost stage changes nothing; the won one checks the quest.
            Assert.True(tutorial.OnButtonClick(reward, new GameObject("button_ok").AddComponent<UIButton>()));
            Assert.True(tutorial.OnEndOfChangeScene("main"));
            tutorial.OnRequestBattleResult("10105", false);
            Assert.Empty(TableKit.TakeCalls());
            tutorial.OnRequestBattleResult("10105", true);
            Assert.IsType<EmptyState>(tutorial.CurrentState);
            Assert.IsType<Tutorial_1005.Tutorial_1005_Start>(tutorial.PreviousState);
            NetworkComm.WWWCallInstance check = TableKit.TakeCalls()[0];
            Assert.Equal(FUNC_ID.FN_ID_CHECK_QUEST, check.FuncID);
            Assert.Equal("1005", (string)TableKit.Body(check)["id"]);

            check.OnReceiveEvent(RESULT_CODE.SUCCESS, check.Input, TableKit.Json("{'id':'1005'}"));
            Assert.True(reward.IsOpened);
            Assert.Equal("1005", QuestManager.Singleton.GetQuestForReward().ID);

            tutorial.ProcessTutorial();
            Assert.False(tutorial.IsTutorialInProgress || tutorial.enabled);
        }

        // Scene "puzzle" on the first tutorial stage, its PuzzleEffectManager and
        // PuzzleTutorialManager starting before TurnManager: TurnManager's Start enters the
        // tutorial by the stage's quest ID, and its first step starts on a later frame, after the
        // battle's Init has made TurnManager the battle's own: it hides the board's anchors and
        // lays the tutorial's board. An unknown ID is ignored, and none rests the tutorial. Of the
        // battle, only what Init itself reads is laid out: the henches' set-up it starts stops
        // where it finds no places for them.
        [Fact]
        public void TutorialPuzzleTutorialEntersAndLeavesByQuestID()
        {
            TableKit.LoadAllData(Tutorial00001);
            GameObject main = new GameObject("MainTutorialManager");
            main.AddComponent<MainTutorialManager>();
            main.AddComponent<TFSSetterForMainTutorialManager>();
            Engine.Step(0.05f);
            TurnManager.SetForPVE(EncounterDataTable.Singleton.Find("00001"));
            GameObject playerAnchor = new GameObject("PlayerAnchor");
            GameObject enemyAnchor = new GameObject("EnemyAnchor");
            BoxCollider pause = new GameObject("button_Pause").AddComponent<BoxCollider>();
            TableKit.Window<UITutorialDialog>("UITutorialDialog");
            PuzzleEffectManager effects = new GameObject("PuzzleEffectManager").AddComponent<PuzzleEffectManager>();
            effects.RuneEffectList = effects.BoltEffectList = effects.ExplosionEffectList = effects.AboutBombEffectList = effects.SkillRuneEffectList = new List<UnityEngine.Object>();
            GameObject holder = new GameObject("PuzzleTutorialManager");
            PuzzleTutorialManager tutorial = holder.AddComponent<PuzzleTutorialManager>();
            holder.AddComponent<TFSSetterForPuzzleTutorialManager>();
            TurnManager turn = new GameObject("TurnManager").AddComponent<TurnManager>();
            turn.BGObject = new[] { new GameObject("BG") };
            turn.PuzzleManager = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
            turn.PuzzleManager.RuneBoltList = new List<GameObject>();
            turn.EQDescription = new GameObject("Label_EQ").AddComponent<UILabel>();

            Engine.Step(0.05f);
            Assert.IsType<Tutorial_00001.Tutorial_00001_Start>(tutorial.CurrentState);
            Assert.True(tutorial.IsTutorialInProgress);
            Assert.True(FSMManager.Singleton.ContainsState("Tutorial_10103_03", tutorial));
            Assert.False(FSMManager.Singleton.ContainsState("Tutorial_10103_03", MainTutorialManager.Singleton));
            Engine.Step(0.05f);
            Assert.Same(turn, TurnManager.Singleton);
            Assert.False(playerAnchor.activeSelf || enemyAnchor.activeSelf || pause.enabled);
            Assert.Equal(36, turn.tutorialUtility.setRuneInfoList[0].Count);
            Assert.Equal(0.05f, tutorial.PassedTime, 3);
            Assert.False(tutorial.OnMouseEvent(EventType.MouseUp));

            tutorial.ProcessTutorial("99999");
            Assert.IsType<Tutorial_00001.Tutorial_00001_Start>(tutorial.CurrentState);
            tutorial.ProcessTutorial(null);
            Assert.IsType<EmptyState>(tutorial.CurrentState);
            Assert.IsType<Tutorial_00001.Tutorial_00001_Start>(tutorial.PreviousState);
            Assert.False(tutorial.IsTutorialInProgress);
        }
    }
}
