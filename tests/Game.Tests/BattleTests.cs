using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BattleTests
    {
        /// <summary>
        /// A stage whose last wave is a boss, as LoadWaveData marks it.
        /// </summary>
        sealed class BossStage : EncounterData
        {
            public BossStage(BossKind boss, int waves)
            {
                myBossKind = boss;
                EncounterData plain = BoardRig.Waves(waves);
                ID = plain.ID;
                TotalWave = waves;
                Wave = plain.Wave;
            }
        }

        /// <summary>
        /// An enemy AI that only counts the turns handed to it.
        /// </summary>
        sealed class CountingAI : BaseAI
        {
            public int Plays;

            public override void Play()
            {
                Plays++;
            }
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        static SkillData Skill(SkillData.EffectType effect)
        {
            SkillData skill = new SkillData();
            skill.ID = "1001";
            skill.Effect = effect;
            return skill;
        }

        // The enemy falls with a wave left; the next wave is spawned from the stage's data
        // and, being the boss wave, gets its boss script by name.
        [Fact]
        public void BattleNextWaveBringsItsBoss()
        {
            BossStage stage = new BossStage(EncounterData.BossKind.BOSS2, 2);
            stage.Wave[1].TeamMember = new HenchUserData[] { BoardRig.Member(HenchData.HenchRace.DEVIL, 90) };
            stage.Wave[1].HPFactor = 2f;
            BoardRig rig = BoardRig.Build(stage: stage);

            rig.Turn.NextWave(CurTurn.Enemy);

            Assert.True(rig.RunUntil(() => rig.Turn.Create_henches_enemyTeam[0] != null && rig.Turn.Create_henches_enemyTeam[0].GetComponent<BaseAI>() != null, 10f));
            GameObject boss = rig.Turn.Create_henches_enemyTeam[0];
            Assert.Equal(2, EncounterDataTable.Singleton.CurWave);
            Assert.IsType<boss_10105_2_1011>(boss.GetComponent<BaseAI>());
            Assert.Equal(EncounterData.BossKind.BOSS2, rig.Turn.curEnemyKind);
            Assert.Equal(1.35f, boss.transform.localScale.x, 3);
            Assert.Equal(2000, rig.Turn.Hench_enemy.GetHp());
            Assert.Equal(90, rig.Turn.Hench_enemy.att);
            Assert.Equal(SkillData.RuneType.DEVIL, rig.Turn.Hench_enemy.HenchType);
        }

        // A paid retry (the server's RETRY_BATTLE reply) respawns both sides; the enemy
        // keeps the damage taken this wave and the player moves first, however slow.
        [Fact]
        public void BattleRetryRestartsTheWaveKeepingItsDamage()
        {
            BoardRig rig = BoardRig.Build(enemy: BoardRig.Member(HenchData.HenchRace.AQUA, 60, speed: 99));
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));
            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            rig.Player.setHp(300, 1f);
            rig.Enemy.setHp(500, 1f);

            rig.Turn.OnSuccessfulCall(JaltaTo.FUNC_ID.FN_ID_RETRY_BATTLE);

            Assert.True(rig.RunUntil(() => rig.Turn.Hench_player.GetHp() == 1000 && rig.Turn.Hench_enemy.GetHp() == 940, 10f));
            rig.Turn.StartGame();
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            Assert.True(rig.Board.CanInput);
        }

        // Pausing stops the board where it is and takes input away; resuming lets it
        // finish, and gives input back only on the player's turn.
        [Fact]
        public void BattlePauseHoldsTheBoard()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));
            rig.Run(0.2f);

            rig.Turn.PauseGame();
            rig.Run(5f);

            Assert.False(rig.Settled);
            Assert.False(rig.Board.CanInput);
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            rig.Turn.ResumGame();
            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            rig.Turn.PauseGame();
            rig.Turn.ResumGame();
            Assert.False(rig.Board.CanInput);
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// The battle scene's result windows, under a UI root with its registry, as ResultManager
        /// opens them.
        /// </summary>
        static ResultManager Results(BoardRig rig)
        {
            UICompRegister.UICompRegisterList.Clear();
            GameObject root = new GameObject("UI Root");
            root.AddComponent<UICompRegister>();
            ResultManager results = WindowKit.Child(root, "ResultManager").AddComponent<ResultManager>();
            results.WindowBackground = WindowKit.Child(root, "UIBackground").AddComponent<UIWindow>();
            results.WindowLastPang = WindowKit.Child(root, "UILastPang").AddComponent<UIWindow>();
            results.WindowResult = WindowKit.Child(root, "UIResult").AddComponent<UIWindow>();
            results.ParentVictory = WindowKit.Child(results.WindowResult.gameObject, "victory");
            results.ParentLose = WindowKit.Child(results.WindowResult.gameObject, "lose");
            results.windowKO = WindowKit.Child(root, "KO");
            rig.Turn.ManagerResult = results;
            return results;
        }

        // The chain that fells the last enemy also charges the leader's skill; the last
        // pang spends the charge on a bolt whose bombs go off on the board, then the result window
        // opens on the victory.
        [Fact]
        public void BattleWonWithAChargedSkillEndsInTheLastPangAndTheResult()
        {
            HenchUserData player = BoardRig.Member(HenchData.HenchRace.DRAGON, 120, speed: 20);
            player.Skill[0].RuneCost = 3;
            BoardRig rig = BoardRig.Build(player, BoardRig.Member(HenchData.HenchRace.AQUA, 60, hp: 50));
            // What the stage's start leaves: the stage played, its reward waves and tables.
            EncounterDataTable.Singleton.SubzoneToPlay = rig.Stage;
            rig.Turn.RewardWave = new bool[1];
            if (RetryDataTable.Singleton == null) new RetryDataTable();
            if (EncounterQuestDataTable.Singleton == null) new EncounterQuestDataTable();
            new GameObject("AdManager").AddComponent<AdManager>();
            // Scene "load"'s managers, to which the clear reports its achievement.
            new GameObject("GameServiceManager").AddComponent<GameServiceManager>();
            new GameObject("M3FacebookComm").AddComponent<M3FacebookComm>();
            ResultManager results = Results(rig);
            // The bolt's prefab in the game's Resources flies with MoveRune.
            ((GameObject)Resources.Load("Effects/rune_bolt_lastpang")).AddComponent<MoveRune>();
            rig.Turn.StartGame();
            rig.NoChains();

            rig.PointerDrag(rig.Line(SkillData.RuneType.DRAGON, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => results.WindowResult.IsOpened, 60f));
            Assert.Equal(0, rig.Board.SkillChargingCount[0].SkillChargingCurCount);
            Assert.Equal(PuzzleManager.LASTBOMBSTATE.END, rig.Board.lastbombstate);
            Assert.True(results.ParentVictory.activeSelf);
            Assert.False(results.ParentLose.activeSelf);
        }

        // Six runes deal the full attack; a leader's own rune type adds 25%; the speed bonus
        // multiplies, except in the tutorial.
        [Fact]
        public void BattleDamageFormulas()
        {
            Engine.Reset();
            TurnManager turn = new GameObject("TurnManager").AddComponent<TurnManager>();
            turn.enabled = false;
            Hench hench = new GameObject("hench").AddComponent<Hench>();
            hench.att = 120;
            hench.HenchType = SkillData.RuneType.DRAGON;
            hench.RPCBonus = 1.5f;

            Assert.Equal(50, turn.Attack(100, 3));
            Assert.Equal(1, turn.Attack(5, 2));
            Assert.Equal(0, turn.Attack(120, 0));
            Assert.Equal(126, turn.AdvantageDamage(1, 1, 101));
            Assert.Equal(101, turn.AdvantageDamage(1, 2, 101));
            Assert.Equal(150, turn.RPCDamageBonus(hench, 100));
            // 120 * 3 / 6 = 60, * 1.5 = 90, * 1.25 = 112.
            Assert.Equal(112, turn.calculateDamage(hench, 3, (int)SkillData.RuneType.DRAGON));
            turn.IsTutorial = true;
            Assert.Equal(100, turn.RPCDamageBonus(hench, 100));
        }

        // A chain of the leader's own runes with a critical: the bonus first, then the turn's
        // total doubled, taken once.
        [Fact]
        public void BattleCriticalDoublesTheChainsDamage()
        {
            BoardRig rig = BoardRig.Build(BoardRig.Member(HenchData.HenchRace.DRAGON, 120, special: 1000), BoardRig.Member(HenchData.HenchRace.AQUA, 60, special: 1000));
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);

            rig.Drag(rig.Line(SkillData.RuneType.DRAGON, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            // 120 * 3 / 6 = 60, * 1.25 = 75, * 2 = 150.
            Assert.Equal(1000 - 150, rig.Enemy.GetHp());
        }

        // A leader with no skills still deals his chain: 120 * 3 / 6 = 60, * 1.25 = 75.
        [Fact]
        public void BattleLeaderWithoutSkillsStillHits()
        {
            HenchUserData player = BoardRig.Member(HenchData.HenchRace.DRAGON, 120);
            player.Skill = new SkillData[0];
            BoardRig rig = BoardRig.Build(player);
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);

            rig.Drag(rig.Line(SkillData.RuneType.DRAGON, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            Assert.Equal(1000 - 75, rig.Enemy.GetHp());
        }

        [Fact]
        public void BattleHpTakesScaledDamageWithinItsRange()
        {
            Engine.Reset();
            Hench hench = new GameObject("hench").AddComponent<Hench>();
            hench.baseHp = 100;
            hench.InitHenchHP();

            hench.setHp(30, 1.5f);
            Assert.Equal(55, hench.GetHp());
            hench.setHp(-80, 1f);
            Assert.Equal(100, hench.GetHp());
            hench.setHp(500, 1f);
            Assert.Equal(0, hench.GetHp());
        }

        [Fact]
        public void BattleSkillCriticalMultipliesItsPower()
        {
            Engine.Reset();
            Skill_Damage skill = new GameObject("skill").AddComponent<Skill_Damage>();
            skill.CurSkillPower = 10;
            UnityEngine.Random.seed = 3;
            int roll = UnityEngine.Random.Range(1, 101);

            // The roll is 1 to 100: a probability below it misses, one at it hits.
            UnityEngine.Random.seed = 3;
            skill.Critical(roll - 1, 2);
            Assert.Equal(10, skill.CurSkillPower);
            UnityEngine.Random.seed = 3;
            skill.Critical(roll, 3);
            Assert.Equal(30, skill.CurSkillPower);
        }

        /// <summary>
        /// The battle scene's skill sequence and each side's effect point beside its monster's place.
        /// </summary>
        static void SkillScene(BoardRig rig)
        {
            rig.Turn.ManagerEffect.AnimSkillSequence = rig.Turn.ManagerEffect.gameObject.AddComponent<Animation>();
            foreach (GameObject place in new[] { rig.Turn.Target_toPlayer, rig.Turn.Target_toEnemy })
            {
                place.transform.parent = new GameObject("Side").transform;
                new GameObject("EffectPoint").transform.parent = place.transform.parent;
            }
        }

        /// <summary>
        /// A tap on the player's first skill button, as NGUI sends it on a device.
        /// </summary>
        static void TapSkill(BoardRig rig)
        {
            GameObject button = rig.Turn.SkillManager_player.go_btn_skill[0];
            button.SendMessage("OnPress", true);
            button.SendMessage("OnPress", false);
        }

        // A pain strike on a monster of its type hits for att x Factor, keeping the fraction; a tap
        // before its runes are gathered does nothing.
        [Fact]
        public void BattlePainStrikeKeepsTheFactorsFraction()
        {
            HenchUserData player = BoardRig.Member(HenchData.HenchRace.DRAGON, 100, speed: 20);
            player.Rarity = HenchData.HenchRarity.COMMON;
            player.Skill[0].ID = "6410";
            player.Skill[0].RuneCost = 3;
            player.Skill[0].Factor = 1.5f;
            player.Skill[0].EndEffect = "impact_6410";
            BoardRig rig = BoardRig.Build(player, BoardRig.Member(HenchData.HenchRace.DRAGON, 60));
            rig.Turn.StartGame();
            SkillScene(rig);
            // Two runes short of the cost: the tap neither casts nor leaves the screen dimmed.
            rig.Board.SetBlockCount((int)SkillData.RuneType.DRAGON, 2);
            TapSkill(rig);
            rig.Run(0.5f);
            Assert.False(rig.Turn.ManagerEffect.Sprite_Dim.enabled);
            Assert.Equal(2, rig.Board.SkillChargingCount[0].SkillChargingCurCount);

            rig.Board.SetBlockCount((int)SkillData.RuneType.DRAGON, 1);
            TapSkill(rig);

            Assert.True(rig.RunUntil(() => rig.Enemy.GetHp() < 1000, 10f));
            Assert.Equal(1000 - 150, rig.Enemy.GetHp());
        }

        // A damage buff with Factor 1.5 raises a chain of its rune type by half.
        [Fact]
        public void BattleDamageBuffRaisesTheChainByItsFactor()
        {
            HenchUserData player = BoardRig.Member(HenchData.HenchRace.DRAGON, 120, speed: 20);
            player.Rarity = HenchData.HenchRarity.COMMON;
            player.Skill[0].ID = "3212";
            player.Skill[0].Effect = SkillData.EffectType.BUFF;
            player.Skill[0].RuneCost = 3;
            player.Skill[0].Factor = 1.5f;
            player.Skill[0].Duration = 2;
            player.Skill[0].EndEffect = "impact_3212";
            BoardRig rig = BoardRig.Build(player);
            rig.Turn.StartGame();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            rig.Board.SetBlockCount((int)SkillData.RuneType.DRAGON, 3);
            SkillScene(rig);
            TapSkill(rig);
            Assert.True(rig.RunUntil(() => !rig.Turn.isWaitingForSkillEffect, 10f));

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            // 120 * 3 / 6 = 60, * 1.5 = 90.
            Assert.Equal(1000 - 90, rig.Enemy.GetHp());
        }

        // Scene "puzzle" opened for a duel with no main tutorial manager: TurnManager's Start
        // sets the duel up and shows its background. Of the battle, only what Init itself reads
        // is laid out: the henches' set-up it starts stops where it finds no places for them.
        [Fact]
        public void BattleDuelStartsWithoutTheMainTutorial()
        {
            Engine.Reset();
            if (EncounterDataTable.Singleton == null) new EncounterDataTable();
            if (FriendDataTable.Singleton == null) new FriendDataTable();
            if (WorldBossDataTable.Singleton == null) new WorldBossDataTable();
            if (SpecialEncounterDataTable.Singleton == null) new SpecialEncounterDataTable();
            if (EncounterQuestDataTable.Singleton == null) new EncounterQuestDataTable();
            FriendData opponent = new FriendData();
            opponent.HenchTeam = BoardRig.Team(BoardRig.Member(HenchData.HenchRace.AQUA, 60));
            TurnManager.SetForPVP(opponent);
            PuzzleEffectManager effects = new GameObject("PuzzleEffectManager").AddComponent<PuzzleEffectManager>();
            effects.RuneEffectList = effects.BoltEffectList = effects.ExplosionEffectList = effects.AboutBombEffectList = effects.SkillRuneEffectList = new List<UnityEngine.Object>();
            TurnManager turn = new GameObject("TurnManager").AddComponent<TurnManager>();
            turn.BGObject = new[] { new GameObject("BG") };
            turn.BGObject[0].SetActive(false);
            turn.PuzzleManager = new GameObject("PuzzleManager").AddComponent<PuzzleManager>();
            turn.PuzzleManager.RuneBoltList = new List<GameObject>();
            turn.EQDescription = new GameObject("Label_EQ").AddComponent<UILabel>();

            Engine.Step(0.05f);
            Engine.Step(0.05f);

            Assert.True(MainTutorialManager.Singleton == null);
            Assert.Same(turn, TurnManager.Singleton);
            Assert.True(turn.BGObject[0].activeSelf);
        }

        // The faster side moves first and the enemy's AI is started; the tutorial always starts
        // with the player.
        [Fact]
        public void BattleFirstTurnGoesToTheFaster()
        {
            BoardRig rig = BoardRig.Build(BoardRig.Member(HenchData.HenchRace.DRAGON, 120, speed: 20));
            CountingAI ai = rig.Enemy.gameObject.AddComponent<CountingAI>();
            rig.Turn.StartGame();
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            Assert.True(rig.Board.CanInput);
            Assert.Equal(0, ai.Plays);

            rig = BoardRig.Build(enemy: BoardRig.Member(HenchData.HenchRace.AQUA, 60, speed: 20));
            ai = rig.Enemy.gameObject.AddComponent<CountingAI>();
            rig.Turn.StartGame();
            Assert.Equal(CurTurn.Enemy, rig.Turn.Turn);
            Assert.False(rig.Board.CanInput);
            Assert.Equal(1, ai.Plays);

            rig.Turn.IsTutorial = true;
            rig.Turn.StartGame();
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            Assert.True(rig.Board.CanInput);
        }

        // An AI with behaviorNumber 3 acts on every third turn and counts the turns left.
        [Fact]
        public void BattleAIActsEveryBehaviorNumberTurns()
        {
            Engine.Reset();
            BaseAI ai = new GameObject("ai").AddComponent<BaseAI>();
            ai.behaviorNumber = 3;

            ai.IncreaseTurnCount();
            Assert.False(ai.CanBehaviorCheck());
            Assert.Equal(2, ai.getExtraTurn());
            ai.IncreaseTurnCount();
            ai.IncreaseTurnCount();
            Assert.True(ai.CanBehaviorCheck());
            Assert.Equal(3, ai.getExtraTurn());
        }

        // The board AI casts its one skill, moves while the skill's gauge is empty, and casts it
        // again once the gauge is full.
        [Fact]
        public void BattleAICastsItsSkillAgainWhenItsGaugeRefills()
        {
            HenchUserData enemy = BoardRig.Member(HenchData.HenchRace.AQUA, 60);
            enemy.Rarity = HenchData.HenchRarity.COMMON;
            enemy.Skill[0].ID = "6410";
            enemy.Skill[0].Effect = SkillData.EffectType.PHYSICAL_DAMAGE;
            enemy.Skill[0].Rune = SkillData.RuneType.AQUA;
            enemy.Skill[0].RuneCost = 3;
            enemy.Skill[0].EndEffect = "impact_6410";
            BoardRig rig = BoardRig.Build(BoardRig.Member(HenchData.HenchRace.DRAGON, 120), enemy);
            SkillScene(rig);
            PVEAI ai = rig.Enemy.gameObject.AddComponent<PVEAI>();
            Engine.Step(BoardRig.Frame);
            // What the enemy's chains leave: the runes gathered and the skill's gauge full.
            rig.Board.blockCount_Enemy[(int)SkillData.RuneType.AQUA - 1] = 3;
            rig.Board.SetEnemyBlockCount((int)SkillData.RuneType.AQUA, 3);

            Assert.False(ai.UseSkill());
            Assert.True(rig.RunUntil(() => !rig.Turn.isWaitingForSkillEffect, 10f));
            Assert.Equal(0, rig.Board.SkillChargingCount_Enemy[0].SkillChargingCurCount);
            Assert.True(ai.UseSkill());
            Assert.True(ai.UseSkill());
            rig.Board.SetEnemyBlockCount((int)SkillData.RuneType.AQUA, 3);
            Assert.False(ai.UseSkill());
        }

        // The board AI heals only at 40% health or below, the PVP one below half.
        [Fact]
        public void BattleAIsHealOnlyWhenLow()
        {
            Engine.Reset();
            TurnManager.Singleton = new GameObject("TurnManager").AddComponent<TurnManager>();
            TurnManager.Singleton.enabled = false;
            HenchUserData leader = new HenchUserData();
            leader.Skill = new SkillData[] { Skill(SkillData.EffectType.HEALING), Skill(SkillData.EffectType.PHYSICAL_DAMAGE) };
            HenchTeamData team = BoardRig.Team(leader);
            TurnManager.Singleton.EnemyHenchTeam = team;
            GameObject enemy = new GameObject("enemy");
            Hench hench = enemy.AddComponent<Hench>();
            hench.baseHp = 100;
            hench.InitHenchHP();
            PVEAI board = enemy.AddComponent<PVEAI>();
            PVPAI pvp = enemy.AddComponent<PVPAI>();
            pvp.SetTeamData = team;

            hench.setHp(10, 1f);
            Assert.Equal(1, Call(board, "JudgmentSkillType", hench, 0));
            Assert.Equal(-1, Call(pvp, "CheckToUseSkill", hench));
            hench.setHp(45, 1f);
            Assert.Equal(1, Call(board, "JudgmentSkillType", hench, 0));
            Assert.Equal(0, Call(pvp, "CheckToUseSkill", hench));
            hench.setHp(15, 1f);
            Assert.Equal(0, Call(board, "JudgmentSkillType", hench, 0));
        }

        // A PVP-style boss attacks with a fixed hit, takes it from the player once and hands the
        // turn back.
        [Fact]
        public void BattlePVPOpponentAttacksAndHandsTheTurnBack()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            rig.Enemy.gameObject.AddComponent<PVPAI>().SetTeamData = rig.EnemyTeam;
            rig.Turn.curEnemyKind = EncounterData.BossKind.BOSS1;
            rig.Run(BoardRig.Frame);

            rig.Turn.TurnOver(CurTurn.Player);

            Assert.True(rig.RunUntil(() => rig.Player.GetHp() < 1000 && rig.TurnPassedTo(CurTurn.Player), 30f));
            // A boss hits for Attack(att, 1): 60 / 6.
            Assert.Equal(990, rig.Player.GetHp());
            Assert.True(rig.Board.CanInput);
        }

        // The bomber boss throws at most its cap of timer bombs; each of its turns takes one from
        // their count, and a bomb at zero goes off for att x 10.
        [Fact]
        public void BattleBomberTimerBombsCountDownAndHit()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            BomberAI bomber = rig.Enemy.gameObject.AddComponent<BomberAI>();
            bomber.runeHp = 2;
            rig.Run(BoardRig.Frame);
            Func<List<Rune>> timers = () =>
            {
                List<Rune> found = new List<Rune>();
                for (int x = 0; x < 6; x++)
                    for (int y = 0; y < 6; y++)
                        if (rig.Cell(x, y).GetComponent<TimerbombRune>() != null) found.Add(rig.Cell(x, y));
                return found;
            };
            Action enemyTurn = () =>
            {
                rig.Turn.Turn = CurTurn.Enemy;
                bomber.Play();
                Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Player), 30f));
            };

            enemyTurn();
            Assert.Single(timers());
            Rune bomb = timers()[0];
            enemyTurn();
            Assert.Single(timers());
            Assert.Equal(1000, rig.Player.GetHp());
            enemyTurn();

            Assert.True(bomb == null);
            Assert.Equal(1000 - 60 * 10, rig.Player.GetHp());
        }

        // Rewards spread over the waves: a few go to the first waves, none gives none.
        [Fact]
        public void BattleRewardsAreSpreadOverTheWaves()
        {
            BoardRig rig = BoardRig.Build(stage: BoardRig.Waves(5));
            Func<int, string> spread = rewards =>
            {
                EncounterDataTable.Singleton.RewardHenchNum = rewards;
                EncounterDataTable.Singleton.RewardFormulaNum = 0;
                Call(rig.Turn, "setRewardWave");
                return string.Join("", Array.ConvertAll(rig.Turn.RewardWave, b => b ? "1" : "0"));
            };

            Assert.Equal("11000", spread(2));
            Assert.Equal("00000", spread(0));
        }

        // Every skill, stage boss and world boss script the data names is found by that name and
        // is a skill or an AI.
        [Fact]
        public void BattleScriptsAreFoundByTheirNames()
        {
            Engine.Reset();
            GameObject holder = new GameObject("scripts");
            holder.SetActive(false);
            int skills = 0;
            int bosses = 0;
            foreach (Type type in typeof(BaseSkill).Assembly.GetTypes())
            {
                if (Regex.IsMatch(type.Name, @"^Skill_\d+$"))
                {
                    Assert.True(holder.AddComponent(type.Name) is BaseSkill, type.Name);
                    skills++;
                }
                Match boss = Regex.Match(type.Name, @"^boss_(\d+)_(\d+)_(\d+)$");
                if (boss.Success)
                {
                    EncounterData stage = new EncounterData();
                    stage.ID = boss.Groups[1].Value;
                    string name = stage.GetBossScriptName(int.Parse(boss.Groups[2].Value), boss.Groups[3].Value);
                    Assert.True(holder.AddComponent(name) is BaseAI, name);
                    bosses++;
                }
            }
            for (int id = 1; id <= 24; id++)
            {
                WorldBossData worldBoss = new WorldBossData();
                worldBoss.WorldBossID = id.ToString();
                Assert.True(holder.AddComponent(worldBoss.GetBossScriptName()) is BaseAI, worldBoss.GetBossScriptName());
            }
            Assert.True(skills > 100);
            Assert.True(bosses > 50);
        }
    }
}
