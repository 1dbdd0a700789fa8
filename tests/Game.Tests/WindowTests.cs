// Tests of the jobs the windows drive, through the game's own UI path: windows and widgets laid out under a UI root as a scene
// holds them, named as the code looks them up; UICompRegister registers them on the first frame; a
// touch goes in with UICamera.Click and through UIEventListener to the layer's click delegate and
// the window's handler. Requests are read off NetworkComm's call queue (TableKit, TableTests.cs) and
// answered through their handlers; scene changes, the game state and the boxes are read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using FiniteStateMachine;
using JaltaTo;
using LitJson;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // One test's world: TableKit's fresh engine and tables, the objects of scene "load" exactly as
    // player/ creates them, their NetworkComm queueing its calls for the test (TableKit.Net, kept
    // across scene loads, as its Start keeps it), the console caught for failure messages, and
    // under the scene's UI root the windows the test lays out as their scene shows them.
    sealed class WindowKit : IDisposable
    {
        readonly TextWriter myOut = Console.Out, myError = Console.Error;
        readonly StringWriter myLog = new StringWriter();
        readonly GameObject[] myLoadScene;
        readonly List<GameObject> myManagers = new List<GameObject>();
        readonly GameObject myLoadRoot;
        GameObject myRoot;
        GameObject myWindows;
        GameObject myPrefabs;

        public WindowKit()
        {
            Console.SetOut(TextWriter.Synchronized(myLog));
            Console.SetError(Console.Out);
            TableKit.Reset();
            UICompRegister.UICompRegisterList.Clear();
            Input.KeysDown.Clear();
            // The game starts afresh: its first loading screen is the start's.
            UILoadingScreen.IsLoadingForStart = true;
            UnityEngine.Object.DestroyImmediate(TableKit.Net.gameObject);
            myLoadScene = global::Player.CreateLoadScene();
            TableKit.Net = myLoadScene.Select(go => go.GetComponent<NetworkComm>()).Single(net => net != null);
            TableKit.Net.enabled = false;
            NetworkComm.Singleton = TableKit.Net;
            UnityEngine.Object.DontDestroyOnLoad(TableKit.Net.gameObject);
            // The managers wake as the player wakes them; the UI root waits for the windows.
            myRoot = myLoadRoot = myLoadScene.Single(go => go.name == "UI Root");
            foreach (GameObject go in myLoadScene) go.SetActive(go != myRoot);
            myWindows = Child(myRoot, "Camera");
        }

        public void Dispose()
        {
            Input.KeysDown.Clear();
            FB.Logout();
            UICompRegister.UICompRegisterList.Clear();
            TableKit.TearDown();
            Console.SetOut(myOut);
            Console.SetError(myError);
        }

        public string Log { get { return myLog.ToString(); } }

        // The scenes load: the registry wakes with the windows laid out under it and scans them,
        // then the scenes' other managers start.
        public void Load()
        {
            myLoadRoot.SetActive(true);
            myRoot.SetActive(true);
            foreach (GameObject manager in myManagers) manager.SetActive(true);
            Frames(0.1f);
        }

        // A later scene, such as "main": its own UI root and registry on the layer "ui", beside
        // scene "load"'s on "ui_foreground", under which the windows laid out next go, waking at
        // the next Load.
        public void Scene()
        {
            myRoot = new GameObject("UI Root");
            myRoot.layer = LayerMask.NameToLayer("ui");
            myRoot.SetActive(false);
            myRoot.AddComponent<UICompRegister>();
            myWindows = Child(myRoot, "Camera");
        }

        // Art the bundles would leave in their pools: blank icon, bomb and skill atlases and the
        // player's henchs' models.
        public static void Art()
        {
            const AssetVersionData.AssetBundleKind icon = AssetVersionData.AssetBundleKind.ABKIND_ICON, hench = AssetVersionData.AssetBundleKind.ABKIND_HENCH;
            foreach ((AssetVersionData.AssetBundleKind kind, string name) in new[] { (icon, "icon_0"), (icon, "bomb_icons"), (icon, "skill_1000"), (hench, "101"), (hench, "102") })
            {
                GameObject prefab = new GameObject(name);
                prefab.SetActive(false);
                if (kind == icon) prefab.AddComponent<UIAtlas>();
                PoolManager.Pools[AssetVersionData.GetKeyword(kind)].CreatePrefabPool(new PrefabPool(prefab.transform) { preloadAmount = 0 });
            }
        }

        // Game time passes frame by frame, without waiting for the clock.
        public void Frames(float seconds) { Engine.Run(seconds, 1f / 30f, false); }

        public void Click(UIWindow window, string button)
        {
            UIButton target = window.GetUIButton(button);
            Assert.True(target != null, window.name + " has no registered " + button + "\n" + Log);
            UICamera.Click(target.gameObject);
        }

        // The back key held for one frame.
        public void BackKey()
        {
            Input.KeysDown.Add(KeyCode.Escape);
            Engine.Step(1f / 30f);
            Input.KeysDown.Remove(KeyCode.Escape);
        }

        // A manager of the scenes: scene "load"'s own, or one on an object named after it, waking
        // with the windows.
        public T Manager<T>() where T : Component
        {
            T manager = myLoadScene.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
            if (manager != null) return manager;
            GameObject go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            myManagers.Add(go);
            return go.AddComponent<T>();
        }

        // One object of scene "load" as player/ sets it up, awake, the others left unmade.
        public static T FromLoadScene<T>() where T : Component
        {
            T script = global::Player.CreateLoadScene().Select(go => go.GetComponent<T>()).Single(c => c != null);
            script.gameObject.SetActive(true);
            return script;
        }

        // On its parent's layer, as the scene lays out the UI.
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.layer = parent.layer;
            return go;
        }

        // A window under the root, with its widgets given as paths ("button_yes/Label_textyes").
        public T Window<T>(string name, params string[] widgets) where T : UIWindow
        {
            GameObject go = Child(myWindows, name);
            T window = go.AddComponent<T>();
            foreach (string path in widgets) Widget(go, path);
            return window;
        }

        // A prefab the windows instantiate, as its asset holds it: outside the scene and never
        // awake itself (Instantiate wakes its copies); its component chosen by its name, as Widget.
        public GameObject Prefab(string name)
        {
            if (myPrefabs == null)
            {
                myPrefabs = new GameObject("Prefabs");
                myPrefabs.SetActive(false);
            }
            return Widget(myPrefabs, name);
        }

        // A window the job only looks at while it is shut: laid out inactive, so it never starts.
        public T Shut<T>(string name) where T : UIWindow
        {
            GameObject go = Child(myWindows, name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        // A screen that fades its panel in and out.
        public T Screen<T>(string name, params string[] widgets) where T : UIWindow
        {
            T window = Window<T>(name, widgets);
            window.gameObject.AddComponent<UIPanel>();
            window.gameObject.AddComponent<UIPanelFader>();
            return window;
        }

        // Each missing step of the path made; the NGUI component chosen by the name's prefix, as
        // UICompRegister reads it (a button with its collider); other names are plain groups.
        public static GameObject Widget(GameObject parent, string path)
        {
            foreach (string name in path.Split('/'))
            {
                Transform found = parent.transform.Find(name);
                if (found != null)
                {
                    parent = found.gameObject;
                    continue;
                }
                parent = Child(parent, name);
                switch (name.Split('_')[0].ToLower())
                {
                    case "label": parent.AddComponent<UILabel>(); break;
                    case "sprite": parent.AddComponent<UISprite>(); break;
                    case "texture": parent.AddComponent<UITexture>(); break;
                    case "checkbox": parent.AddComponent<UIToggle>(); break;
                    case "progressbar": parent.AddComponent<UISlider>(); break;
                    case "button":
                        parent.AddComponent<UIButton>();
                        parent.AddComponent<BoxCollider>();
                        break;
                }
            }
            return parent;
        }

        // The script's fields of these names linked to children of the same names, as the scene's
        // inspector links them: a GameObject or Transform field to a plain child, any other to a
        // child carrying a component of the field's type.
        public static void Link(Component script, params string[] fields)
        {
            foreach (string name in fields)
            {
                FieldInfo field = script.GetType().GetField(name);
                GameObject child = Child(script.gameObject, name);
                field.SetValue(script, field.FieldType == typeof(GameObject) ? child
                    : field.FieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(field.FieldType));
            }
        }

        // An Animation holding the named clips, as the scene gives them.
        public static Animation Clips(GameObject go, params string[] names)
        {
            Animation animation = go.AddComponent<Animation>();
            foreach (string name in names)
            {
                animation.clip = new AnimationClip { name = name };
                animation.Play();
            }
            return animation;
        }

        public T Messagebox<T>(string name = UIWindow.MESSAGEBOX_NAME) where T : UIMessagebox
        {
            return Window<T>(name, "Label_title", "Label_message", "button_yes/Label_textyes", "button_yeswithimage/Label_textyes",
                "button_yeswithimage/sprite_image", "button_no/Label_textno", "button_nowithimage/Label_textno", "button_ok/Label_textok", "sprite_eventblock");
        }

        // The main HUD with the six menu clips it slides its buttons with.
        public UIHUD Hud()
        {
            UIHUD hud = Window<UIHUD>("UIMainHUD", "button_back", "sprite_userAvatar", "label_playerName", "label_level", "label_exp", "progressbar_playerExp",
                "label_staminaBalance", "label_staminaTimer", "progressbar_staminaTimer", "label_pvpStaminaBalance", "label_pvpStaminaTimer",
                "progressbar_pvpStaminaTimer", "label_premiumCoin", "label_basicCoin");
            string[] clips = { "menu0", "menu1", "menu2", "menu3", "menu4", "menu5" };
            Clips(hud.gameObject, clips);
            hud.MenuAnimClip = clips.Select(c => hud.GetComponent<Animation>()[c].clip).ToList();
            return hud;
        }

        // The town's navigation with its menu buttons and the clips it slides its town and campus
        // menus with.
        public UINavigation Navigation()
        {
            UINavigation navigation = Screen<UINavigation>("UINavigation", "button_01Campus/mark/Sprite_new", "button_02Store", "button_03Social",
                "button_04Mail/mark/Sprite_new", "button_05Boss/mark/Sprite_new", "button_arena", "button_02Fusion", "button_03Random",
                "button_04Formula/mark/Sprite_new", "button_05Evolve/mark/Sprite_new", "button_world", "button_boss");
            navigation.LeftTownMenu = Clips(Child(navigation.gameObject, "LeftTown"), "town_left");
            navigation.RightTownMenu = Clips(Child(navigation.gameObject, "RightTown"), "town_right");
            navigation.LeftCampusMenu = Clips(Child(navigation.gameObject, "LeftCampus"), "campus_left");
            return navigation;
        }

        // The town's team view with the parents of its henches' models.
        public UIHenchView HenchView()
        {
            UIHenchView view = Window<UIHenchView>("UIHenchView", "label_leadHenchInfo", "label_leadHenchLevel", "sprite_leadRunetype",
                "sprite_StrongOppRunetype", "sprite_WeakOppRunetype", "label_subHenchInfo");
            view.gameObject.AddComponent<Animation>();
            Link(view, "CameraForUI3DHench", "ParentMainHench", "ParentSubHench", "MainPlatform", "SubPlatform", "MainHenchRaritySetter");
            return view;
        }

        // The options with their checkboxes, account buttons and the four avatars.
        public UIOptions Options()
        {
            UIOptions options = Window<UIOptions>("UIOptions", "checkbox_download", "checkbox_sfx", "checkbox_bgm", "checkbox_Avatar01", "checkbox_Avatar02",
                "checkbox_Avatar03", "checkbox_Avatar04", "checkbox_Korean", "checkbox_English", "checkbox_notification", "button_LogIn", "button_LogOut", "Label_account");
            options.spriteAvatar = new[] { "npc_Female1", "npc_Female2", "npc_Male1", "npc_Male2" }
                .Select(n => { UISprite s = Child(options.gameObject, n).AddComponent<UISprite>(); s.spriteName = n; return s; }).ToArray();
            return options;
        }

        // The daily reward window with a slot for each day.
        public UIDailyRewards DailyRewards(int days)
        {
            UIDailyRewards daily = Window<UIDailyRewards>("UIDailyRewards", "button_OK", "Button_buybooster", "Label_boosterPrice");
            daily.GridRewards = Child(daily.gameObject, "grid").AddComponent<UIGrid>();
            daily.boosterUser = Child(daily.gameObject, "booster");
            daily.nonBoosterUser = Child(daily.gameObject, "noBooster");
            for (int day = 1; day <= days; day++)
            {
                UIDailyRewardSlot slot = Child(daily.GridRewards.gameObject, "day" + day).AddComponent<UIDailyRewardSlot>();
                slot.unclaime = Child(slot.gameObject, "unclaimed");
                slot.claime = Child(slot.gameObject, "claimed");
                slot.claime.AddComponent<TweenPosition>();
                slot.tick = Child(slot.gameObject, "tick");
                slot.tick.AddComponent<TweenScale>();
                slot.boosterObj = Child(slot.gameObject, "booster");
                slot.label_unclaimeAmount = Child(slot.unclaime, "amount").AddComponent<UILabel>();
                slot.label_claimeAmount = Child(slot.claime, "amount").AddComponent<UILabel>();
                slot.label_BoostCount = Child(slot.gameObject, "boost").AddComponent<UILabel>();
            }
            return daily;
        }

        // The loading screen of scene "load", its start objects and login buttons, shown from the
        // start as the scene lays it out.
        public UILoadingScreen LoadingScreen()
        {
            UIWindow window = Window<UIWindow>("UILoadingScreen", "Label_Version", "tip/Label_TipDesc", "bg/Texture_bg", "logo/Texture_logo",
                "Label_LoadingText", "progressbar_loadingProgress", "Button_startGame", "guest/Button_loginGuest");
            window.OpenedInScene = true;
            UILoadingScreen screen = window.gameObject.AddComponent<UILoadingScreen>();
            screen.ObjectListToShowForStart = new GameObject[0];
            screen.ObjectListNotToShowForStart = new GameObject[0];
            return screen;
        }

        // The main scene's map: ScreenManager with the town and the world map at their screens'
        // places, and the windows the screens colour and close on the way.
        public ScreenManager Map()
        {
            Window<MainBackground>("MainBackground", "sprite_SceneColor");
            Window<UIWindow>("UIQuestArrow");
            Window<UIWindow>("UISidebar");
            Town town = Screen<Town>("Town");
            WorldMap map = Screen<WorldMap>("WorldMap", "button_DRAGON");
            map.LockedButtonsName = new List<string>();
            Grid(map, "button_DRAGON", Grid2D.GridTypes.Dungeon, EncounterData.DungeonKind.DRAGON);
            ScreenManager screens = Manager<ScreenManager>();
            screens.ScreenObjectList = new List<GameObject>(new GameObject[Enum.GetValues(typeof(ScreenManager.Screen)).Length]);
            screens.ScreenObjectList[(int)ScreenManager.Screen.Town] = town.gameObject;
            screens.ScreenObjectList[(int)ScreenManager.Screen.WorldMap] = map.gameObject;
            return screens;
        }

        // The map tile a button of a map screen carries, with the animation it unlocks with.
        public static Grid2D Grid(UIWindow screen, string path, Grid2D.GridTypes type, EncounterData.DungeonKind dungeon)
        {
            GameObject button = screen.transform.Find(path).gameObject;
            Clips(Child(button, "Encounter"), "encounter");
            Grid2D grid = button.AddComponent<Grid2D>();
            grid.GridType = type;
            grid.Dungeon = dungeon;
            return grid;
        }

        // A signed-in Facebook user, as the share buttons need.
        public M3FacebookComm Facebook()
        {
            FB.Init(null);
            FB.Login("user_friends", null);
            return Manager<M3FacebookComm>();
        }

        public static NetworkComm.WWWCallInstance Call(FUNC_ID funcID)
        {
            return TableKit.TakeCalls().Single(c => c.FuncID == funcID);
        }
    }

    [Collection("Engine")]
    public class WindowTests : IDisposable
    {
        readonly WindowKit kit = new WindowKit();

        public void Dispose() { kit.Dispose(); }

        static UserData Player { get { return UserDataTable.Singleton.Player; } }

        // The daily booster the store sells, as its row comes in the full data.
        const string Booster = @"{'dataKind':15,'productId':'booster_1','productType':'BOOSTER','productIconName':'','name':'ITEM_BOOSTER','description':'',
  'rewardCoin':0,'rewardGem':0,'costCoin':0,'costGem':0,'costSocialPoint':0,'costRealCurrency':'0.99','rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':'','sale':false,
  'saleCostCoin':0,'saleCostGem':0,'saleCostSocialPoint':0,'saleCostRealCurrency':'0','startSalePeriod':'','endSalePeriod':'','endSalePeriodServerTime':'0'},
 ";

        // The main tutorial's second quest, open: the tutorial that leads from the town to the map.
        const string Tutorial1002 = @"{'dataKind':11,'id':'1002','type':'NONE','isTutorial':true,'isInteractive':false,'isStoryQuest':false,'titleId':'','descriptionId':'',
  'targetIcon':'','questGiverImage':'','destCondKind':'NONE','destCond':'','countCondKind':'NONE','countCond':0,'maxCountCond':0,'boolCondKind':'NONE','boolCond':false,
  'equestCond':'','isOpened':true,'isCleared':false,'getReward':false,'isNew':true,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchId':'','rewardHenchNumber':0,
  'rewardFormulaId':'','dialogId':[],'leftSpeakerImage':[],'rightSpeakerImage':[],'speakerSide':[]},
 ";

        static bool Shown(GameObject go) { return go.transform.localScale == Vector3.one; }

        // The options' logout, confirmed in the box, signs out of Facebook, forgets the
        // account and goes through scene "load" back to the login buttons.
        [Fact]
        public void WindowLogoutFromOptionsReturnsToTheLoginButtons()
        {
            // In town, the player's data is in.
            TableKit.LoadAllData();
            kit.Facebook();
            GameManager game = kit.Manager<GameManager>();
            UILoadingScreen loading = kit.LoadingScreen();
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            kit.Scene();
            kit.Hud();
            kit.Shut<UIStore>("UIStore");
            UIOptions options = kit.Options();
            SystemConfig.StoredUserID = "u1";
            SystemConfig.StoredServicePlatformID = "fb1";
            kit.Load();

            UIOptions.OpenUIForOptions();
            Assert.True(Shown(options.GetUIButton("button_LogOut").gameObject), kit.Log);
            kit.Click(options, "button_LogOut");
            Assert.True(box.IsOpened, kit.Log);
            Assert.Equal("127_DESCRIPTION", box.GetUILabel("Label_message").text);
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            kit.Frames(0.3f);

            Assert.False(FB.IsLoggedIn);
            Assert.Equal(string.Empty, SystemConfig.StoredUserID);
            Assert.Equal("load", Application.loadedLevelName);
            Assert.True(game.CurrentGameState == "PluginLoginState", game.CurrentGameState + "\n" + kit.Log);
            Assert.True(loading.GetUIWindow().IsOpened);
            Assert.False(Shown(loading.GetUIWindow().GetUIButton("Button_startGame").gameObject));
            Assert.True(Shown(loading.GetUIWindow().GetUIButton("Button_loginGuest").transform.parent.gameObject));
        }

        // Scene "main"'s options, laid out on its own UI layer beside scene
        // "load"'s, take their taps: the push switch turned off sends the setting with the token
        // the device registered, and the HUD's back button closes them.
        [Fact]
        public void WindowOptionsInMainSendThePushSwitchAndCloseOnBack()
        {
            TableKit.LoadAllData();
            kit.Messagebox<UIMessagebox>();
            kit.Scene();
            UIHUD hud = kit.Hud();
            kit.Navigation();
            kit.Shut<UIStore>("UIStore");
            UIOptions options = kit.Options();
            kit.Load();

            UIOptions.OpenUIForOptions();
            kit.Frames(0.3f);
            TableKit.TakeCalls();
            UICamera.Click(options.GetUICheckbox("checkbox_notification").gameObject);
            JsonData sent = TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_SET_SYSTEMINFO));
            Assert.False((bool)sent["usePush"]);
            Assert.Equal(GameServiceManager.Singleton.DeviceTokenForPushNotification, (string)sent["deviceToken"]);

            kit.Click(hud, "button_back");
            Assert.False(options.IsOpened, kit.Log);
        }

        // The HUD shows the player's data once it is loaded; from the town, the
        // navigation's world button tops up the random users, closes the navigation and changes
        // the screen to the world map.
        [Fact]
        public void WindowNavigationGoesFromTownToWorldMap()
        {
            TableKit.LoadAllData();
            WindowKit.Art();
            kit.Scene();
            UIHUD hud = kit.Hud();
            ScreenManager screens = kit.Map();
            UINavigation navigation = kit.Navigation();
            kit.Load();

            Assert.Equal(ScreenManager.Screen.Town, screens.currentScreen);
            Assert.True(UIWindow.GetUIWindowWithName("Town").IsOpened);
            Assert.Equal(Player.Coins.ToString(), hud.GetUILabel("label_basicCoin").text);
            Assert.Equal(Player.Gems.ToString(), hud.GetUILabel("label_premiumCoin").text);
            Assert.Equal(Player.Level.ToString(), hud.GetUILabel("label_level").text);
            Assert.Equal(Player.Stamina + "/" + Player.MaxStamina, hud.GetUILabel("label_staminaBalance").text);

            UIHUD.OpenUIsForTown();
            kit.Frames(0.5f);
            kit.Click(navigation, "button_world");
            kit.Frames(0.5f);

            Assert.True(screens.currentScreen == ScreenManager.Screen.WorldMap, screens.currentScreen + "\n" + kit.Log);
            Assert.Equal(ScreenManager.Screen.Town, screens.previousScreen);
            Assert.False(UIWindow.GetUIWindowWithName("Town").IsOpened);
            Assert.True(WorldMap.GetWorldMap().IsOpened);
            Assert.False(navigation.IsOpened);
            Assert.Equal(15, (int)TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_GET_RANDOMUSER))["userNumber"]);
        }

        // In the tutorial to the map, the navigation takes no tap but the world button's,
        // and that one only once the tutorial has pointed at it; then it goes to the world map and
        // the tutorial on to its next step. Its taps lead on through the dragon dungeon's zone and
        // subzone to the first stage, whose tap opens the friend picker; the tutorial's dialogs
        // show there, and the start button it points at then sends the battle's start.
        [Fact]
        public void WindowTutorialLetsOnlyItsButtonsThroughToTheFirstBattle()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':12,", Tutorial1002 + "{'dataKind':12,")
                .Replace("'costStamina':2,'isOpened':true,'isCleared':false,'isNew':true", "'costStamina':2,'isOpened':true,'isCleared':false,'isNew':false"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            ScreenManager screens = kit.Map();
            UINavigation navigation = kit.Navigation();
            kit.Window<UITutorialFocus>(UITutorialFocus.UIName, "focus/texture_focus").gameObject.AddComponent<UIPanel>();
            kit.Window<UITutorialArrow>("UITutorialArrow", "arrow/Sprite_arrow").gameObject.AddComponent<UIPanel>();
            Zone zone;
            Subzone subzone;
            DragonZone(out zone, out subzone);
            UITutorialDialog dialog = kit.Screen<UITutorialDialog>(UITutorialDialog.UIName, "Button_ok", "Label_questDialog", "Sprite_speakerLeft",
                "Sprite_speakerRight", "tail/Sprite_tail");
            UIFriendHench picker = kit.Window<UIFriendHench>("UIFriendHench", "button_start", "label_costStamina", "facebook/Button_facebookLink");
            WindowKit.Link(picker, "NoFriendsParent", "NoFriendSelectParent", "HenchInfo", "GridFriendList");
            WindowKit.Link(picker.HenchInfo, "henchName", "expSlider", "hpValue", "atkValue", "spdValue", "spcValue");
            picker.GridFriendList.gameObject.AddComponent<UIPanel>();
            picker.GridFriendList.gameObject.AddComponent<UIScrollView>();
            picker.PrefabSlotFriendInfo = kit.Prefab("button_slot");
            WindowKit.Link(picker.PrefabSlotFriendInfo.AddComponent<SlotFriendInfo>(), "LabelFriendName", "LabelFriendLevel", "SpriteFriendHench", "SpriteFavorite",
                "RewardInfo", "sprite_backCheck");
            picker.PrefabSlotFriendInfo.AddComponent<UIToggle>();
            kit.Load();
            EncounterQuestDataTable.Singleton.Find("10101").HasShownDialog = true;
            MainTutorialManager tutorial = MainTutorialManager.Singleton;
            Assert.IsType<EmptyState>(tutorial.CurrentState);

            // As GameManager starts the tutorial on entering the town.
            tutorial.ProcessTutorial();
            Assert.IsType<Tutorial_1002.Tutorial_1002_Start>(tutorial.CurrentState);
            UIHUD.OpenUIsForTown();
            kit.Frames(0.5f);
            // Not yet pointed at, the world button does nothing; nor does the campus button, which
            // this tutorial leaves shown, before or after.
            kit.Click(navigation, "button_world");
            kit.Click(navigation, "button_01Campus");
            kit.Frames(1f);
            kit.Click(navigation, "button_01Campus");
            kit.Frames(0.5f);
            Assert.True(screens.currentScreen == ScreenManager.Screen.Town, screens.currentScreen + "\n" + kit.Log);
            Assert.IsType<Tutorial_1002.Tutorial_1002_Start>(tutorial.CurrentState);

            kit.Click(navigation, "button_world");
            kit.Frames(0.5f);
            Assert.True(screens.currentScreen == ScreenManager.Screen.WorldMap, screens.currentScreen + "\n" + kit.Log);
            Assert.IsType<Tutorial_1002.Tutorial_1002_01>(tutorial.CurrentState);

            kit.Click(WorldMap.GetWorldMap(), "button_DRAGON");
            kit.Frames(1f);
            kit.Click(zone, "button_1");
            kit.Frames(1f);
            kit.Click(subzone, "button_1");
            kit.Frames(2f);
            Assert.True(picker.IsOpened, kit.Log);
            Assert.Equal("TUTORIAL_QUEST_1002_01", dialog.GetUILabel("Label_questDialog").text);
            kit.Click(dialog, "Button_ok");
            kit.Click(dialog, "Button_ok");
            kit.Frames(1f);
            kit.Click(picker, "button_start");
            Assert.Equal("10101", (string)TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_START_BATTLE))["id"]);

            // The battle lost, as the result scene reports it, the stage's tap shows the dialogs again.
            picker.Close();
            tutorial.OnRequestBattleResult("10101", false);
            kit.Frames(1f);
            kit.Click(subzone, "button_1");
            kit.Frames(2f);
            Assert.True(dialog.IsOpened, kit.Log);
            Assert.Equal("TUTORIAL_QUEST_1002_01", dialog.GetUILabel("Label_questDialog").text);
        }

        // With no tutorial running, the store opened on its coin tab, as the HUD's coin
        // button opens it, lists the coin item at its price; a tap on it asks in the box, and yes
        // sends its purchase.
        [Fact]
        public void WindowStoreCoinTapSendsThePurchase()
        {
            TableKit.LoadAllData();
            WindowKit.Art();
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            kit.Scene();
            kit.Hud();
            UIStore store = kit.Window<UIStore>("UIStore", "henchSale/Label_henchSale", "formulaSale/Label_formulaSale", "coinSale/Label_coinSale",
                "gemSale/Label_gemSale", "Label_Count", "checkbox_coin");
            store.coinToggle = store.transform.Find("checkbox_coin").GetComponent<UIToggle>();
            store.GridStoreItemsList = WindowKit.Child(store.gameObject, "grid").AddComponent<UIGrid>();
            store.buyWindowPanel = WindowKit.Child(store.gameObject, "buyWindow").AddComponent<UIPanel>();
            store.prefabStoreItem = kit.Prefab("button_item");
            WindowKit.Link(store.prefabStoreItem.AddComponent<UIButtonItemSlot>(), "item_name", "item_explanation", "item_cost", "item_image",
                "item_Contentsimage", "sprite_costkind", "sprite_mark", "sale", "label_saleCost", "sprite_saleCostKind");
            kit.Load();

            UIStore.OpenUIForStore(UIStore.TransactionType.COIN);
            kit.Frames(0.3f);
            Assert.True(store.IsOpened, kit.Log);
            UIButtonItemSlot coin = store.GridStoreItemsList.GetComponentsInChildren<UIButtonItemSlot>().Single();
            Assert.Equal("coin_1000", coin.ID);
            Assert.Equal("7", coin.item_cost.text);

            kit.Click(store, coin.name);
            Assert.True(box.IsOpened, kit.Log);
            Assert.Equal("14_DESCRIPTION", box.GetUILabel("Label_message").text);
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            JsonData request = TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE));
            Assert.Equal("coin_1000", (string)request["productId"]);
            Assert.Equal(1, (int)request["numberToBuy"]);
        }

        // The team edit, opened from the town where the team view shows the player's team,
        // shows that team; a tap on another team with a leader shows that team and sends
        // SELECT_TEAM, whose answer makes it the player's team.
        [Fact]
        public void WindowTeamChoiceSelectsTheTeam()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':10,", "{'dataKind':9,'id':'2','member1Id':'h2','member2Id':''},\n {'dataKind':10,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            ScreenManager screens = kit.Map();
            kit.Shut<UIStore>("UIStore");
            // The town's team view, shown from the start.
            UIHenchView view = kit.HenchView();
            view.OpenedInScene = true;
            UITeam team = kit.Window<UITeam>("UITeam", "checkbox_team1", "checkbox_team2");
            UITeamInfo info = WindowKit.Child(team.gameObject, "info").AddComponent<UITeamInfo>();
            WindowKit.Link(info, "LabelHP");
            UITeamSPCAbility abilities = WindowKit.Child(team.gameObject, "abilities").AddComponent<UITeamSPCAbility>();
            WindowKit.Link(abilities, "button_PW1", "button_PW2", "button_SKL1", "button_SKL2", "button_SKL3");
            foreach (UIButton button in abilities.GetComponentsInChildren<UIButton>(true))
            {
                foreach (string part in new[] { "sprite_SPC", "sprite_runetype", "label_cast_value" }) WindowKit.Widget(button.gameObject, part);
            }
            WindowKit.Link(WindowKit.Child(team.gameObject, "difference").AddComponent<UITeamInfoDifference>(), "LabelHPDifference", "LabelATKDifference",
                "LabelSPDDifference", "LabelSPCDifference", "fr_HP", "fr_ATK", "fr_SPC", "fr_SPD");
            kit.Load();
            kit.Frames(0.2f);
            Assert.Equal(HenchUserDataTable.Singleton.Find("h1").Name, view.GetUILabel("label_leadHenchInfo").text);

            // As a quest's way to the team edit opens it.
            screens.JumpToTeamEdit(true);
            kit.Frames(0.2f);
            Assert.True(team.IsOpened, kit.Log);
            Assert.Equal(ScreenManager.Screen.TeamEdit, screens.currentScreen);
            Assert.Equal(HenchTeamDataTable.Singleton.Find("1").HP.ToString(), info.LabelHP.text);

            UICamera.Click(team.GetUICheckbox("checkbox_team2").gameObject);
            kit.Frames(0.2f);
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_SELECT_TEAM);
            Assert.Equal("2", (string)TableKit.Body(call)["id"]);
            Assert.Equal(HenchTeamDataTable.Singleton.Find("2").HP.ToString(), info.LabelHP.text);
            Assert.Equal(HenchUserDataTable.Singleton.Find("h2").Name, view.GetUILabel("label_leadHenchInfo").text);

            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("{'id':'2'}"));
            Assert.Equal("2", Player.TeamID);
            Assert.Equal("2", HenchTeamDataTable.Singleton.CurTeamData.ID);
        }

        // The map with the dragon dungeon's zone and first subzone, laid out as their bundles spawn
        // them, and the friend picker; the first stage open and seen already, so no unlock plays on
        // the way.
        ScreenManager DragonSubzone(out Zone zone, out Subzone subzone, out UIWindow friendPicker)
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("'costStamina':2,'isOpened':true,'isCleared':false,'isNew':true",
                "'costStamina':2,'isOpened':true,'isCleared':false,'isNew':false"));
            kit.Scene();
            ScreenManager screens = kit.Map();
            DragonZone(out zone, out subzone);
            friendPicker = kit.Window<UIWindow>("UIFriendHench");
            WindowKit.Art();
            kit.Load();
            return screens;
        }

        // The dragon dungeon's zone and first subzone, laid out as their bundles spawn them.
        void DragonZone(out Zone zone, out Subzone subzone)
        {
            zone = kit.Screen<Zone>("DRAGON", "button_1");
            zone.Dungeon = EncounterData.DungeonKind.DRAGON;
            WindowKit.Grid(zone, "button_1", Grid2D.GridTypes.Zone, EncounterData.DungeonKind.DRAGON);
            subzone = kit.Screen<Subzone>("DRAGON_01", "stages/button_1");
            subzone.Dungeon = EncounterData.DungeonKind.DRAGON;
            subzone.ZoneID = 1;
            WindowKit.Grid(subzone, "stages/button_1", Grid2D.GridTypes.Subzone, EncounterData.DungeonKind.DRAGON);
        }

        // From the world map a dungeon's zone, then its first subzone, where the leader
        // stands on the stage played last; tapping that stage picks it for the battle and opens
        // the friend picker. Entering the subzone checks the quest to reach it.
        [Fact]
        public void WindowWorldMapZoneSubzoneSelectsTheStage()
        {
            Zone zone;
            Subzone subzone;
            UIWindow friendPicker;
            ScreenManager screens = DragonSubzone(out zone, out subzone, out friendPicker);
            // The stage played last, as a finished battle leaves it, and its quest's dialog seen.
            EncounterData stage = EncounterDataTable.Singleton.Find("10101");
            EncounterDataTable.Singleton.PreviouslySubzoneToPlay = stage;
            EncounterQuestDataTable.Singleton.Find("10101").HasShownDialog = true;

            screens.changeScreen(ScreenManager.Screen.WorldMap);
            kit.Frames(0.5f);
            kit.Click(WorldMap.GetWorldMap(), "button_DRAGON");
            kit.Frames(0.5f);
            Assert.True(screens.currentScreen == ScreenManager.Screen.DragonZone, screens.currentScreen + "\n" + kit.Log);
            Assert.True(zone.IsOpened);
            Assert.False(WorldMap.GetWorldMap().IsOpened);

            kit.Click(zone, "button_1");
            kit.Frames(0.5f);
            Assert.True(screens.currentScreen == ScreenManager.Screen.SubZone, screens.currentScreen + "\n" + kit.Log);
            Assert.Equal(ScreenManager.Screen.DragonZone, screens.previousScreen);
            Assert.True(subzone.IsOpened);
            Assert.False(zone.IsOpened);
            Assert.Equal("1001", (string)TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_CHECK_QUEST))["id"]);

            kit.Click(subzone, "button_1");
            Assert.Same(stage, EncounterDataTable.Singleton.SubzoneToPlay);
            Assert.True(friendPicker.IsOpened, kit.Log);
        }

        // On a first visit: no leader stands in the subzone yet, so the first tap on a
        // stage drops it there with its effect, then picks the stage and opens the friend picker.
        [Fact]
        public void WindowFirstStageTapDropsTheLeaderAndSelectsTheStage()
        {
            Zone zone;
            Subzone subzone;
            UIWindow friendPicker;
            ScreenManager screens = DragonSubzone(out zone, out subzone, out friendPicker);
            // No stage played yet, and the first stage's quest dialog seen.
            EncounterDataTable.Singleton.PreviouslySubzoneToPlay = null;
            EncounterQuestDataTable.Singleton.Find("10101").HasShownDialog = true;
            screens.changeScreen(ScreenManager.Screen.DragonZone);
            kit.Frames(0.5f);
            kit.Click(zone, "button_1");
            kit.Frames(0.5f);
            Assert.True(subzone.IsOpened, kit.Log);

            kit.Click(subzone, "button_1");
            Assert.True(subzone.IsMovingGamePiece);
            kit.Frames(1f);

            Assert.False(subzone.IsMovingGamePiece, kit.Log);
            Assert.Same(EncounterDataTable.Singleton.Find("10101"), EncounterDataTable.Singleton.SubzoneToPlay);
            Assert.True(friendPicker.IsOpened, kit.Log);
            Transform piece = subzone.GetUIButton("button_1").transform.parent.Find("101");
            Assert.True(piece != null && piece.localScale == Vector3.one, kit.Log);
        }

        // The world map's event dungeon button spawns the event dungeon's zone
        // from its bundle, which lays out its open subzone's button as it is enabled, with the
        // time left and the name, and opens it.
        [Fact]
        public void WindowEventDungeonZoneSpawnsWithItsSubzoneLabels()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':26,'filename':'henchs/101'",
                "{'dataKind':26,'filename':'zones/SPECIAL','filenamein':'','version':1,'size':4096},{'dataKind':26,'filename':'henchs/101'"));
            kit.Scene();
            ScreenManager screens = kit.Map();
            WindowKit.Widget(screens.ScreenObjectList[(int)ScreenManager.Screen.WorldMap], "button_SPECIAL");
            // The zone as its bundle holds it, a screen of the scene's UI layer, left in its pool.
            GameObject prefab = kit.Prefab("SPECIAL");
            prefab.layer = LayerMask.NameToLayer("ui");
            Zone special = prefab.AddComponent<Zone>();
            prefab.AddComponent<UIPanel>();
            prefab.AddComponent<UIPanelFader>();
            special.Dungeon = EncounterData.DungeonKind.SPECIAL;
            WindowKit.Child(prefab, "grid").AddComponent<UIGrid>();
            WindowKit.Widget(prefab, "grid/button_1/info/label_leftTime");
            special.SubzoneButtons.Add(WindowKit.Widget(prefab, "grid/button_1").GetComponent<UIButton>());
            WindowKit.Widget(prefab, "grid/button_1/info/label_name");
            PoolManager.Pools[AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_ZONE)].CreatePrefabPool(new PrefabPool(prefab.transform) { preloadAmount = 0 });
            kit.Load();

            screens.changeScreen(ScreenManager.Screen.WorldMap);
            kit.Frames(0.5f);
            kit.Click(WorldMap.GetWorldMap(), "button_SPECIAL");
            kit.Frames(0.5f);
            Zone zone = Zone.GetZone(EncounterData.DungeonKind.SPECIAL);
            Assert.True(screens.currentScreen == ScreenManager.Screen.SpecialZone && zone.IsOpened, kit.Log);
            Assert.False(kit.Log.Contains("Exception"), kit.Log);
            Assert.Equal("0 Days : 02 Hours : 00 Mins LEFT", zone.GetUILabel("label_leftTime").text);
            Assert.Equal(LocalizeUILabel.Get("SPECIALZONE_901", "SPECIALZONE"), zone.GetUILabel("label_name").text);
        }

        // The level-up popup shows the new level and the share reward; sharing on Facebook
        // asks for the reward once, and its answer pays it.
        [Fact]
        public void WindowLevelupShareEarnsTheSocialReward()
        {
            TableKit.LoadAllData();
            kit.Facebook();
            UILevelup levelup = kit.Window<UILevelup>("UILevelUp", "Label_level", "Label_title", "reward/Label_socialReward", "Sprite_socialReward",
                "Button_Tap", "Button_postFacebook");
            kit.Load();

            // As the battle result shows it.
            levelup.setUserLevel(8, UILevelup.FOROPEN.PVE);
            levelup.Open(false);
            Assert.True(levelup.IsOpened, kit.Log);
            Assert.Equal("8", levelup.GetUILabel("Label_level").text);
            Assert.Equal(SystemConfig.SOCIAL_REWARD_COIN.ToString(), levelup.GetUILabel("Label_socialReward").text);
            GameObject reward = levelup.GetUILabel("Label_socialReward").transform.parent.gameObject;
            Assert.True(Shown(reward));

            NetworkComm.WWWCallInstance call = AskShareReward(levelup);
            Assert.False(Shown(reward));
            PayShareReward(call);
        }

        // The share button tapped asks once for the reward of a Facebook post.
        NetworkComm.WWWCallInstance AskShareReward(UIWindow window)
        {
            kit.Click(window, "Button_postFacebook");
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_GET_SOCIAL_REWARD);
            Assert.Equal(SocialRewardKind.RewardCoin_Facebook_Post.ToString(), (string)TableKit.Body(call)["rewardType"]);
            Assert.False(Player.OkToSocialReward);
            return call;
        }

        // The reward's answer pays it, with its toast.
        void PayShareReward(NetworkComm.WWWCallInstance call)
        {
            int coins = Player.Coins;
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("{'rewardCoin':5000,'rewardGem':0,'rewardSocialPoint':0}"));
            Assert.Equal(coins + 5000, Player.Coins);
            Assert.Contains("Toast: 100_DESCRIPTION", kit.Log);
        }

        // A hench newly made by evolving shows with its share button; sharing it asks for
        // the social reward, and its answer pays it.
        [Fact]
        public void WindowNewHenchShareEarnsTheSocialReward()
        {
            TableKit.LoadAllData();
            kit.Facebook();
            kit.Scene();
            UIHenchInfo info = kit.Window<UIHenchInfo>("UIHenchInfo", "label_henchNameBottom", "button_detectFullscreenPress", "Button_postFacebook",
                "reward/Label_socialReward", "Sprite_socialReward");
            info.ParentNewHench = WindowKit.Child(info.gameObject, "newHench");
            UIBasicHenchInfo basic = WindowKit.Child(info.gameObject, "basic").AddComponent<UIBasicHenchInfo>();
            basic.henchName = WindowKit.Child(basic.gameObject, "name").AddComponent<UILabel>();
            basic.expSlider = WindowKit.Child(basic.gameObject, "exp").AddComponent<UISlider>();
            basic.hpValue = WindowKit.Child(basic.gameObject, "hp").AddComponent<UILabel>();
            basic.atkValue = WindowKit.Child(basic.gameObject, "atk").AddComponent<UILabel>();
            basic.spdValue = WindowKit.Child(basic.gameObject, "spd").AddComponent<UILabel>();
            basic.spcValue = WindowKit.Child(basic.gameObject, "spc").AddComponent<UILabel>();
            info.BasicHenchInfo = basic;
            kit.Load();

            // As the evolve result shows the new hench.
            HenchUserData hench = HenchUserDataTable.Singleton.Find("h2");
            info.SetInfo(hench, UIHenchInfo.UIHenchInfoFor.FOR_EVOLVE);
            info.Open(false);
            Assert.True(info.IsOpened, kit.Log);
            Assert.Equal(hench.Name, info.GetUILabel("label_henchNameBottom").text);
            Assert.Equal(hench.HP.ToString(), basic.hpValue.text);
            Assert.True(Shown(info.ParentNewHench) && Shown(info.GetUIButton("Button_postFacebook").gameObject));

            PayShareReward(AskShareReward(info));
        }

        // The daily reward window marks the days logged in; OK pays today's reward and
        // opens the stamina gifts waiting in the mail.
        [Fact]
        public void WindowDailyRewardPaysTodayAndOpensTheStaminaGifts()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("'loginDay':3", "'loginDay':2").Replace("{'dataKind':16,", Booster + "{'dataKind':16,")
                .Replace("{'dataKind':23,'loginDay':2,'rewardCoin':200,'rewardGem':1}", "{'dataKind':23,'loginDay':1,'rewardCoin':100,'rewardGem':0},"
                    + "{'dataKind':23,'loginDay':2,'rewardCoin':200,'rewardGem':1},{'dataKind':23,'loginDay':3,'rewardCoin':300,'rewardGem':0}"));
            kit.Scene();
            UIWindow staminaGifts = kit.Window<UIWindow>("UINoticeStamina");
            UIDailyRewards daily = kit.DailyRewards(3);
            List<UIDailyRewardSlot> slots = daily.GridRewards.GetComponentsInChildren<UIDailyRewardSlot>(true).ToList();
            kit.Load();

            // As GameManager opens it on the first entry to the main scene.
            UIWindow.GetUIWindowWithName("UIDailyRewards").Open(true);
            Assert.True(daily.IsOpened, kit.Log);
            Assert.Equal("300", slots[2].label_unclaimeAmount.text);
            Assert.True(Shown(slots[1].claime) && !Shown(slots[1].unclaime));
            Assert.True(Shown(slots[2].unclaime) && !Shown(slots[2].claime));
            Assert.True(Shown(daily.nonBoosterUser) && !Shown(daily.boosterUser));

            int coins = Player.Coins, gems = Player.Gems;
            kit.Click(daily, "button_OK");
            Assert.Equal(coins + 200, Player.Coins);
            Assert.Equal(gems + 1, Player.Gems);
            Assert.False(daily.IsOpened);
            Assert.True(staminaGifts.IsOpened, kit.Log);
        }

        // The battle helper, for a player who has bought the sale pack, shows the helper
        // and not the pack; the HUD's back button closes it.
        [Fact]
        public void WindowBattleHelperShowsTheHelperAndClosesOnBack()
        {
            TableKit.LoadAllData();
            Player.isBoughtPack1 = true;
            WindowKit.Art();
            kit.Scene();
            UIHUD hud = kit.Hud();
            kit.Shut<UIStore>("UIStore");
            UIBattleHelper helper = kit.Window<UIBattleHelper>("UIBattleHelper", "button_goFusion", "button_goRandom", "button_goEvolution", "button_goFormula",
                "Button_sale");
            helper.helperArea = WindowKit.Child(helper.gameObject, "helper");
            helper.saleArea = WindowKit.Child(helper.gameObject, "sale");
            kit.Load();

            // Opened from the scene (no code in the tree opens it).
            helper.Open(false);
            Assert.True(Shown(helper.helperArea) && !Shown(helper.saleArea), kit.Log);
            Assert.Equal(UIBattleHelper.byOpen.ENCOUNTER, helper.byWindowOpen);

            kit.Click(hud, "button_back");
            Assert.False(helper.IsOpened, kit.Log);
        }

        // With billing holding the products: the battle's gem store, opened as
        // the retry box's yes opens it, lists its gem item, and a tap on it reaches billing, which
        // answers unpaid; the battle helper, opened again until its sale comes up (three times in
        // ten, drawn from the clock's millisecond), shows the sale pack.
        [Fact]
        public void WindowGemStoreAndHelperSaleWithBillingReady()
        {
            List<GoogleProductTemplate> products = AndroidInAppPurchaseManager.instance.inventory.products;
            products.AddRange(new[] { "gem_10", "gift_02" }.Select(sku => new GoogleProductTemplate { SKU = sku, price = "$0.99", priceCurrencyCode = "USD" }));
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':16,", Booster.Replace("booster_1", "gem_10").Replace("BOOSTER", "GEM")
                + Booster.Replace("booster_1", "gift_02").Replace("BOOSTER", "GIFT").Replace("'rewardCoin':0", "'rewardCoin':500") + "{'dataKind':16,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            UIGemStore gems = kit.Window<UIGemStore>("UIGemStore", "button_back", "Label_gemcount", "button_item01/sale", "Label_cost_01", "Label_name_01",
                "Label_salecost_01");
            UIBattleHelper helper = kit.Window<UIBattleHelper>("UIBattleHelper", "Label_salePrice", "Label_coinCount", "Label_gemCount");
            helper.helperArea = WindowKit.Child(helper.gameObject, "helper");
            helper.saleArea = WindowKit.Child(helper.gameObject, "sale");
            kit.Load();
            products.Clear();
            Assert.True(IAPManager.Singleton.CanPurchase, kit.Log);

            gems.Open();
            Assert.Equal("gem_10", gems.GetUILabel("Label_name_01").text);
            Assert.Equal(Player.Gems.ToString(), gems.GetUILabel("Label_gemcount").text);
            kit.Click(gems, "button_item01");
            Assert.Contains("Failed to purchase with Message: Billing unavailable", kit.Log);

            for (int i = 0; i < 100 && !Shown(helper.saleArea); i++)
            {
                System.Threading.Thread.Sleep(2);
                helper.Close();
                helper.Open(false);
            }
            Assert.True(Shown(helper.saleArea) && !Shown(helper.helperArea), kit.Log);
            Assert.Equal("500", helper.GetUILabel("Label_coinCount").text);
        }

        // A hench slot as the windows hold it, with the parts its states draw.
        static UIButtonHenchSlot Slot(GameObject parent, string name)
        {
            UIButtonHenchSlot slot = WindowKit.Widget(parent, name).AddComponent<UIButtonHenchSlot>();
            WindowKit.Link(slot, "ButtonHench", "SpriteEmptyBackground", "SpriteMaskForeground", "LabelSlotText", "LabelNotice", "SpriteHench", "SpriteHenchRace");
            return slot;
        }

        // The fusion, given its base as the stable gives it, opens the material selector,
        // which lists the player's ordinary henches; both ticked and taken back to the fusion, its
        // fuse button sends REQUEST_FUSERESULT for them.
        [Fact]
        public void WindowFusionSelectorTicksTwoHenchesAndFusesThem()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':9,", "{'dataKind':8,'customId':'h3','henchId':'101','level':1,'xp':0,'xpStart':0,'xpEnd':100,"
                + "'hp':120,'att':20,'speed':10,'special':8,'isFavorite':false},\n {'dataKind':9,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            kit.Shut<UIStore>("UIStore");
            kit.Shut<UITeam>("UITeam");
            UIFusion fusion = kit.Window<UIFusion>("UIFusion", "button_selectHenches", "button_fuse");
            WindowKit.Link(fusion, "LabelCost", "SpriteCost", "LabelEXPGaining", "ParentHenchBasicInfo", "ParentNoHenchInfo");
            WindowKit.Link(WindowKit.Child(fusion.gameObject, "basic").AddComponent<UIBasicHenchInfo>(), "henchName", "expSlider", "hpValue", "atkValue", "spdValue", "spcValue");
            string[] races = { "dragon", "devil", "nature", "aqua", "elemental", "machine", "all" };
            UIMultipleHenchSelector selector = kit.Window<UIMultipleHenchSelector>("UIFuseHenchSelector",
                races.Select(race => "checkbox_category_" + race).Concat(new[] { "button_processHench" }).ToArray());
            WindowKit.Widget(selector.gameObject, "checkbox_category_all").GetComponent<UIToggle>().value = true;
            selector.GridHenchList = WindowKit.Child(selector.gameObject, "grid").AddComponent<UIGrid>();
            selector.GridHenchList.gameObject.AddComponent<UIPanel>();
            selector.PrefabCheckboxHench = kit.Prefab("checkbox_hench");
            Slot(selector.PrefabCheckboxHench, "button_henchSlot");
            selector.btnHenchSlot = Enumerable.Range(1, 6).Select(i => Slot(selector.gameObject, "button_henchSlot_Hench" + i)).ToArray();
            for (int i = 1; i <= 6; i++) Slot(fusion.gameObject, "button_henchSlot_Hench" + i);
            kit.Load();

            fusion.SetBaseHenchForFusion(HenchUserDataTable.Singleton.Find("h1"));
            fusion.Open();
            kit.Click(fusion, "button_selectHenches");
            kit.Frames(0.5f);
            Assert.True(selector.IsOpened, kit.Log);
            foreach (UIToggle row in selector.GridHenchList.GetComponentsInChildren<UIToggle>()) UICamera.Click(row.gameObject);
            kit.Click(selector, "button_processHench");
            Assert.True(fusion.IsOpened, kit.Log);

            kit.Click(fusion, "button_fuse");
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_REQUEST_FUSERESULT);
            Assert.Equal("h1", call.Input.GetParam<string>("baseCustomId"));
            Assert.Equal(new[] { "h2", "h3" }, call.Input.GetParam<string[]>("material").OrderBy(id => id));
        }

        // The navigation's arena button asks for opponents; the only one sent has one
        // hench, and the arena opens against him with his second slot empty.
        [Fact]
        public void WindowArenaOpensAgainstAnOpponentWithOneHench()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':10,", "{'dataKind':9,'id':'6','member1Id':'h1','member2Id':''},\n {'dataKind':10,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            kit.Map();
            UINavigation navigation = kit.Navigation();
            kit.Shut<UITeam>("UITeam");
            kit.HenchView();
            UIArena arena = kit.Window<UIArena>("UIArena", "label_body_title", "label_popup_level", "progressbar_user", "label_Stats_rank",
                "label_Stats_username", "label_user_level", "label_body_rcp", "label_body_lcp", "label_body_friendranking", "label_body_globalranking",
                "label_powerrating", "label_opp_rank", "label_opp_name", "label_opp_powerrating", "label_body_opp_gold", "label_body_opp_cp",
                "label_enemy_level", "sprite_mainSkill1", "sprite_mainSkill2", "sprite_mainBomb", "sprite_subSkill1", "sprite_subBomb",
                "checkbox_Stats", "checkbox_Challenger");
            WindowKit.Link(arena, "gridFriendList", "gridRewardList", "arenaHenchView");
            WindowKit.Link(arena.arenaHenchView, "CameraForUI3DHench", "ParentMainHench", "ParentSubHench", "ParentOppMainHench", "ParentOppSubHench");
            UIButtonHenchSlot[] slots = new[] { "HenchMain", "HenchSub", "oppHenchMain", "oppHenchSub" }.Select(n => Slot(arena.gameObject, "button_henchSlot_" + n)).ToArray();
            kit.Load();

            // In town, as the town's menu opens it.
            navigation.Open(false);
            kit.Frames(0.5f);
            kit.Click(navigation, "button_arena");
            NetworkComm.WWWCallInstance call = TableKit.TakeCalls().First(c => c.FuncID == FUNC_ID.FN_ID_GET_PVPOPPONENT);
            JsonData rival = TableKit.Json(TableKit.AllRows).Cast<JsonData>().Single(row => (int)row["dataKind"] == 13);
            rival["rewardCoin"] = 300;
            rival["rewardCp"] = 4;
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("[" + rival.ToJson() + "]"));
            kit.Frames(1f);

            Assert.True(arena.IsOpened, kit.Log);
            Assert.Equal("Stranger", arena.GetUILabel("label_opp_name").text);
            Assert.Equal(UIButtonHenchSlot.Type.IsFilled, slots[2].slotType);
            Assert.Equal("102", slots[2].HenchID);
            Assert.Equal(UIButtonHenchSlot.Type.IsEmpty, slots[3].slotType);
        }

        // The social window, opened from the town's navigation: a friend's favourite
        // switch sends SET_FAVORITE_FRIEND for that friend, the answer turns his flag over and the
        // switch shows it; the HUD's back button closes the window.
        [Fact]
        public void WindowFriendFavouriteSwitchSendsItsFriendAndBackCloses()
        {
            TableKit.LoadAllData();
            WindowKit.Art();
            kit.Scene();
            UIHUD hud = kit.Hud();
            kit.Map();
            UINavigation navigation = kit.Navigation();
            foreach (string shut in new[] { "UIStore", "UIQuestLog", "UIOptions", "UIMail", "UIEvent", "UIDailyMission" })
            {
                kit.Shut<UIWindow>(shut);
            }
            UIFriends friends = kit.Window<UIFriends>("UIFriends");
            friends.GridFriendList = WindowKit.Child(friends.gameObject, "friends").AddComponent<UIGrid>();
            friends.GridSearchUserList = WindowKit.Child(friends.gameObject, "users").AddComponent<UIGrid>();
            friends.PrefabSlotFriend = kit.Prefab("button_friend");
            UISocialSlotFriend slot = friends.PrefabSlotFriend.AddComponent<UISocialSlotFriend>();
            WindowKit.Link(slot, "labelUserName", "labelGuildName", "labelLevel", "labelLastLogged", "spriteAvatar", "spriteFacebook", "objSendStamina");
            slot.objFavFriend = WindowKit.Widget(friends.PrefabSlotFriend, "checkbox_fav");
            friends.PrefabSlotSearchUser = kit.Prefab("user");
            WindowKit.Link(friends.PrefabSlotSearchUser.AddComponent<UISocialSearchUser>(), "labelLevel", "labelUserName", "spriteAvatar", "objInviteBtn");
            kit.Load();

            UIHUD.OpenUIsForTown();
            kit.Frames(0.5f);
            kit.Click(navigation, "button_03Social");
            UIToggle favourite = friends.GetUICheckbox("checkbox_fav1");
            Assert.True(favourite != null && !favourite.value, kit.Log);
            UICamera.Click(favourite.gameObject);
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_SET_FAVORITEFRIEND);
            Assert.Equal("f1", (string)TableKit.Body(call)["userId"]);

            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("{'userId':'f1'}"));
            Assert.True(FriendDataTable.Singleton.Find("f1").IsFavorite);
            Assert.True(favourite.value);

            kit.Click(hud, "button_back");
            Assert.False(friends.IsOpened, kit.Log);
            Assert.True(navigation.IsOpened);
        }

        // A request that fails in transport brings up the reload box; yes reloads the game
        // through scene "load"; on the next failure the back key answers no, which quits.
        [Fact]
        public void WindowFailedRequestOffersReloadOrQuit()
        {
            GameManager game = kit.Manager<GameManager>();
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            kit.Load();
            TableKit.Net.SERVER_URL = "game://localhost/m3/";

            Fail();
            Assert.True(box.IsOpened, kit.Log);
            Assert.Equal("5_DESCRIPTION", box.GetUILabel("Label_message").text);
            Assert.Equal("5_YES", box.GetUILabel("Label_textyes", box.GetUIButton("button_yes").transform).text);
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            kit.Frames(0.3f);
            Assert.Equal("ReadyToReloadGameState", game.CurrentGameState);
            Assert.Equal("load", Application.loadedLevelName);
            Assert.False(box.IsOpened);

            Fail();
            kit.Frames(0.3f);
            kit.BackKey();
            kit.Frames(0.1f);
            Assert.True(Engine.HasQuit, kit.Log);
        }

        // With the server stopped nothing answers on its port: the box for a dead network
        // comes up instead of the reload box, and its only button quits.
        [Fact]
        public void WindowStoppedServerShowsTheDeadNetworkBox()
        {
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            kit.Load();
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            server.Stop();
            TableKit.Net.SERVER_URL = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/m3/";

            Fail();
            Assert.True(box.IsOpened, kit.Log);
            Assert.Equal("2_DESCRIPTION", box.GetUILabel("Label_message").text);
            Assert.Equal("0_QUIT", box.GetUILabel("Label_textok", box.GetUIButton("button_ok").transform).text);
            kit.Frames(0.3f);
            kit.Click(box, "button_ok");
            kit.Frames(0.1f);
            Assert.True(Engine.HasQuit, kit.Log);
        }

        // A request sent and its transport failure relayed, as NetworkComm.Update relays it.
        void Fail()
        {
            Assert.True(ClientNetwork.UPDATE_USERINFO(new RuleProbe()));
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_GET_USER);
            Assert.True(Engine.RunUntil(() => call.GotServerResponse, 5f), kit.Log);
            call.RelayServerResponse();
        }

        // On the first start, a tap on the guest button of the loading screen, shown as its
        // scene lays it out and never opened by the game, starts the login.
        [Fact]
        public void WindowFirstStartGuestTapSendsTheLogin()
        {
            GameManager game = kit.Manager<GameManager>();
            UILoadingScreen loading = kit.LoadingScreen();
            kit.Window<UIGameService>("UIGameService");
            kit.Messagebox<UIMessagebox>();
            TableKit.Net.IsConnectedToServer = true;
            kit.Load();
            Assert.True(game.CurrentGameState == "PluginLoginState", game.CurrentGameState + "\n" + kit.Log);

            kit.Click(loading.GetUIWindow(), "Button_loginGuest");
            kit.Frames(0.1f);
            Assert.True(game.CurrentGameState == "LoginState", game.CurrentGameState + "\n" + kit.Log);
            Assert.NotNull(WindowKit.Call(FUNC_ID.FN_ID_LOGIN_USER));
        }

        // The stable as its scene lays it out: the race filter and the level sort over the list of
        // the player's henches, and the chosen hench's info, favourite switch, sell button and
        // skills; opened as the campus opens it, where an ordinary hench sells too.
        UIStable Stable()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':19,", "{'dataKind':19,'rarity':'common','basePrice':50,'pricePerLevel':10},\n {'dataKind':19,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            UIHenchView view = kit.HenchView();
            foreach (string kind in Enum.GetNames(typeof(UIHenchView.HenchViewKind)))
            {
                view.HenchViewAnimClip.Add(new AnimationClip { name = kind });
                view.HenchViewAnimSpeed.Add(1);
                view.GetComponent<Animation>().clip = view.HenchViewAnimClip.Last();
                view.GetComponent<Animation>().Play();
            }
            kit.Shut<UIStore>("UIStore");
            kit.Messagebox<UIMessagebox>();
            string[] skill = { "label_skill1_name", "label_skill1_desc", "sprite_icon", "sprite_frame1" };
            UIStable stable = kit.Window<UIStable>("UIStable", new[] { "01dragon", "02devil", "03nature", "04aqua", "05elemental", "06machine", "07all" }
                .Select(race => "checkbox_" + race).Concat(new[] { "label_stableTitle", "label_nohench", "label_capacity", "checkbox_favoriteHench", "button_sellHench",
                "button_henchInfoSelectHench", "button_skillInfo", "sprite_cast_runetype", "button_SpecialRune/label_specialRune_name",
                "button_SpecialRune/label_specialRune_desc", "button_SpecialRune/label_cast_value", "button_SpecialRune/sprite_icon" })
                .Concat(new[] { "button_Skill01", "button_Skill02" }.SelectMany(button => skill.Select(widget => button + "/" + widget))).ToArray());
            WindowKit.Widget(stable.gameObject, "checkbox_07all").GetComponent<UIToggle>().value = true;
            GameObject level = WindowKit.Widget(stable.gameObject, "imagebutton_level");
            level.AddComponent<UIImageButton>();
            level.AddComponent<BoxCollider>();
            WindowKit.Link(stable, "ParentSortOptions", "ParentHenchBasicInfo", "ParentNoHenchInfo", "ParentStableCapacity", "ParentHenchList", "HenchSkillInfo");
            WindowKit.Link(stable.ParentHenchBasicInfo.AddComponent<UIBasicHenchInfo>(), "henchName", "expSlider", "hpValue", "atkValue", "spdValue", "spcValue");
            stable.GridHenchList = WindowKit.Child(stable.ParentHenchList, "grid").AddComponent<UIGrid>();
            stable.GridHenchList.gameObject.AddComponent<UIPanel>();
            stable.GridHenchList.gameObject.AddComponent<UIScrollView>();
            stable.PrefabButtonHench = kit.Prefab("button_hench");
            stable.PrefabButtonHench.AddComponent<SmartGridItem>().objectItems = new GameObject[0];
            UIButtonHenchSlot slot = stable.PrefabButtonHench.AddComponent<UIButtonHenchSlot>();
            WindowKit.Link(slot, "SpriteEmptyBackground", "SpriteMaskForeground", "LabelSlotText", "LabelNotice", "SpriteHench", "SpriteHenchRace", "SpritHighlight");
            slot.ButtonHench = stable.PrefabButtonHench.GetComponent<UIButton>();
            kit.Load();
            UIStable.OpenUIForStable();
            kit.Frames(0.5f);
            return stable;
        }

        static string[] Listed(UIStable stable)
        {
            return stable.GridHenchList.GetComponentsInChildren<UIButtonHenchSlot>().Select(s => s.henchUserData.ID).ToArray();
        }

        // A level sort tapped twice before the list is rebuilt still lists each hench once.
        [Fact]
        public void WindowStableSortTappedTwiceListsEachHenchOnce()
        {
            UIStable stable = Stable();
            Assert.Equal(2, Listed(stable).Length);

            UICamera.Click(stable.GetUIImageButton("imagebutton_level").gameObject);
            UICamera.Click(stable.GetUIImageButton("imagebutton_level").gameObject);
            kit.Frames(0.5f);
            Assert.Equal(new[] { "h2", "h1" }, Listed(stable));
        }

        // The chosen hench, filtered off the list by the race switches, still takes the
        // favourite switch both ways and is sold: the capacity drops and no hench is shown.
        [Fact]
        public void WindowStableHenchFilteredOffTheListTakesFavouriteAndSells()
        {
            UIStable stable = Stable();
            UICamera.Click(stable.GridHenchList.GetComponentsInChildren<UIButtonHenchSlot>().Single(s => s.henchUserData.ID == "h2").gameObject);
            UICamera.Click(stable.GetUICheckbox("checkbox_01dragon").gameObject);
            kit.Frames(0.5f);
            Assert.Equal(new[] { "h1" }, Listed(stable));
            HenchUserData h2 = HenchUserDataTable.Singleton.Find("h2");
            UICamera.Click(stable.GetUICheckbox("checkbox_favoriteHench").gameObject);
            Assert.True(h2.IsFavorite, kit.Log);
            UICamera.Click(stable.GetUICheckbox("checkbox_favoriteHench").gameObject);
            Assert.False(h2.IsFavorite);

            kit.Click(stable, "button_sellHench");
            kit.Frames(0.3f);
            kit.Click(UIWindow.GetUIWindowWithName(UIWindow.MESSAGEBOX_NAME), "button_yes");
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_SELL_HENCH);
            Assert.Equal("2/30", stable.GetUILabel("label_capacity").text);
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("{'customId':'h2','coin':5050}"));
            Assert.Equal("1/30", stable.GetUILabel("label_capacity").text);
            Assert.True(Shown(stable.ParentNoHenchInfo) && !Shown(stable.ParentHenchBasicInfo), kit.Log);
        }

        // On the login buttons the back key only shows a notice; with a box open, it is the
        // box's no.
        [Fact]
        public void WindowBackKeyOnTheLoginScreen()
        {
            GameManager game = kit.Manager<GameManager>();
            kit.LoadingScreen();
            kit.Window<UIGameService>("UIGameService");
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            TableKit.Net.IsConnectedToServer = true;
            kit.Load();
            Assert.True(game.CurrentGameState == "PluginLoginState", game.CurrentGameState + "\n" + kit.Log);
            Assert.False(box.IsOpened, kit.Log);

            kit.BackKey();
            Assert.True(kit.Log.Contains("Toast: LABEL_POPUP_BACKKEY"), kit.Log);

            List<bool> answers = new List<bool>();
            UIWindow.ShowMessagebox("Quit?", answers.Add);
            kit.Frames(0.3f);
            int toasts = kit.Log.Split("Toast:").Length;
            kit.BackKey();
            Assert.Equal(new[] { false }, answers);
            Assert.Equal(toasts, kit.Log.Split("Toast:").Length);
            Assert.False(Engine.HasQuit);
        }
    

        // The recipe list: the player owns a free copy of a material, listed before the copy in his
        // team, so the recipe is usable and its tap opens the formula mix.
        [Fact]
        public void WindowMixRecipeWithAFreeCopyBeforeATeamCopyOpensTheFormula()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("{'dataKind':9,", "{'dataKind':8,'customId':'h0','henchId':'101','level':1,'xp':0,'xpStart':0,'xpEnd':100,"
                + "'hp':120,'att':20,'speed':10,'special':8,'isFavorite':false},\n {'dataKind':9,"));
            WindowKit.Art();
            kit.Scene();
            kit.Hud();
            kit.Shut<UIStore>("UIStore");
            UIFormulaMix formula = kit.Shut<UIFormulaMix>("UIFormulaMix");
            UIMixRecipe recipes = kit.Window<UIMixRecipe>("UIMixRecipe");
            recipes.GridMixRecipeList = WindowKit.Child(recipes.gameObject, "grid").AddComponent<UIGrid>();
            recipes.PrefabMixRecipe = kit.Prefab("button_recipe");
            UIMixRecipeData row = recipes.PrefabMixRecipe.AddComponent<UIMixRecipeData>();
            WindowKit.Link(row, "labelHenchID", "bgImage");
            row.mixRecipeButton = row.GetComponent<UIButton>();
            row.recipeSlot = Enumerable.Range(0, 3).Select(i =>
            {
                UIMixRecipeSlot slot = WindowKit.Child(row.gameObject, "slot" + i).AddComponent<UIMixRecipeSlot>();
                WindowKit.Link(slot, "sprite_Foreground", "sprite_hench", "sprite_race", "label_lv", "label_required");
                slot.sprite_star = new[] { WindowKit.Child(WindowKit.Child(slot.gameObject, "stars"), "star").AddComponent<UISprite>() };
                return slot;
            }).ToArray();
            kit.Load();

            recipes.Open();
            kit.Frames(0.5f);
            kit.Click(recipes, "button_1");
            Assert.True(formula.IsOpened, kit.Log);
        }

        // The daily missions, opened as the sidebar opens them: a reward or a bonus that the server
        // has already paid lifts the request's block; a reward of another day brings the new list,
        // whose time left counts down a second each second.
        [Fact]
        public void WindowDailyMissionAlreadyPaidLiftsTheBlockAndANewDayCountsDownOnce()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("'dailyBonusPoint':10", "'dailyBonusPoint':30").Replace("'isCleared':false,'getReward':false}", "'isCleared':true,'getReward':false}"));
            kit.Scene();
            kit.Hud();
            kit.Map();
            kit.Navigation();
            kit.Shut<UIStore>("UIStore");
            UIWindow block = kit.Window<UIWindow>(UIWindow.NETWORK_BLOCK_NAME);
            UIDailyMission daily = kit.Window<UIDailyMission>("UIDailyMission", "Label_rewardGoal1", "Label_rewardGoal2", "Label_leftTime", "Button_BonusInfo");
            WindowKit.Link(daily, "labelBonusInfoTitle", "labelBonusInfo", "sliderBonusReward", "gridDailyReward");
            daily.gridDailyReward.gameObject.AddComponent<UIScrollView>();
            daily.rewardGoal = new[] { WindowKit.Child(daily.gameObject, "goal1"), WindowKit.Child(daily.gameObject, "goal2") };
            daily.prefabDailyRewardSlot = kit.Prefab("dailyMission");
            UIDailyMissionSlot slot = daily.prefabDailyRewardSlot.AddComponent<UIDailyMissionSlot>();
            WindowKit.Link(slot, "spriteIcon", "spriteRewardIcon", "labelRewardCount", "labelExplain", "labelBonusPoint", "sliderReward", "labelCount");
            slot.button = WindowKit.Widget(slot.gameObject, "button_mission").GetComponent<UIButton>();
            slot.buttonCollider = slot.button.GetComponent<BoxCollider>();
            kit.Load();

            UIDailyMission.OpenUIForDailyMission();
            kit.Frames(0.5f);
            GameObject mission = daily.gridDailyReward.GetComponentInChildren<UIDailyMissionSlot>().button.gameObject;
            UICamera.Click(mission);
            Assert.True(block.IsOpened, kit.Log);
            NetworkComm.WWWCallInstance call = WindowKit.Call(FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD);
            call.OnReceiveEvent(RESULT_CODE.FAIL_ALREADY_HANDLED, call.Input, null);
            Assert.False(block.IsOpened);

            kit.Click(daily, "Button_BonusInfo");
            Assert.True(block.IsOpened);
            call = WindowKit.Call(FUNC_ID.FN_ID_GET_BONUS_REWARD);
            call.OnReceiveEvent(RESULT_CODE.FAIL_ALREADY_HANDLED, call.Input, null);
            Assert.False(block.IsOpened);

            UICamera.Click(mission);
            call = WindowKit.Call(FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD);
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("{'validDate':'250102','id':'2501010001'}"));
            call = WindowKit.Call(FUNC_ID.FN_ID_GET_DAILYMISSION);
            JsonData row = TableKit.Json(TableKit.AllRows).Cast<JsonData>().Single(r => (int)r["dataKind"] == 25);
            row["id"] = "2501020001";
            row["timeLimit"] = "7260";
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json("[" + row.ToJson() + "]"));
            kit.Frames(40f);
            Assert.False(block.IsOpened);
            // 7260 s less 40 ticks is still two hours.
            Assert.Equal("02 Hours : 00 Mins LEFT", daily.GetUILabel("Label_leftTime").text);
        }
    }
}
