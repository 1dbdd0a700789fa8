using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene the puzzle runs in, built from the fields the scripts read: a PVE stage of
    /// one wave, TurnManager with both leaders spawned and their skills added by name, and the
    /// PuzzleManager object with BombSystem, the rune prefab it instantiates, the line drawer, the
    /// effect art and the bolt pool. Nothing is scripted beyond what SettingPlayerHench,
    /// SettingEnemyHench and StartWaveInit would have done.
    /// </summary>
    internal sealed class BoardRig
    {
        public const float Frame = 1f / 30f;

        public TurnManager Turn;
        public PuzzleManager Board;
        public BombSystem Bombs;
        public Hench Player, Enemy;
        public HenchTeamData PlayerTeam, EnemyTeam;
        public EncounterData Stage;
        GameObject myPrefabs;

        public static HenchUserData Member(HenchData.HenchRace race, int attack, int hp = 1000, int speed = 10, int special = 0)
        {
            HenchUserData hench = new HenchUserData();
            hench.ID = hench.HenchID = "1011";
            hench.Race = race;
            hench.Attack = attack;
            hench.HP = hp;
            hench.Speed = speed;
            hench.Special = special;
            SkillData skill = new SkillData();
            skill.ID = "1001";
            skill.Rune = SkillData.RuneType.DRAGON;
            skill.RuneCost = 50;
            skill.Factor = 1f;
            hench.Skill = new SkillData[] { skill };
            return hench;
        }

        public static EncounterData Waves(int waves, int aiLevel = 1)
        {
            EncounterData stage = new EncounterData();
            stage.ID = "10105";
            stage.TotalWave = waves;
            stage.Wave = new EncounterData.BattleWave[waves];
            for (int i = 0; i < waves; i++)
            {
                stage.Wave[i] = new EncounterData.BattleWave();
                stage.Wave[i].AILevel = aiLevel;
            }
            return stage;
        }

        public static HenchTeamData Team(HenchUserData leader)
        {
            HenchTeamData team = new HenchTeamData();
            team.SetMember(0, leader);
            return team;
        }

        /// <summary>
        /// A fresh scene; the board itself is made by PuzzleManager.Start once TurnManager reports
        /// started, as in the game, or by the Start of the given board kind (EvolveGame...).
        /// </summary>
        public static BoardRig Build(HenchUserData player = null, HenchUserData enemy = null, int aiLevel = 1, EncounterData stage = null, Action<BoardRig> beforeBoard = null, Type board = null)
        {
            Engine.Reset();
            UnityEngine.Random.seed = 7;
            TurnManager.Singleton = null;
            if (EncounterDataTable.Singleton == null) new EncounterDataTable();
            if (FriendDataTable.Singleton == null) new FriendDataTable();
            if (WorldBossDataTable.Singleton == null) new WorldBossDataTable();
            if (SpecialEncounterDataTable.Singleton == null) new SpecialEncounterDataTable();
            if (HenchTeamDataTable.Singleton == null) new HenchTeamDataTable();
            if (AssetVersionDataTable.Singleton == null) new AssetVersionDataTable();
            FriendDataTable.Singleton.FriendForRentingHench = null;

            BoardRig rig = new BoardRig();
            rig.PlayerTeam = Team(player ?? Member(HenchData.HenchRace.DRAGON, 120));
            rig.EnemyTeam = Team(enemy ?? Member(HenchData.HenchRace.AQUA, 60));
            HenchTeamDataTable.Singleton.CurTeamData = rig.PlayerTeam;
            rig.Stage = stage ?? Waves(1, aiLevel);
            rig.Stage.Wave[0].TeamMember = new HenchUserData[] { rig.EnemyTeam.GetMember(0) };
            TurnManager.SetForPVE(rig.Stage);

            rig.myPrefabs = new GameObject("Prefabs");
            rig.myPrefabs.SetActive(false);

            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.layer = LayerMask.NameToLayer("puzzle_ui");
            // The UI camera: orthographic, a unit to a pixel, its clip planes either side of the board.
            Camera camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = Screen.height / 2;
            camera.nearClipPlane = -10f;
            camera.farClipPlane = 10f;
            new GameObject("BoardEffectParent");
            rig.AddArt();

            rig.AddHenchBundle();
            GameObject tm = new GameObject("TurnManager");
            rig.Turn = tm.AddComponent<TurnManager>();
            // Its Start would load the whole stage; the set-up below stands for it.
            rig.Turn.enabled = false;
            TurnManager.Singleton = rig.Turn;
            EffectManager fx = new GameObject("EffectManager").AddComponent<EffectManager>();
            fx.Sprite_Dim = fx.gameObject.AddComponent<UISprite>();
            // The dim is off until the battle dims the screen.
            fx.Sprite_Dim.enabled = false;
            rig.Turn.ManagerEffect = fx;
            rig.Turn.Target_toPlayer = new GameObject("Target_toPlayer");
            rig.Turn.Target_toEnemy = new GameObject("Target_toEnemy");
            rig.Turn.EffectPointToPlayer = new GameObject("EffectPointToPlayer");
            rig.Turn.EffectPointToEnemy = new GameObject("EffectPointToEnemy");
            rig.Turn.ShowPlayerHP = new GameObject("Label_playerHP").AddComponent<UILabel>();
            rig.Turn.ShowEnemyHP = new GameObject("Label_enemyHP").AddComponent<UILabel>();
            rig.Turn.ProgressHp_player = Slider("player");
            rig.Turn.ProgressHp_Enemy = Slider("enemy");
            rig.Turn.ProgressHp_first_player = Slider("player_first");
            rig.Turn.ProgressHp_first_enemy = Slider("enemy_first");
            GameObject ui = new GameObject("UI");
            rig.Turn.SkillManager_player = SkillPanel(ui, "PlayerSkills");
            rig.Turn.SkillManager_enemy = SkillPanel(ui, "EnemySkills");

            LineDraw line = new GameObject("LineDraw").AddComponent<LineDraw>();
            // The spring width keeps SetWidth off the line material, which has no art here.
            line.lineSpring = true;
            line.obj_point = Child(rig.myPrefabs, "point");

            GameObject pm = new GameObject("PuzzleManager");
            rig.Board = (PuzzleManager)pm.AddComponent(board ?? typeof(PuzzleManager));
            rig.Bombs = pm.AddComponent<BombSystem>();
            rig.Board.PrefabRune = rig.RunePrefab();
            rig.Board.LineDraw = line;
            // What the scene serialises: empty public arrays and lists, and the boost bomb pick.
            rig.Board.MaxRuneCount = new int[10];
            rig.Board.MaxRuneCount_Enemy = new int[10];
            rig.Board.SelectBoostBomb = new BombData();
            rig.Board.RuneBoltList = new List<GameObject>();
            rig.Turn.PuzzleManager = rig.Board;
            rig.Turn.encounterData = rig.Stage;
            rig.Turn.PlayerHenchTeam = rig.PlayerTeam;
            rig.Turn.EnemyHenchTeam = rig.EnemyTeam;
            rig.Player = rig.Spawn(rig.Turn.Target_toPlayer, CurTurn.Player);
            rig.Enemy = rig.Spawn(rig.Turn.Target_toEnemy, CurTurn.Enemy);
            rig.Turn.Create_henches_playerTeam[0] = rig.Player.gameObject;
            rig.Turn.Create_henches_enemyTeam[0] = rig.Enemy.gameObject;
            rig.Turn.Hench_player = rig.Player;
            rig.Turn.Hench_enemy = rig.Enemy;

            // SettingPlayerHench and SettingEnemyHench after the spawn.
            rig.Board.InitSkillChargingInfo();
            for (int i = 0; i < 4; i++)
            {
                if (rig.PlayerTeam.GetSkill(i) != null)
                {
                    rig.Board.SetCollectedMaxCount(rig.PlayerTeam.GetSkill(i).Rune, rig.PlayerTeam.GetSkill(i).RuneCost, false);
                    rig.Board.SetMyCollectSkillMaxCount(i, rig.PlayerTeam.GetSkill(i).Rune, rig.PlayerTeam.GetSkill(i).RuneCost, false);
                }
                if (rig.EnemyTeam.GetSkill(i) != null)
                {
                    rig.Board.SetCollectedMaxCount(rig.EnemyTeam.GetSkill(i).Rune, rig.EnemyTeam.GetSkill(i).RuneCost, true);
                    rig.Board.SetMyCollectSkillMaxCount(i, rig.EnemyTeam.GetSkill(i).Rune, rig.EnemyTeam.GetSkill(i).RuneCost, true);
                }
            }
            rig.Player.SetStats(rig.PlayerTeam, 1f, 1f);
            rig.Turn.SkillManager_player.SetSkill(rig.Player, rig.PlayerTeam);
            rig.Enemy.SetStats(rig.EnemyTeam, 1f, 1f);
            rig.Turn.SkillManager_enemy.SetSkill(rig.Enemy, rig.EnemyTeam);

            // StartWaveInit(INIT).
            rig.Turn.IsStarted = true;
            rig.Board.OnBoardEventDelegate = rig.Turn.OnBoardEvent;
            rig.Board.OnUpdateRuneEventDelegate = rig.Turn.SkillManager_player.UpdateRune;
            rig.Board.OnUpdateEnemyRuneEventDelegate = rig.Turn.SkillManager_enemy.UpdateRune;

            if (beforeBoard != null)
            {
                beforeBoard(rig);
            }
            if (!rig.RunUntil(() => rig.Board.GetRuneListArray() != null && rig.Settled, 5f))
            {
                throw new InvalidOperationException("the board was not made");
            }
            return rig;
        }

        // ---- Running ----

        /// <summary>
        /// Frames, not paced to the clock, until done or the given seconds of unscaled frame time
        /// have run (so a paused game still comes back).
        /// </summary>
        public bool RunUntil(Func<bool> done, float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (!done() && Time.unscaledTime < end)
            {
                Engine.Step(Frame);
            }
            return done();
        }

        public void Run(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        /// <summary>
        /// Idle board: no state, no rune moving or missing, no bolt in flight.
        /// </summary>
        public bool Settled
        {
            get
            {
                if (Board.CurPuzzleState != PuzzleManager.PUZZLESTATE.NOTHING || Board.RuneBoltList.Count > 0)
                {
                    return false;
                }
                for (int x = 0; x < 6; x++)
                {
                    if (Board.GetRuneList(x).Count != 6)
                    {
                        return false;
                    }
                    for (int y = 0; y < 6; y++)
                    {
                        PuzzleManager.RuneInfo info = Board.GetRuneInfo(x, y);
                        if (info == null || info.Rune == null || info.RuneComp.IsMoving)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The turn has gone to the other side and the board is idle again.
        /// </summary>
        public bool TurnPassedTo(CurTurn side)
        {
            return Turn.Turn == side && Settled && !Turn.isWaitingForHPbar && !Turn.isWaitingForHPbar_Enemy;
        }

        // ---- The board ----

        public Rune Cell(int x, int y)
        {
            return Board.GetRuneInfo(x, y).RuneComp;
        }

        /// <summary>
        /// Types 1 to 4 laid so that no two touching cells, diagonals included, match: the board
        /// holds no chain until a test makes one. MACHINE and ELEMENTAL are left for the tests.
        /// </summary>
        public void NoChains()
        {
            for (int x = 0; x < 6; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    Cell(x, y).SetType(1 + x % 2 + 2 * (y % 2));
                }
            }
        }

        public Rune[] Cells(params int[] xy)
        {
            Rune[] runes = new Rune[xy.Length / 2];
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i] = Cell(xy[2 * i], xy[2 * i + 1]);
            }
            return runes;
        }

        public Rune[] Line(SkillData.RuneType type, params int[] xy)
        {
            Rune[] runes = Cells(xy);
            foreach (Rune rune in runes)
            {
                rune.SetType((int)type);
            }
            return runes;
        }

        /// <summary>
        /// A drag fed the way the game feeds the computer's and the tutorial's: rune by rune into
        /// GameInput, then the release.
        /// </summary>
        public void Drag(IList<Rune> runes, bool isCom = false)
        {
            foreach (Rune rune in runes)
            {
                Board.GameInput(rune.gameObject);
            }
            Board.MyComputingRune(isCom);
        }

        /// <summary>
        /// The player's own drag, read by PuzzleManager.Update: the pointer pressed on the first
        /// rune, moved over the others, resting a fifth of a second on each, then let go.
        /// </summary>
        public void PointerDrag(params Rune[] runes)
        {
            Input.PointerDown = true;
            foreach (Rune rune in runes)
            {
                Input.Pointer = Camera.main.WorldToScreenPoint(rune.transform.position);
                Run(0.2f);
            }
            Input.PointerDown = false;
            Engine.Step(Frame);
        }

        /// <summary>
        /// The evolve game on the board, as UIEvolve starts it: the aid bomb given, ten turns, no
        /// material and no goal left, and the labels and hench view its scene holds.
        /// </summary>
        public static BoardRig Evolve(BombData aid)
        {
            return Build(board: typeof(EvolveGame), beforeBoard: r =>
            {
                // UIEvolve starts it long after the persistent AssetBundleManager has started.
                EvolveGame game = (EvolveGame)r.Board;
                game.enabled = false;
                Engine.Step(Frame);
                game.enabled = true;
                game.ShowTurn = new GameObject("Label_turn").AddComponent<UILabel>();
                game.UICameraForHench = new GameObject("HenchCamera").AddComponent<Camera>();
                game.evolveHench = new GameObject("evolveHench");
                game.evolveHenchView = Child(game.evolveHench, "view");
                game.evolveHenchView.AddComponent<Animation>();
                game.Init("1011", new HenchUserData[0], aid, 10, new int[6]);
            });
        }

        /// <summary>
        /// The rune at (x, y) made a bomb of the given shape, as BombSystem.MakeExplosionType does.
        /// </summary>
        public T MakeBomb<T>(int x, int y, BOMB_TYPE shape, BOMB_LEVEL level, Rune.PERMISSION owner) where T : Bomb
        {
            T bomb = Cell(x, y).gameObject.AddComponent<T>();
            bomb.SetBomb(shape, level, owner, BOMB.NORMAL, false);
            return bomb;
        }

        // ---- Building ----

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static UISlider Slider(string name)
        {
            UISlider slider = new GameObject("progressbar_" + name).AddComponent<UISlider>();
            slider.value = 1f;
            return slider;
        }

        static SkillManager SkillPanel(GameObject parent, string name)
        {
            SkillManager skills = Child(parent, name).AddComponent<SkillManager>();
            skills.go_btn_skill = new GameObject[4];
            skills.go_skill_glow = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject button = Child(skills.gameObject, "Button_skill" + i);
                button.AddComponent<BoxCollider>();
                Child(button, "Sprite_filledFrame").AddComponent<UISprite>();
                Child(button, "rune_count").AddComponent<UILabel>();
                skills.go_btn_skill[i] = button;
                skills.go_skill_glow[i] = Child(skills.gameObject, "Sprite_glow" + i);
            }
            return skills;
        }

        /// <summary>
        /// The hench model "1011" in the henchs pool with its bundle record, as AssetBundleManager
        /// spawns it; its attack clip sets how long the rune bolts fly.
        /// </summary>
        void AddHenchBundle()
        {
            new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            string kind = AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH);
            AssetVersionData record = new AssetVersionData();
            record.ID = kind + "/1011";
            record.FilePath = kind + "/1011";
            AssetVersionDataTable.Singleton.Add(record.ID, record);

            GameObject prefab = Child(myPrefabs, "1011");
            prefab.AddComponent<Hench>().SkillList = new List<BaseSkill>();
            GameObject model = Child(prefab, "1011");
            Animation animation = model.AddComponent<Animation>();
            AnimationClip attack = new AnimationClip();
            attack.name = "MM2_1011_ski_attackunarmed";
            attack.length = 1f;
            animation.clip = attack;
            model.AddComponent<MonsterAnimation>().ani = animation;
            PrefabPool henchs = new PrefabPool(prefab.transform);
            henchs.preloadAmount = 0;
            PoolManager.Pools[kind].CreatePrefabPool(henchs);
        }

        Hench Spawn(GameObject anchor, CurTurn pilot)
        {
            string kind = AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_HENCH);
            GameObject go = PoolManager.Pools[kind].Spawn(PoolManager.Pools[kind].prefabs["1011"]).gameObject;
            go.transform.parent = anchor.transform;
            Hench hench = go.GetComponent<Hench>();
            hench.SetPilot(pilot);
            return hench;
        }

        /// <summary>
        /// Rune root tagged "Rune", its sprites and effects one level down, as GameInput and
        /// PuzzleSpriteAnimation find them.
        /// </summary>
        GameObject RunePrefab()
        {
            GameObject root = Child(myPrefabs, "Rune");
            root.tag = "Rune";
            Rune rune = root.AddComponent<Rune>();
            GameObject body = Child(root, "Body");
            rune.Sprt_type = Child(body, "Sprite_type").AddComponent<UISprite>();
            rune.Sprt_hide = Child(body, "Sprite_hide").AddComponent<UISprite>();
            rune.Sprt_boss = Child(body, "Sprite_boss").AddComponent<UISprite>();
            rune.GlowEffect = Effect(body, "Glow", true);
            rune.BombExplosionEffect = Effect(body, "BombExplosion", false);
            rune.bombBeEffect = Effect(body, "BombBe", false);
            rune.BoxCollider = Child(body, "Collider").AddComponent<BoxCollider>();
            Child(body, "Trail").AddComponent<MoveRune>();
            return root;
        }

        static GameObject Effect(GameObject parent, string name, bool active)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<PuzzleSpriteAnimation>();
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Blank art under the names PuzzleEffectManager loads from Resources, and the rune bolts in
        /// the "RuneEffect" pool.
        /// </summary>
        void AddArt()
        {
            GameObject blank = Child(myPrefabs, "blank");
            PuzzleEffectManager effects = new GameObject("PuzzleEffectManager").AddComponent<PuzzleEffectManager>();
            effects.RuneEffectList = new List<UnityEngine.Object>();
            effects.BoltEffectList = new List<UnityEngine.Object>();
            effects.ExplosionEffectList = new List<UnityEngine.Object>();
            effects.AboutBombEffectList = new List<UnityEngine.Object>();
            effects.SkillRuneEffectList = new List<UnityEngine.Object>();
            Dictionary<string, UnityEngine.Object> art = new Dictionary<string, UnityEngine.Object>();
            foreach (string code in new string[] { "dr", "aq", "dv", "na", "ma", "el", "event" })
            {
                art["Effects/rune_basic_" + code] = blank;
            }
            foreach (BOMB kind in Enum.GetValues(typeof(BOMB)))
            {
                art["Effects/bomb_explosion_" + kind.ToString().ToLower()] = blank;
            }
            art["Effects/bomb_explosion_coin"] = blank;
            art["Effects/skill_rune_normal"] = blank;
            GameObject obstacleBolt = Child(myPrefabs, "rune_bolt_timerbomb");
            obstacleBolt.AddComponent<MoveRune>();
            art["Effects/rune_bolt_" + SkillData.RuneType.RUNETYPE_TIMERBOMB] = obstacleBolt;
            typeof(PuzzleEffectManager).GetField("myData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(effects, art);

            SpawnPool pool = PoolManager.Pools["RuneEffect"];
            for (SkillData.RuneType type = SkillData.RuneType.DRAGON; type <= SkillData.RuneType.EVENT; type++)
            {
                GameObject bolt = Child(myPrefabs, "rune_bolt_" + type);
                bolt.AddComponent<MoveRune>();
                PrefabPool bolts = new PrefabPool(bolt.transform);
                bolts.preloadAmount = 0;
                pool.CreatePrefabPool(bolts);
            }
        }
    }

    [Collection("Engine")]
    public class BoardTests
    {
        // A chain dragged on the board pops, the columns refill and drop, the damage lands
        // on the enemy and the turn goes over.
        [Fact]
        public void BoardChainPopsRefillsDamagesAndPassesTurn()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            // A move left for the enemy, so handing the turn over needs no reshuffle.
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            Rune[] chain = rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5);
            int enemyHp = rig.Enemy.GetHp();

            rig.Drag(chain);

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            foreach (Rune rune in chain)
            {
                Assert.True(rune == null);
            }
            for (int x = 0; x < 3; x++)
            {
                Assert.Equal(x + ", 5", rig.Cell(x, 5).name);
            }
            // Attack 120 over six runes a full hit: 120 * 3 / 6; MACHINE gives a DRAGON no bonus.
            Assert.Equal(enemyHp - 60, rig.Enemy.GetHp());
            Assert.Equal(CurTurn.Enemy, rig.Board.Turn);
            Assert.False(rig.Board.CanInput);
        }

        // By the player's own hand: pressed on a rune and dragged over two more of its
        // type, the chain pops on release and the turn goes over.
        [Fact]
        public void BoardPointerDragPopsTheChain()
        {
            BoardRig rig = BoardRig.Build(BoardRig.Member(HenchData.HenchRace.DRAGON, 120, speed: 20));
            rig.Turn.StartGame();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            Rune[] chain = rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5);

            rig.PointerDrag(chain);

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            foreach (Rune rune in chain)
            {
                Assert.True(rune == null);
            }
            Assert.Equal(1000 - 60, rig.Enemy.GetHp());
        }

        // The drag's rules: a rune of another type and the enemy's bomb are passed over, and
        // stepping back onto the last but one rune takes the last one off; two runes left pop
        // nothing and the player keeps the turn.
        [Fact]
        public void BoardPointerDragKeepsToItsRules()
        {
            BoardRig rig = BoardRig.Build(BoardRig.Member(HenchData.HenchRace.DRAGON, 120, speed: 20));
            rig.Turn.StartGame();
            rig.NoChains();
            Rune[] chain = rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5);
            rig.MakeBomb<BombDot>(1, 4, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.ENEMY);

            rig.PointerDrag(rig.Cell(0, 5), rig.Cell(1, 4), rig.Cell(0, 4), rig.Cell(1, 5), rig.Cell(2, 5), rig.Cell(1, 5));

            rig.Run(1f);
            foreach (Rune rune in chain)
            {
                Assert.True(rune != null);
            }
            Assert.True(rig.Settled);
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            Assert.True(rig.Board.CanInput);
            Assert.Equal(1000, rig.Enemy.GetHp());
        }

        // On its turn the enemy's PVEAI searches the board, plays its heaviest chain, and
        // the turn comes back.
        [Fact]
        public void BoardEnemyAIPlaysItsHeaviestChain()
        {
            BoardRig rig = BoardRig.Build();
            rig.Enemy.gameObject.AddComponent<PVEAI>();
            rig.NoChains();
            // Its own level 3 bomb weighs 18: three runes with it outweigh a plain five.
            rig.Line(SkillData.RuneType.ELEMENTAL, 0, 1, 1, 0, 5, 0, 5, 1, 5, 2, 5, 3, 5, 4);
            Bomb bomb = rig.MakeBomb<BombDot>(0, 0, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL3, Rune.PERMISSION.ENEMY);
            int playerHp = rig.Player.GetHp();

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.Player.GetHp() < playerHp && rig.TurnPassedTo(CurTurn.Player), 60f));
            Assert.True(bomb == null);
            Assert.True(rig.Board.CanInput);
        }

        // The first puzzle tutorial's script laid on the board and played: its start
        // board, the player's path, the scripted refills and the enemy's scripted path.
        [Fact]
        public void BoardTutorialReplaysItsScript()
        {
            PuzzleTutorialUtility script = null;
            BoardRig rig = BoardRig.Build(beforeBoard: r =>
            {
                r.Turn.IsTutorial = true;
                r.Turn.tutorialUtility = script = new PuzzleTutorialUtility();
                PuzzleTutorial1Data data = new PuzzleTutorial1Data(script);
                data.StartBoard();
                data.UserMustBeWays();
                data.EnemyWay();
                data.RefillSettingRunes();
                new GameObject("PuzzleTutorialManager").AddComponent<PuzzleTutorialManager>();
                r.Enemy.gameObject.AddComponent<PVEAI>();
            });
            PuzzleTutorialUtility expected = new PuzzleTutorialUtility();
            new PuzzleTutorial1Data(expected).StartBoard();
            foreach (PuzzleTutorialUtility.SettingRuneInfo cell in expected.setRuneInfoList[0])
            {
                Assert.Equal((int)cell.runeType, rig.Cell(cell.x, cell.y).Type);
            }
            int playerHp = rig.Player.GetHp();

            rig.Drag(rig.Cells(2, 3, 3, 3, 4, 3));

            Assert.True(rig.RunUntil(() => rig.Player.GetHp() < playerHp && rig.TurnPassedTo(CurTurn.Player), 60f));
            // The NATURE row went, AQUA, DRAGON and NATURE dropped in; the enemy then took the
            // three DRAGON runes of row 4 and NATURE, NATURE and ELEMENTAL dropped in.
            int[] types = {
                (int)SkillData.RuneType.DEVIL, (int)SkillData.RuneType.AQUA, (int)SkillData.RuneType.NATURE,
                (int)SkillData.RuneType.DEVIL, (int)SkillData.RuneType.DRAGON, (int)SkillData.RuneType.NATURE,
                (int)SkillData.RuneType.MACHINE, (int)SkillData.RuneType.NATURE, (int)SkillData.RuneType.ELEMENTAL };
            for (int i = 0; i < types.Length; i++)
            {
                Assert.Equal(types[i], rig.Cell(2 + i / 3, 3 + i % 3).Type);
            }
            Assert.Equal(1, script.CurEnemyWayIndex);
            Assert.Null(rig.Turn.NextTutorialState);
        }

        // Every tutorial's start board covers the 6 x 6 board once, and every scripted path steps
        // from a cell to a touching one without coming back.
        [Fact]
        public void BoardTutorialScriptsAreWellFormed()
        {
            List<PuzzleTutorialUtility> scripts = new List<PuzzleTutorialUtility>();
            for (int n = 1; n <= 4; n++)
            {
                PuzzleTutorialUtility script = new PuzzleTutorialUtility();
                if (n == 1) { PuzzleTutorial1Data d = new PuzzleTutorial1Data(script); d.StartBoard(); d.UserMustBeWays(); d.EnemyWay(); }
                if (n == 2) { PuzzleTutorial2Data d = new PuzzleTutorial2Data(script); d.StartBoard(); d.UserMustBeWays(); d.EnemyWay(); }
                if (n == 3) { PuzzleTutorial3Data d = new PuzzleTutorial3Data(script); d.StartBoard(); d.UserMustBeWays(); d.EnemyWay(); }
                if (n == 4) { PuzzleTutorial4Data d = new PuzzleTutorial4Data(script); d.StartBoard(); d.UserMustBeWays(); d.EnemyWay(); }
                scripts.Add(script);
            }
            foreach (PuzzleTutorialUtility script in scripts)
            {
                HashSet<int> cells = new HashSet<int>();
                foreach (PuzzleTutorialUtility.SettingRuneInfo cell in script.setRuneInfoList[0])
                {
                    Assert.InRange(cell.x, 0, 5);
                    Assert.InRange(cell.y, 0, 5);
                    Assert.True(cells.Add(cell.x * 6 + cell.y));
                }
                Assert.Equal(36, cells.Count);
                List<List<Vector2>> paths = new List<List<Vector2>>(script.setUserWayList);
                paths.AddRange(script.setEnemyWayList);
                foreach (List<Vector2> path in paths)
                {
                    for (int i = 1; i < path.Count; i++)
                    {
                        Assert.True(Mathf.Abs(path[i].x - path[i - 1].x) <= 1 && Mathf.Abs(path[i].y - path[i - 1].y) <= 1);
                        Assert.Equal(i, path.IndexOf(path[i]));
                    }
                }
            }
        }

        // The move search: three alike touching through any of the eight neighbours, the enemy's
        // own bombs joining any chain, anywhere on the board.
        [Fact]
        public void BoardSearchFindsAMoveThroughEightNeighbours()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            Assert.False(rig.Board.SearchWay());
            rig.Line(SkillData.RuneType.MACHINE, 0, 0, 1, 1);
            Assert.False(rig.Board.SearchWay());
            rig.MakeBomb<BombDot>(2, 2, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);
            Assert.False(rig.Board.SearchWay());
            rig.Line(SkillData.RuneType.MACHINE, 2, 0);
            Assert.True(rig.Board.SearchWay());

            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 5, 0, 5, 1, 5, 2);
            Assert.True(rig.Board.SearchWay());

            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 0, 5, 1, 4);
            rig.MakeBomb<BombDot>(2, 3, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.ENEMY);
            Assert.True(rig.Board.SearchWay());
        }

        // With no move left, handing the turn over reshuffles each column in place until a move
        // exists.
        [Fact]
        public void BoardWithoutAMoveIsReshuffled()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            List<HashSet<Rune>> columns = new List<HashSet<Rune>>();
            for (int x = 0; x < 6; x++)
            {
                columns.Add(new HashSet<Rune>(rig.Cells(x, 0, x, 1, x, 2, x, 3, x, 4, x, 5)));
            }

            rig.Turn.TurnOver(CurTurn.Player);

            Assert.True(rig.RunUntil(() => rig.Turn.Turn == CurTurn.Enemy, 60f));
            Assert.True(rig.Board.SearchWay());
            for (int x = 0; x < 6; x++)
            {
                Assert.True(columns[x].SetEquals(rig.Cells(x, 0, x, 1, x, 2, x, 3, x, 4, x, 5)));
                for (int y = 0; y < 6; y++)
                {
                    Assert.Equal(y, rig.Cell(x, y).PosY);
                }
            }
        }

        static string Blast(BoardRig rig, Bomb bomb)
        {
            rig.Bombs.bombsExplosionList.Clear();
            bomb.Bombs(bomb.rune.PosX, bomb.rune.PosY);
            List<string> cells = new List<string>();
            foreach (PuzzleManager.RuneInfo info in rig.Bombs.bombsExplosionList)
            {
                cells.Add(info.RuneComp.PosX + "" + info.RuneComp.PosY);
            }
            cells.Sort();
            return string.Join(" ", cells);
        }

        // The cells each bomb shape takes, its own included, cut off at the board's edges.
        [Fact]
        public void BoardBombShapesTakeTheirCells()
        {
            BoardRig rig = BoardRig.Build();
            Bomb column = rig.MakeBomb<BombColumn>(2, 2, BOMB_TYPE.COLUMN, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);
            Bomb row = rig.MakeBomb<BombRow>(3, 4, BOMB_TYPE.ROW, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);
            Bomb cross = rig.MakeBomb<BombCross>(1, 1, BOMB_TYPE.CROSS, BOMB_LEVEL.LEVEL2, Rune.PERMISSION.PLAYER);
            Bomb star = rig.MakeBomb<BombCrossStar>(1, 4, BOMB_TYPE.CROSS_STAR, BOMB_LEVEL.LEVEL3, Rune.PERMISSION.PLAYER);
            Bomb wide = rig.MakeBomb<BombCrossExpansion>(5, 0, BOMB_TYPE.CROSS_EXPANSION, BOMB_LEVEL.LEVEL4, Rune.PERMISSION.PLAYER);
            Bomb dot = rig.MakeBomb<BombDot>(4, 2, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);
            rig.Run(BoardRig.Frame);

            Assert.Equal("20 21 22 23 24 25", Blast(rig, column));
            Assert.Equal("04 14 24 34 44 54", Blast(rig, row));
            Assert.Equal("01 10 11 12 13 14 15 21 31 41 51", Blast(rig, cross));
            Assert.Equal("03 04 05 10 11 12 13 14 15 23 24 25 32 34 41 44 50 54", Blast(rig, star));
            Assert.Equal("00 01 10 11 20 21 30 31 40 41 42 43 44 45 50 51 52 53 54 55", Blast(rig, wide));
            Assert.Equal("42", Blast(rig, dot));
        }

        // A computer chain makes its team's bomb on every condition-th rune; the bomb's level
        // picks its shape and the side moving owns it.
        [Fact]
        public void BoardChainMakesABombEveryConditionRunes()
        {
            HenchUserData enemy = BoardRig.Member(HenchData.HenchRace.AQUA, 60);
            enemy.BombKind = BOMB.NORMAL;
            enemy.BombLevel = BOMB_LEVEL.LEVEL2;
            enemy.BombCondition = 3;
            BoardRig rig = BoardRig.Build(enemy: enemy);
            rig.NoChains();

            rig.Drag(rig.Line(SkillData.RuneType.AQUA, 0, 5, 1, 5, 2, 5, 3, 5, 4, 5, 5, 5), true);

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Player), 30f));
            List<string> bombs = new List<string>();
            for (int x = 0; x < 6; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    Bomb bomb = rig.Cell(x, y).GetComponent<Bomb>();
                    if (bomb != null)
                    {
                        bombs.Add(x + "" + y);
                        Assert.IsType<BombCross>(bomb);
                        Assert.Equal(Rune.PERMISSION.ENEMY, bomb.BombPermission);
                        Assert.Equal(Rune.KINDTYPE.BOMB, rig.Cell(x, y).kindType);
                    }
                }
            }
            Assert.Equal("25 55", string.Join(" ", bombs));
        }

        // Skill effects on the board: converting part of one type, and clearing a type, which
        // refills the board and goes back to idle without ending the turn.
        [Fact]
        public void BoardSkillsConvertAndClearRunesOfAType()
        {
            BoardRig rig = BoardRig.Build();
            rig.NoChains();
            rig.MakeBomb<BombDot>(0, 0, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);

            // Nine DRAGON runes, one of them the bomb: eight found, half converted.
            Assert.Equal(8, rig.Board.ChangeRuneType((int)SkillData.RuneType.DRAGON, (int)SkillData.RuneType.MACHINE, 2));
            Assert.Equal(4, rig.Board.GetRuneCountBoard((int)SkillData.RuneType.MACHINE));
            Rune[] aqua = rig.Cells(1, 0, 3, 0, 5, 0, 1, 2, 3, 2, 5, 2, 1, 4, 3, 4, 5, 4);

            Assert.Equal(9, rig.Board.DeleteRune((int)SkillData.RuneType.AQUA));

            Assert.True(rig.RunUntil(() => rig.Settled, 10f));
            foreach (Rune rune in aqua)
            {
                Assert.True(rune == null);
            }
            Assert.Equal(CurTurn.Player, rig.Turn.Turn);
            Assert.Equal(PuzzleManager.RUNEDROPCALL.NOTHING, rig.Board.ByCall);
        }

        // A chain bomb's blast turns runes in line with it into line bombs across the line.
        [Fact]
        public void BoardChainBombSpreadsAcrossItsLines()
        {
            BoardRig rig = BoardRig.Build();

            rig.Cell(2, 4).AddComponentForChain(2, 2);
            rig.Cell(4, 2).AddComponentForChain(2, 2);
            rig.Cell(3, 3).AddComponentForChain(2, 2);
            rig.Cell(2, 2).AddComponentForChain(2, 2);

            Assert.Equal(BOMB_TYPE.ROW, rig.Cell(2, 4).GetComponent<Bomb>().BombexplosionType);
            Assert.Equal(BOMB_TYPE.COLUMN, rig.Cell(4, 2).GetComponent<Bomb>().BombexplosionType);
            Assert.Equal(Rune.PERMISSION.PLAYER, rig.Cell(4, 2).GetComponent<Bomb>().BombPermission);
            Assert.NotNull(rig.Cell(4, 2).GetComponent<RuneChainBomb>());
            Assert.Null(rig.Cell(3, 3).GetComponent<Bomb>());
            Assert.Null(rig.Cell(2, 2).GetComponent<Bomb>());
        }

        // Encounter quest counters take the player's runes, per type, in total and the longest
        // chain; the enemy's moves count nothing.
        [Fact]
        public void BoardEncounterQuestCountsThePlayersRunes()
        {
            BoardRig rig = BoardRig.Build();
            rig.Board.PuzzleEncount = new GameObject("PuzzleEncount").AddComponent<PuzzleEncountQuest>();
            rig.Run(BoardRig.Frame);
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 0, 0, 1, 1, 2, 2, 3, 3);

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));
            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
            rig.Drag(rig.Cells(0, 0, 1, 1, 2, 2, 3, 3), true);
            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Player), 30f));

            Assert.Equal(3, PuzzleEncountQuest.GetEQConditionCount(EncounterQuestData.CountCondKind.MACHINE_RUNE));
            Assert.Equal(3, PuzzleEncountQuest.GetEQConditionCount(EncounterQuestData.CountCondKind.TOTAL_COLLECTED_RUNE));
            Assert.Equal(3, PuzzleEncountQuest.GetEQConditionCount(EncounterQuestData.CountCondKind.LONGEST_RUNE));
            Assert.Equal(0, PuzzleEncountQuest.GetEQConditionCount(EncounterQuestData.CountCondKind.ELEMENTAL_RUNE));
        }

        // The wild rune system keeps its one wild when no inner cell is left open for another: the
        // chain's refill ends and the turn goes over.
        [Fact]
        public void BoardWildRunesPlaceNoMoreThanTheOpenCells()
        {
            BoardRig rig = BoardRig.Build(beforeBoard: r => r.Board.gameObject.AddComponent<WildRuneSystem>().Init(1));
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            int wilds = 0;
            for (int x = 1; x < 5; x++)
            {
                for (int y = 1; y < 5; y++)
                {
                    if (rig.Cell(x, y).kindType == Rune.KINDTYPE.WILDRUNE) wilds++;
                    else rig.MakeBomb<BombDot>(x, y, BOMB_TYPE.DOT, BOMB_LEVEL.LEVEL1, Rune.PERMISSION.PLAYER);
                }
            }
            Assert.Equal(1, wilds);

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.TurnPassedTo(CurTurn.Enemy), 30f));
        }

        // An evolve game's bonus is a winning chain of connect runes along one row: six ordinary
        // runes along a row neither win nor mark the bonus the result reports.
        [Fact]
        public void BoardEvolveRowOfOrdinaryRunesIsNoBonus()
        {
            BoardRig rig = BoardRig.Evolve(null);
            rig.NoChains();

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5, 3, 5, 4, 5, 5, 5));

            EvolveGame game = (EvolveGame)rig.Board;
            Assert.False(game.isSuccess);
            Assert.False(game.isbonusSuccess);
        }

        // An aid bomb with no rune condition: stepping back along the drag, rune by rune, takes the
        // last rune off.
        [Fact]
        public void BoardEvolveStepBackWithAZeroConditionAid()
        {
            BoardRig rig = BoardRig.Evolve(new BombData(BOMB.NORMAL, BOMB_LEVEL.LEVEL1, 0));
            rig.NoChains();
            Rune[] chain = rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5);

            foreach (Rune rune in new[] { chain[0], chain[1], chain[0] })
            {
                rig.Board.GameInput(rune.gameObject);
                rig.Run(0.2f);
            }

            Assert.Equal(1, rig.Board.HitCount);
        }

        // With the stage's AI level unset the enemy keeps up to six candidate moves, however few
        // the board offers.
        [Fact]
        public void BoardEnemyAIWithoutALevelStillMoves()
        {
            BoardRig rig = BoardRig.Build(aiLevel: 0);
            rig.Enemy.gameObject.AddComponent<PVEAI>();
            rig.NoChains();
            rig.Line(SkillData.RuneType.ELEMENTAL, 3, 0, 4, 0, 5, 0);
            int playerHp = rig.Player.GetHp();

            rig.Drag(rig.Line(SkillData.RuneType.MACHINE, 0, 5, 1, 5, 2, 5));

            Assert.True(rig.RunUntil(() => rig.Player.GetHp() < playerHp && rig.TurnPassedTo(CurTurn.Player), 60f));
        }
    }
}
