// Tests of the jobs that talk to outside services: Google Play
// sign-in and reports, the rate prompt, the asset-bundle check and download, ads, analytics, and
// push and local notifications. The game's managers run on the engine stand-in's frame loop with
// the plugins' stand-ins under them; what is asserted is what the game decides and hands them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using JaltaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // One test's world: TableKit's fresh engine, tables and idle NetworkComm, the plugins'
    // stand-ins made anew (their instances and static events outlive the engine's reset), and
    // the game's log kept for the assertions.
    sealed class ServiceKit : IDisposable
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        readonly TextWriter myOut = Console.Out, myError = Console.Error;
        readonly StringWriter myLog = new StringWriter();
        readonly string myAssetBundleURL = SystemConfig.URL_ASSETBUNDLE;
        HttpListener myBundleServer;

        public ServiceKit()
        {
            Console.SetOut(TextWriter.Synchronized(myLog));
            Console.SetError(Console.Out);
            TableKit.Reset();
            foreach (Type plugin in new[] { typeof(GooglePlayConnection), typeof(GooglePlayManager), typeof(GoogleCloudMessageService), typeof(GooglePlusAPI), typeof(AndroidNotificationManager) })
            {
                plugin.BaseType.GetField("myInstance", Hidden).SetValue(null, null);
            }
            ClearEvents(typeof(GooglePlayConnection));
            ClearEvents(typeof(UpsightManager));
            ClearEvents(typeof(NativeXHandler));
        }

        static void ClearEvents(Type type)
        {
            foreach (EventInfo e in type.GetEvents()) type.GetField(e.Name, Hidden).SetValue(null, null);
        }

        public string Log { get { return myLog.ToString(); } }

        public int Count(string text)
        {
            return Log.Split('\n').Count(line => line.Contains(text));
        }

        public static T Add<T>(string name, bool enabled = true) where T : MonoBehaviour
        {
            T script = new GameObject(name).AddComponent<T>();
            script.enabled = enabled;
            return script;
        }

        // What a plugin stand-in keeps to itself, for seeing what the game handed it.
        public static T Kept<T>(object plugin, string field)
        {
            return (T)plugin.GetType().GetField(field, Hidden).GetValue(plugin);
        }

        // Raises a plugin's static event as its SDK would.
        public static void Raise(Type plugin, string name, params object[] args)
        {
            ((Delegate)plugin.GetField(name, Hidden).GetValue(null)).DynamicInvoke(args);
        }

        // A bundle server on 127.0.0.1 that the game's bundle URL points at; fetched gets each path asked for.
        public void ServeBundles(List<string> fetched)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            myBundleServer = new HttpListener();
            myBundleServer.Prefixes.Add("http://127.0.0.1:" + port + "/");
            myBundleServer.Start();
            HttpListener listener = myBundleServer;
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        lock (fetched) fetched.Add(context.Request.Url.AbsolutePath);
                        context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                        context.Response.Close();
                    }
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { }
            });
            SystemConfig.URL_ASSETBUNDLE = "http://127.0.0.1:" + port + "/bundles/";
        }

        public void Dispose()
        {
            TableKit.TearDown();
            SystemConfig.URL_ASSETBUNDLE = myAssetBundleURL;
            AndroidRateUsPopUp.Choice = "REMIND";
            if (myBundleServer != null) myBundleServer.Close();
            Console.SetOut(myOut);
            Console.SetError(myError);
        }
    }

    [Collection("Engine")]
    public class ServiceTests : IDisposable
    {
        readonly ServiceKit kit = new ServiceKit();

        public void Dispose() { kit.Dispose(); }

        // A stored sign-in waits for the server connection, then signs in to Google Play;
        // achievements and the leaderboard score reach it while signed in, and signing out ends that.
        [Fact]
        public void ServiceGooglePlaySignInReportsAndSignOut()
        {
            PlayerPrefs.SetString("GameService", "True");
            UILoadingScreen.Singleton = ServiceKit.Add<UILoadingScreen>("UILoadingScreen", false);
            GameServiceManager service = ServiceKit.Add<GameServiceManager>("GameServiceManager");
            int submitted = 0;
            GooglePlayManager.instance.addEventListener("score_submited", (Action)(() => submitted++));
            Engine.Run(0.2f, realTime: false);
            Assert.False(GooglePlayConnection.instance.IsConnected);

            TableKit.Net.IsConnectedToServer = true;
            Engine.Run(0.2f, realTime: false);
            Assert.True(GooglePlayConnection.instance.IsConnected);
            Assert.Equal(GameServiceManager.STATE.LOGINED, service.gameServiceState);

            service.GameServiceReportAchievement(service.Achievements[3]);
            service.GameServiceIncrementAchievement(service.Achievements[4], 2.9f);
            service.GameServiceSubmitScoreOnLeaderboard(1234);
            Assert.Contains(service.Achievements[3], ServiceKit.Kept<HashSet<string>>(GooglePlayManager.instance, "myUnlocked"));
            Assert.Equal(2, ServiceKit.Kept<Dictionary<string, int>>(GooglePlayManager.instance, "myAchievementSteps")[service.Achievements[4]]);
            Assert.Equal(1234L, ServiceKit.Kept<Dictionary<string, long>>(GooglePlayManager.instance, "myBestScores")[service.LeaderBoardID]);

            bool signedOut = false;
            service.GameServiceLogout(() => signedOut = true);
            Assert.True(signedOut);
            Assert.False(service.IsLoggedIn);
            Assert.Equal("False", PlayerPrefs.GetString("GameService"));
            service.GameServiceSubmitScoreOnLeaderboard(5000);
            Assert.Equal(1, submitted);
        }

        // A won battle that takes the player to a listed level (10 earns the seventh
        // achievement) reports it when the result's tap brings up the level-up window.
        [Fact]
        public void ServiceLevelReachedInBattleReportsItsAchievement()
        {
            using (WindowKit windows = new WindowKit())
            {
                TableKit.LoadAllData();
                GameServiceManager service = windows.Manager<GameServiceManager>();
                // The battle scene's UI, on its own layer.
                windows.Scene();
                ResultManager result = windows.Manager<ResultManager>();
                result.gameObject.layer = LayerMask.NameToLayer("ui");
                result.StageClear = windows.Window<UIWindow>("UIStageClear");
                result.WindowReward = windows.Window<UIWindow>("UIReward", "Button_Tap");
                UILevelup levelup = result.windowLevelup = windows.Window<UILevelup>("UILevelUp", "Label_level", "Label_title", "reward/Label_socialReward",
                    "Sprite_socialReward", "Button_Tap", "Button_postFacebook");
                levelup.GridSetter = WindowKit.Child(levelup.gameObject, "rewards").AddComponent<RewardGridSetter>();
                levelup.GridSetter.GridReward = levelup.GridSetter.gameObject.AddComponent<UIGrid>();
                SlotReward slot = levelup.GridSetter.PrefabSlotReward = new GameObject("slot").AddComponent<SlotReward>();
                slot.LabelCost = WindowKit.Child(slot.gameObject, "cost").AddComponent<UILabel>();
                slot.SpriteReward = WindowKit.Child(slot.gameObject, "icon").AddComponent<UISprite>();
                windows.Load();
                service.GameServiceLogin(null, null);

                // The battle's replies as the result has them: level 9 before the reward, 10 after.
                result.myRewardData = new NetworkComm.EncounterReward { LevelBeforeReward = 9 };
                result.levelupReward = new NetworkComm.LevelupReward();
                UserDataTable.Singleton.Player.Level = 10;
                result.SetResultScene(ResultManager.RESULTSCENEKIND.RESULT_THIRD);
                windows.Frames(2f);
                windows.Click(result.WindowReward, "Button_Tap");

                Assert.True(levelup.IsOpened, windows.Log);
                Assert.Equal(new[] { service.Achievements[6] }, ServiceKit.Kept<HashSet<string>>(GooglePlayManager.instance, "myUnlocked"));
            }
        }

        // The enemy of a listed stage's last wave falls on its first clear (10105 earns the
        // fifth achievement), and the clear reports it.
        [Fact]
        public void ServiceFirstClearOfAListedStageReportsItsAchievement()
        {
            TableKit.LoadAllData();
            BoardRig rig = BoardRig.Build();
            GameServiceManager service = ServiceKit.Add<GameServiceManager>("GameServiceManager");
            ServiceKit.Add<M3FacebookComm>("M3FacebookComm");
            rig.Run(BoardRig.Frame);
            service.GameServiceLogin(null, null);

            rig.Turn.NextWave(CurTurn.Enemy);

            Assert.Equal(new[] { service.Achievements[4] }, ServiceKit.Kept<HashSet<string>>(GooglePlayManager.instance, "myUnlocked"));
        }

        // The rate prompt is due 72 days after the first look, a "remind me" starts the wait
        // again, and once rated it is never due.
        [Fact]
        public void ServiceRatePromptComesEvery72DaysUntilRated()
        {
            GameServiceManager service = ServiceKit.Add<GameServiceManager>("GameServiceManager");
            Engine.Step(0.05f);
            Action<AndroidDialogResult> answer = result => TableKit.Call(service, "OnRate", result);
            Action<long> wait = seconds => SystemConfig.ServerStartTime += seconds;

            Assert.False(SystemConfig.NeedToAskRateThisAppForPassingTime);
            wait(SystemConfig.TIME_TOASK_RATE_THISAPP - 60);
            Assert.False(SystemConfig.NeedToAskRateThisAppForPassingTime);
            wait(60);
            Assert.True(SystemConfig.NeedToAskRateThisAppForPassingTime);

            answer(AndroidDialogResult.REMIND);
            Assert.False(SystemConfig.NeedToAskRateThisAppForPassingTime);
            wait(SystemConfig.TIME_TOASK_RATE_THISAPP);
            Assert.True(SystemConfig.NeedToAskRateThisAppForPassingTime);

            answer(AndroidDialogResult.RATED);
            Assert.True(SystemConfig.HasRatedThisApp);
            wait(SystemConfig.TIME_TOASK_RATE_THISAPP);
            Assert.False(SystemConfig.NeedToAskRateThisAppForPassingTime);
        }

        // The rate button asks; answered "later" the app stays unrated and the wait starts
        // again; answered "rate" it is rated, and the button then opens the store page.
        [Fact]
        public void ServiceRateButtonAsksUntilRatedThenOpensTheStore()
        {
            using (WindowKit windows = new WindowKit())
            {
                UILoadingScreen loading = windows.LoadingScreen();
                WindowKit.Widget(loading.gameObject, "Button_00rate");
                windows.Window<UIGameService>("UIGameService");
                TableKit.Net.IsConnectedToServer = true;
                windows.Load();
                Action rate = () =>
                {
                    windows.Click(loading.GetUIWindow(), "Button_00rate");
                    windows.Frames(0.1f);
                };
                // Asked long ago, not rated.
                SystemConfig.StoredDataRated = new[] { "0", "0" };

                rate();
                Assert.False(SystemConfig.HasRatedThisApp);
                Assert.NotEqual("0", SystemConfig.StoredDataRated[1]);

                AndroidRateUsPopUp.Choice = AndroidDialogResult.RATED.ToString();
                rate();
                Assert.True(SystemConfig.HasRatedThisApp);
                Assert.DoesNotContain("Application.OpenURL", windows.Log);
                rate();
                Assert.Contains("Application.OpenURL: " + SystemConfig.URL_TO_DOWNLOAD_APP, windows.Log);
            }
        }

        // A changed bundle URL clears the cache and the download setting; a check for zones
        // counts the shared bundle and the zones not cached at their version, and fetches only those.
        [Fact]
        public void ServiceAssetCheckFetchesOnlyWhatTheCacheLacks()
        {
            List<string> fetched = new List<string>();
            kit.ServeBundles(fetched);
            TableKit.LoadAllData(@"[{'dataKind':26,'filename':'android/shared/shared','filenamein':'','version':1,'size':10},
                {'dataKind':26,'filename':'android/icons/icons','filenamein':'','version':1,'size':20},
                {'dataKind':26,'filename':'android/zones/fire','filenamein':'','version':1,'size':30},
                {'dataKind':26,'filename':'android/zones/iron','filenamein':'','version':2,'size':40},
                {'dataKind':26,'filename':'android/henchs/h1','filenamein':'','version':1,'size':50}]");
            Func<string, AssetVersionData> row = AssetVersionDataTable.Singleton.Find;
            Action<string, int> cache = (id, version) =>
            {
                WWW www = WWW.LoadFromCacheOrDownload(row(id).DownloadURL, version);
                Assert.True(Engine.RunUntil(() => www.isDone, 10f));
            };
            SystemConfig.StoredURLAssetBundle = "http://old-cdn.example/bundles/";
            SystemConfig.StoredSettingDownload = 1;
            cache("android/zones/fire", 1);

            AssetBundleManager abm = WindowKit.FromLoadScene<AssetBundleManager>();
            Assert.True(Engine.RunUntil(() => abm.CurStatus == AssetBundleManager.Status.STATE_READY, 10f), kit.Log);
            Assert.True(row("android/zones/fire").NeedToDownload());
            Assert.Equal(0, SystemConfig.StoredSettingDownload);
            Assert.Equal(SystemConfig.URL_ASSETBUNDLE, SystemConfig.StoredURLAssetBundle);

            cache("android/zones/fire", 1);
            cache("android/zones/iron", 1);
            lock (fetched) fetched.Clear();
            List<int> counted = new List<int>();
            abm.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_CHECKING, (start, number, www, data) => { if (!start) counted.Add(number); });
            Assert.True(abm.RunChecking(AssetVersionData.AssetBundleKind.ABKIND_ZONE));
            Assert.True(Engine.RunUntil(() => abm.CurStatus == AssetBundleManager.Status.STATE_READY, 10f), kit.Log);

            Assert.Equal(new[] { 2 }, counted);
            Assert.Equal(10 + 40, abm.DownloadTotalSize);
            Assert.Equal(new[] { "android/shared/shared", "android/zones/iron" }, abm.ActualNeedToDownloadList.Select(d => d.ID));
            Assert.Equal(new[] { "/bundles/android/shared/shared.nta", "/bundles/android/zones/iron.nta" }, fetched);
            Assert.True(row("android/zones/fire").HasBeenDownloaded && row("android/zones/iron").HasBeenDownloaded);
            Assert.False(row("android/henchs/h1").HasBeenDownloaded);
        }

        // The "more games" placement is asked for every 900 s, skipped while an ad is on
        // screen.
        [Fact]
        public void ServiceAdTimerAsksForMoreGamesEvery900Seconds()
        {
            ServiceKit.Add<AdManager>("AdManager");
            ServiceKit.Add<AdTimer>("AdTimer");
            const string asked = "PlayHaven ad kind : more_game";

            Engine.Run(890f, 1f, false);
            Assert.Equal(0, kit.Count(asked));
            Engine.Run(20f, 1f, false);
            Assert.Equal(1, kit.Count(asked));

            ServiceKit.Raise(typeof(UpsightManager), "contentWillDisplayEvent", "main_menu");
            Engine.Run(900f, 1f, false);
            Assert.Equal(1, kit.Count(asked));
            ServiceKit.Raise(typeof(UpsightManager), "contentDismissedEvent", "main_menu", "closed");
            Engine.Run(900f, 1f, false);
            Assert.Equal(2, kit.Count(asked));
        }

        // A rewarded video is asked for after a version check; the video network has none,
        // so the player is told. A video's reward (gems or energy) and each NativeX reward fetch
        // what the server has given for them.
        [Fact]
        public void ServiceRewardedVideoWithoutVideoAndRewards()
        {
            using (NetworkRig rig = new NetworkRig())
            {
                rig.LoggedIn();
                ServiceKit.Add<AnalyticsManager>("AnalyticsManager");
                AdManager ads = ServiceKit.Add<AdManager>("AdManager");
                Engine.Step(0.05f);
                int versions = rig.ServerCalls(FUNC_ID.FN_ID_VERSION), notifications = rig.ServerCalls(FUNC_ID.FN_ID_GET_NOTIFICATION), users = rig.ServerCalls(FUNC_ID.FN_ID_GET_USER);

                ads.PlayAdcolony(AdManager.ADCOLONYKIND.GEM);
                string noVideo = "UIMessagebox (no window): " + LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX") + ": " + LocalizeUILabel.Get("124_DESCRIPTION", "MESSAGEBOX");
                Assert.True(Engine.RunUntil(() => rig.Log.Contains(noVideo), 10f), rig.Log);
                Assert.Equal(versions + 1, rig.ServerCalls(FUNC_ID.FN_ID_VERSION));

                int gems = UserDataTable.Singleton.Player.Gems;
                AdColony.OnV4VCResult(true, "Gems", 5);
                AdColony.OnV4VCResult(true, "Energy", 2);
                ServiceKit.Raise(typeof(NativeXHandler), "e_rewardTransferred", new NativeXRewardData(new[] { new NativeXReward(3), new NativeXReward(4) }));
                Assert.True(Engine.RunUntil(() => rig.ServerCalls(FUNC_ID.FN_ID_GET_NOTIFICATION) == notifications + 3 && rig.ServerCalls(FUNC_ID.FN_ID_GET_USER) == users + 1, 10f), rig.Log);
                Assert.Contains("RG analytics: Free_Coins [Store;adcolony] currency 3 value 5 balance " + (gems + 5), rig.Log);
            }
        }

        // The sub-events are joined with ";" and the currency goes as its number; an event
        // without sub-events is dropped.
        [Fact]
        public void ServiceAnalyticsEventsAsTheGameBuildsThem()
        {
            AnalyticsManager analytics = ServiceKit.Add<AnalyticsManager>("AnalyticsManager");
            Engine.Step(0.05f);
            analytics.TrackEventForReliance("Store", new[] { "gem_100" }, AnalyticsManager.RGACURRENCY.DIAMOND, "100", "150");
            analytics.TrackEventForReliance("Stage", new[] { "10101", "1", "avatar", "Won" });
            analytics.TrackEventForReliance("Main_Screen", new string[0]);

            Assert.Equal(new[] { "RG analytics: Store [gem_100] currency 3 value 100 balance 150", "RG analytics: Stage [10101;1;avatar;Won]" },
                kit.Log.Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith("RG analytics:")));
        }

        // With the music on, a boss stage started over the field's music plays the boss
        // music once the field track has stopped; back in the main scene, where the options are
        // applied, one field track takes over from the battle track and keeps playing.
        [Fact]
        public void ServiceMusicGoesFromTheFieldToABossBattleAndBack()
        {
            SoundManager sound = WindowKit.FromLoadScene<SoundManager>();
            foreach (string group in new[] { "Bgm_Town", "Battle_Normal_1", "Battle_Boss_1" }) new GameObject(group).transform.parent = sound.transform;
            Engine.Run(0.1f, realTime: false);
            Dictionary<string, DarkTonic.MasterAudio.SoundGroupVariation> playing =
                ServiceKit.Kept<Dictionary<string, DarkTonic.MasterAudio.SoundGroupVariation>>(sound.GetComponent<MasterAudio>(), "myPlaying");
            UIOptions.STATE_BGM = true;
            Assert.Equal(new[] { "Bgm_Town" }, playing.Keys);

            sound.PlayBattleBGM(SoundManager.BattleBGM.BOSS);
            Engine.Run(0.1f, realTime: false);
            Assert.Equal(new[] { "Battle_Boss_1" }, playing.Keys);

            UIOptions.APPLY_OPTION_DATA();
            Engine.Run(0.1f, realTime: false);
            DarkTonic.MasterAudio.SoundGroupVariation town = playing["Bgm_Town"];
            Engine.Run(0.1f, realTime: false);
            Assert.Equal(new[] { "Bgm_Town" }, playing.Keys);
            Assert.Same(town, playing["Bgm_Town"]);
        }

        // Push registration gives the device a token. On pause the game schedules a
        // reminder for each stamina kind not full (300 s a point, 1800 s a PVP point) and one after
        // 3 days, and cancels them on resume and at start; with push off it schedules none.
        [Fact]
        public void ServiceNotificationsFromStaminaOnPauseCancelledOnResume()
        {
            TableKit.LoadAllData();
            GameServiceManager service = ServiceKit.Add<GameServiceManager>("GameServiceManager");
            SystemConfig.SetLocalNotification("stale", "stale", 60);
            ServiceKit.Add<GameManager>("GameManager");
            Engine.Run(0.3f, realTime: false);
            Func<List<double>> scheduled = () => AndroidNotificationManager.instance.LoadPendingNotifications(true)
                .Select(n => Math.Round((n.fireDate - DateTime.Now).TotalSeconds / 10) * 10).OrderBy(s => s).ToList();
            Assert.Empty(scheduled());
            Assert.NotEmpty(service.DeviceTokenForPushNotification);

            UserData player = UserDataTable.Singleton.Player;
            Engine.SendToAll("OnApplicationPause", true);
            Assert.Equal(new double[] { (player.MaxStamina - player.Stamina) * 300, (player.MaxPVPStamina - player.PVPStamina) * 1800, 3 * 24 * 3600 }, scheduled());
            Assert.True(service.isPauseState);
            Engine.SendToAll("OnApplicationPause", false);
            Assert.Empty(scheduled());

            SystemConfig.StoredSettingPushNotification = false;
            Engine.SendToAll("OnApplicationPause", true);
            Assert.Empty(scheduled());
        }
    }
}
