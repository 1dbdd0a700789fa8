// Tests of what the stand-in game server (stubs/GameServer) answers from its own data.json and the
// request, through the game's own calls (NetworkRig, NetworkTests.cs) and, for the login, through
// GameManager and the windows of scene "load" (WindowKit, WindowTests.cs) tapped as a player would.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JaltaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ServerTests : IDisposable
    {
        readonly NetworkRig rig = new NetworkRig();
        readonly string myBundles = SystemConfig.URL_ASSETBUNDLE, myImages = SystemConfig.URL_IMAGERESOURCE;

        public void Dispose()
        {
            rig.Dispose();
            Environment.SetEnvironmentVariable("ASSETBUNDLE_URL", null);
            Environment.SetEnvironmentVariable("IMAGERESOURCE_URL", null);
            SystemConfig.URL_ASSETBUNDLE = myBundles;
            SystemConfig.URL_IMAGERESOURCE = myImages;
        }

        static UserData Player { get { return UserDataTable.Singleton.Player; } }

        // The stand-in server started, with the bundles and images from it too, set before
        // NetworkComm starts as start.sh sets them; its address without the game's path.
        static string Boot(NetworkRig rig)
        {
            rig.Boot();
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL").Replace("/m3/", "/");
            Environment.SetEnvironmentVariable("ASSETBUNDLE_URL", server + "bundles/");
            Environment.SetEnvironmentVariable("IMAGERESOURCE_URL", server + "images/");
            return server;
        }

        // The login screen of scene "load" with the managers GameManager drives it with, started
        // against the stand-in server: WindowKit's NetworkComm starts and connects to it (NetworkRig's
        // own, coming second, leaves).
        static UILoadingScreen LoginScreen(WindowKit kit, NetworkRig rig)
        {
            TableKit.Net.enabled = true;
            GameManager game = kit.Manager<GameManager>();
            UILoadingScreen loading = kit.LoadingScreen();
            WindowKit.Widget(loading.gameObject, "Button_loginFacebook");
            kit.Window<UIGameService>("UIGameService");
            kit.Messagebox<UIMessagebox>();
            Boot(rig);
            kit.Load();
            Assert.True(Engine.RunUntil(() => game.CurrentGameState == "PluginLoginState", 15f), game.CurrentGameState + "\n" + rig.Log + kit.Log);
            return loading;
        }

        // As one boot from the start, against the stand-in and its own data: a guest
        // with no stored id is a new player with no hench, asked to choose an avatar; the hench he
        // picks is his one hench, leading his team; the asset check downloads from the stand-in,
        // and the game enters scene "main", whose windows then run frame after frame without an
        // exception.
        [Fact]
        public void ServerGuestBootsIntoMainAndStaysThere()
        {
            using (WindowKit kit = new WindowKit())
            {
                UISelectAvatarHench avatar = kit.Window<UISelectAvatarHench>("UISelectAvatarHench", "button_gamestart");
                avatar.spriteAvatar = new[] { WindowKit.Widget(avatar.gameObject, "sprite_npc_Female1").GetComponent<UISprite>() };
                avatar.spriteHench = new[] { WindowKit.Widget(avatar.gameObject, "sprite_icon_201").GetComponent<UISprite>() };
                avatar.spriteAvatar[0].spriteName = "npc_Female1";
                avatar.spriteHench[0].spriteName = "icon_201";
                UILoadingScreen loading = LoginScreen(kit, rig);
                GameManager game = GameManager.Singleton;
                kit.Click(loading.GetUIWindow(), "Button_loginGuest");
                Assert.True(Engine.RunUntil(() => avatar.IsOpened, 15f), rig.Log + kit.Log);
                Assert.NotEqual((string)rig.Row("USER")["userId"], SystemConfig.StoredUserID);
                Assert.Equal(Player.ID, SystemConfig.StoredUserID);

                kit.Click(avatar, "button_gamestart");
                Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "main", 20f), game.CurrentGameState + "\n" + rig.Log + kit.Log);
                Assert.Equal("201", HenchUserDataTable.Singleton.GetAll().Single().HenchID);
                Assert.Same(HenchUserDataTable.Singleton.GetAll()[0], HenchTeamDataTable.Singleton.CurTeamData.GetMember(0));
                Assert.Contains("GET /bundles/android/shared/shared.nta", rig.Log);

                // Scene "main" as it loads.
                kit.Scene();
                kit.Hud();
                kit.Map();
                kit.Navigation();
                kit.Options();
                kit.DailyRewards(2);
                kit.Window<UIWindow>("UINoticeStamina");
                kit.Window<UIWindow>("UINotification");
                kit.Window<UIWindow>("UIQuestDialog");
                kit.Window<UIWindow>("UIQuestInfo");
                kit.Load();
                Assert.True(Engine.RunUntil(() => game.CurrentGameState == "MainSceneState", 15f), game.CurrentGameState + "\n" + kit.Log);
                Assert.Contains("FN_ID_SET_SYSTEMINFO -> SUCCESS", rig.Log);
                // A new player's first day: its reward shows, and its OK, on scene "main"'s own
                // UI layer, takes it.
                UIWindow daily = UIWindow.GetUIWindowWithName("UIDailyRewards");
                Assert.True(daily.IsOpened, kit.Log);
                int start = kit.Log.Length;
                kit.Frames(2f);
                kit.Click(daily, "button_OK");
                kit.Frames(1f);
                Assert.False(daily.IsOpened, kit.Log);
                Assert.Equal("MainSceneState", game.CurrentGameState);
                Assert.DoesNotContain("Exception", kit.Log.Substring(start));
            }
        }

        // On a later start, a Facebook login whose platform id another stored player
        // holds offers his account, by name and level; "link data" loads his data.
        [Fact]
        public void ServerFacebookLoginHeldByAnotherPlayerLinksToHisAccount()
        {
            using (WindowKit kit = new WindowKit())
            {
                // The Facebook stand-in signs in this machine's user; the data's other stored player
                // holds that id here.
                JsonObject other = rig.Row("USER", 1);
                other["servicePlatformId"] = Environment.UserName;
                UINoticeLinkData link = kit.Window<UINoticeLinkData>("UINoticeLinkData", "label_nickname", "label_level", "button_createNew", "button_linkData");
                SystemConfig.StoredUserID = (string)rig.Row("USER")["userId"];
                UILoadingScreen loading = LoginScreen(kit, rig);

                kit.Click(loading.GetUIWindow(), "Button_loginFacebook");
                Assert.True(Engine.RunUntil(() => link.IsOpened, 15f), rig.Log + kit.Log);
                Assert.Equal((string)other["name"], link.GetUILabel("label_nickname").text);
                Assert.Equal("Lv " + (int)other["level"], link.GetUILabel("label_level").text);
                Assert.Equal((string)rig.Row("USER")["userId"], SystemConfig.StoredUserID);

                kit.Click(link, "button_linkData");
                kit.Frames(0.3f);
                kit.Click(UIWindow.GetUIWindowWithName(UIWindow.MESSAGEBOX_NAME), "button_yes");
                Assert.True(Engine.RunUntil(() => NetworkComm.Singleton.IsCompletedToLoad, 15f), rig.Log + kit.Log);
                Assert.Equal((string)other["name"], Player.Name);
                Assert.Equal(rig.Data["rows"]["HENCHUSER"].AsArray().Where(h => (string)h["userId"] == (string)other["userId"]).Select(h => (string)h["customId"]),
                    HenchUserDataTable.Singleton.GetAll().Select(h => h.ID));
            }
        }

        // Sharing pays the social reward of the server's data, once; the coins stay after
        // the next user read.
        [Fact]
        public void ServerSocialRewardIsTheDatasAndPaidOnce()
        {
            rig.LoggedIn();
            int coins = Player.Coins;
            // As UIHenchInfo asks for it after a post: no amount.
            rig.Succeed(c => ClientNetwork.GET_SOCIAL_REWARD(c, SocialRewardKind.RewardCoin_Facebook_Post), FUNC_ID.FN_ID_GET_SOCIAL_REWARD);
            int reward = (int)rig.Data["socialRewards"]["RewardCoin_Facebook_Post"]["rewardCoin"];
            Assert.Equal(coins + reward, Player.Coins);

            RuleProbe again = rig.Send(c => ClientNetwork.GET_SOCIAL_REWARD(c, SocialRewardKind.RewardCoin_Facebook_Post), FUNC_ID.FN_ID_GET_SOCIAL_REWARD);
            Assert.Equal(RESULT_CODE.FAIL_ALREADY_HANDLED, again.Failures.Single().Value);
            rig.Succeed(c => ClientNetwork.UPDATE_USERINFO(c), FUNC_ID.FN_ID_GET_USER);
            Assert.Equal(coins + reward, Player.Coins);
            Assert.False(Player.OkToSocialReward);
        }

        // A hench box puts a hench of its range in the stable for each box; a formula item
        // unlocks the first formula of its range still locked.
        [Fact]
        public void ServerHenchBoxAndFormulaGiveWhatTheItemHolds()
        {
            rig.LoggedIn();
            StoreData box = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHBOX)[0];
            int henches = HenchUserDataTable.Singleton.GetAll().Count;
            RuleProbe probe = rig.Succeed(c => ClientNetwork.PURCHASE_ITEM(c, box, 2), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            HenchUserData[] bought = ((NetworkComm.PurchasedStoreItem)probe.Param(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)).RewardHenchs;
            Assert.Equal(2, bought.Length);
            Assert.Equal(henches + 2, HenchUserDataTable.Singleton.GetAll().Count);
            Assert.All(bought, h => Assert.Same(h, HenchUserDataTable.Singleton.Find(h.ID)));
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
            Assert.Equal(henches + 2, HenchUserDataTable.Singleton.GetAll().Count);

            StoreData formula = StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.FORMULA)[0];
            HenchMixingData locked = HenchMixingDataTable.Singleton.GetAll().First(m => !m.IsDiscovered);
            probe = rig.Succeed(c => ClientNetwork.PURCHASE_ITEM(c, formula, 1), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            Assert.Equal(locked.ID, ((NetworkComm.PurchasedStoreItem)probe.Param(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)).RewardFormulaId);
            Assert.True(locked.IsDiscovered);
            probe = rig.Send(c => ClientNetwork.PURCHASE_ITEM(c, formula, 1), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            Assert.Equal(RESULT_CODE.FAIL_SOLDOUT_ITEM, probe.Failures.Single().Value);
        }

        // A boss stage starts with the boss its data names in its last wave, one the
        // game has the boss script of; the first tutorial battle, stage "00001", starts by the id
        // the client sends for it, "1".
        [Fact]
        public void ServerBossAndTutorialStagesStart()
        {
            JsonObject tutorial = rig.Row("ENCOUNTER").DeepClone().AsObject(), quest = rig.Row("ENCOUNTERQUEST").DeepClone().AsObject();
            tutorial["dungeon"] = 0;
            tutorial["zone"] = 0;
            quest["id"] = "00001";
            quest["type"] = EncounterQuestData.EQuestType.TUTORIAL.ToString();
            rig.Data["rows"]["ENCOUNTER"].AsArray().Add(tutorial);
            rig.Data["rows"]["ENCOUNTERQUEST"].AsArray().Add(quest);
            rig.Data["waves"]["00001"] = rig.Data["waves"]["10101"].DeepClone();
            rig.LoggedIn();
            rig.Succeed(c => ClientNetwork.START_BATTLE(c, "00001", string.Empty), FUNC_ID.FN_ID_START_BATTLE);
            Assert.Equal(rig.Data["waves"]["00001"].AsArray().Count, EncounterDataTable.Singleton.Find("00001").TotalWave);

            EncounterData stage = EncounterDataTable.Singleton.Find("10105");
            rig.Succeed(c => ClientNetwork.START_BATTLE(c, stage.ID, string.Empty), FUNC_ID.FN_ID_START_BATTLE);
            Assert.Equal(EncounterData.BossKind.BOSS2, stage.GetBossTypeForWave(stage.TotalWave));
            Assert.Equal(EncounterData.BossKind.NONE, stage.GetBossTypeForWave(1));
            string boss = stage.GetBossScriptName(stage.TotalWave, stage.GetWave(stage.TotalWave).TeamMember[0].HenchID);
            Assert.NotNull(typeof(GameManager).Assembly.GetType(boss));
            Assert.All(SkillDataTable.Singleton.GetAll(), s => Assert.False(string.IsNullOrEmpty(s.EndEffect)));
        }

        // A fusion takes the coins the fusion window shows for it.
        [Fact]
        public void ServerFusionTakesTheCostShown()
        {
            rig.LoggedIn();
            HenchUserData[] henches = HenchUserDataTable.Singleton.GetAll().ToArray();
            int coins = Player.Coins, cost = RankFusionDataTable.GetCost(henches[0], 1);
            rig.Succeed(c => ClientNetwork.REQUEST_FUSERESULT(c, henches[0], new[] { henches[1] }), FUNC_ID.FN_ID_REQUEST_FUSERESULT);
            Assert.True(cost > 0);
            Assert.Equal(coins - cost, Player.Coins);
        }

        // Collecting a notice with a hench box puts a hench of the box's range in
        // the stable; a notice already collected is one the server no longer holds; a dismissed
        // notice pays nothing and is not in the player's data after a reload.
        [Fact]
        public void ServerNoticeGivesItsBoxOnce()
        {
            JsonObject notice = rig.Row("NOTIFICATION");
            notice["rewardHenchBox"] = (string)rig.Data["rows"]["ITEM"].AsArray().First(i => (string)i["productType"] == "HENCHBOX")["productId"];
            rig.LoggedIn();
            int henches = HenchUserDataTable.Singleton.GetAll().Count;
            string[] ids = { (string)notice["customId"] };
            RuleProbe probe = rig.Succeed(c => ClientNetwork.CONFIRM_NOTIFICATION(c, ids, true), FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
            HenchUserData boxed = ((NetworkComm.NotificationReward)probe.Param(FUNC_ID.FN_ID_CONFIRM_NOTIFICATION)).RewardHenchs.Single();
            Assert.Same(boxed, HenchUserDataTable.Singleton.Find(boxed.ID));
            Assert.Equal(henches + 1, HenchUserDataTable.Singleton.GetAll().Count);

            probe = rig.Send(c => ClientNetwork.CONFIRM_NOTIFICATION(c, ids, true), FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
            Assert.Equal(RESULT_CODE.FAIL_NOTEXISTED_ID, probe.Failures.Single().Value);

            string dismissed = (string)rig.Row("NOTIFICATION", 1)["customId"];
            int coins = Player.Coins;
            rig.Succeed(c => ClientNetwork.CONFIRM_NOTIFICATION(c, new[] { dismissed }, false), FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
            rig.Succeed(c => ClientNetwork.GET_NOTIFICATION(c), FUNC_ID.FN_ID_GET_NOTIFICATION);
            Assert.Null(NotificationDataTable.Singleton.Find(dismissed));
            Assert.Equal(coins, Player.Coins);
        }

        // A deleted friend stays gone on the next read of the friends; a stamina gift can't
        // be given again after a reload; an invitation is a friend request in the invited player's
        // mail.
        [Fact]
        public void ServerFriendCallsChangeTheRows()
        {
            rig.LoggedIn();
            FriendData friend = FriendDataTable.Singleton.FindFriend((string)rig.Row("FRIEND")["userId"]);
            rig.Succeed(c => ClientNetwork.REQUEST_TO_FRIEND(c, new[] { friend }, FriendData.FriendRequestType.GIVE_STAMINA), FUNC_ID.FN_ID_REQUEST_TOFRIEND);
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
            Assert.False(FriendDataTable.Singleton.FindFriend(friend.UserID).IsOkToGiveStamina);

            rig.Succeed(c => ClientNetwork.DELETE_FRIEND(c, friend), FUNC_ID.FN_ID_DELETE_FRIEND);
            rig.Succeed(c => ClientNetwork.UPDATE_FRIEND(c), FUNC_ID.FN_ID_GET_FRIEND);
            Assert.Null(FriendDataTable.Singleton.FindFriend(friend.UserID));

            rig.Succeed(c => ClientNetwork.GET_RANDOMUSER(c, 15), FUNC_ID.FN_ID_GET_RANDOMUSER);
            FriendData stranger = FriendDataTable.Singleton.GetRentableRandomUserList().Single();
            string me = Player.ID;
            rig.Succeed(c => ClientNetwork.INVITE_FRIEND(c, stranger), FUNC_ID.FN_ID_INVITE_FRIEND);
            rig.Succeed(c => ClientNetwork.LOGIN(c, stranger.UserID), FUNC_ID.FN_ID_LOGIN_USER);
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
            MailData request = MailDataTable.Singleton.GetMailListWithType(MailData.MailType.REQUEST_FRIEND).Single();
            Assert.Equal(me, request.FriendID);
        }

        // The first login of a day moves the login day on; its reward, which the daily
        // reward window adds on the client, is the server's too from the next call on; a second
        // login that day has none.
        [Fact]
        public void ServerDailyLoginRewardIsCredited()
        {
            rig.Connect();
            string id = (string)rig.Row("USER")["userId"];
            rig.Succeed(c => ClientNetwork.LOGIN(c, id), FUNC_ID.FN_ID_LOGIN_USER);
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
            Assert.True(Player.ReadyToGetDailyReward);
            DailyRewardData reward = DailyRewardDataTable.Singleton.GetDailyRewardForLoginDay(Player.LoginDay);
            Assert.Equal((int)rig.Row("USER")["coin"], Player.Coins);

            rig.Succeed(c => ClientNetwork.UPDATE_USERINFO(c), FUNC_ID.FN_ID_GET_USER);
            Assert.Equal((int)rig.Row("USER")["coin"] + reward.RewardCoins, Player.Coins);
            rig.Succeed(c => ClientNetwork.LOGIN(c, id), FUNC_ID.FN_ID_LOGIN_USER);
            Assert.False(Player.ReadyToGetDailyReward);
            rig.Succeed(c => ClientNetwork.UPDATE_USERINFO(c), FUNC_ID.FN_ID_GET_USER);
            Assert.Equal((int)rig.Row("USER")["coin"] + reward.RewardCoins, Player.Coins);
        }

        // With ASSETBUNDLE_URL and IMAGERESOURCE_URL pointing at the stand-in, the
        // boot's asset check downloads the bundles from it and is ready; a boss battle's henches,
        // the zone of the way back and a notification's image come from it too, and the stable's
        // info shows each hench's two skills.
        [Fact]
        public void ServerAssetCheckDownloadsFromTheStandIn()
        {
            string server = Boot(rig);
            Assert.True(Engine.RunUntil(() => NetworkComm.Singleton != null && NetworkComm.Singleton.IsConnectedToServer, 15f), rig.Log);
            rig.Succeed(c => ClientNetwork.LOGIN(c, (string)rig.Row("USER")["userId"]), FUNC_ID.FN_ID_LOGIN_USER);
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
            Assert.Equal(server + "bundles/", SystemConfig.URL_ASSETBUNDLE);
            Assert.Equal(server + "images/", SystemConfig.URL_IMAGERESOURCE);

            // As GameManager.BeginState checks a first start's (minimum) download, and downloads.
            // Henches' bundles come when they are spawned, as a minimum download leaves them.
            AssetBundleManager abm = WindowKit.FromLoadScene<AssetBundleManager>();
            Assert.True(Engine.RunUntil(() => abm.CurStatus == AssetBundleManager.Status.STATE_READY, 15f), rig.Log);
            abm.SetEventDelegateForStatus(AssetBundleManager.Status.STATE_CHECKING, (start, number, www, data) => { if (!start) abm.RunDownloading(); });
            Assert.True(abm.RunChecking(AssetVersionData.AssetBundleKind.ABKIND_ICON, false));
            Assert.True(Engine.RunUntil(() => abm.CurStatus == AssetBundleManager.Status.STATE_READY && !abm.ActualNeedToDownloadList.Any(d => d.NeedToDownload()), 15f), rig.Log);
            Assert.Contains("GET /bundles/android/shared/shared.nta -> 1024 bytes", rig.Log);

            EncounterData stage = EncounterDataTable.Singleton.Find("10105");
            rig.Succeed(c => ClientNetwork.START_BATTLE(c, stage.ID, string.Empty), FUNC_ID.FN_ID_START_BATTLE);
            HenchTeamData team = HenchTeamDataTable.Singleton.CurTeamData;
            foreach (string hench in stage.Wave.SelectMany(w => w.TeamMember).Concat(new[] { team.GetMember(0), team.GetMember(1) }).Select(h => h.HenchID).Distinct())
            {
                abm.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_HENCH, hench, spawned => { });
                Assert.True(Engine.RunUntil(() => rig.Log.Contains("GET /bundles/henchs/" + hench + ".nta -> 2048 bytes"), 15f), rig.Log);
            }

            // The way back from the battle spawns its stage's zone, then its subzone, as
            // ScreenManager.JumpTo and Zone name them.
            foreach (string zone in new[] { stage.Dungeon.ToString(), string.Format("{0}_{1:D2}", stage.Dungeon, stage.ZoneID) })
            {
                abm.StartSpawning(AssetVersionData.AssetBundleKind.ABKIND_ZONE, zone, spawned => { });
                Assert.True(Engine.RunUntil(() => rig.Log.Contains("GET /bundles/zones/" + zone + ".nta -> 4096 bytes"), 15f), rig.Log);
            }

            // The stable's info of each hench the player holds, as a tap on its slot fills it,
            // shows both its skills with the icons downloaded.
            UIWindow stable = new GameObject("UIStable").AddComponent<UIWindow>();
            UIBasicHenchInfo info = WindowKit.Child(stable.gameObject, "info").AddComponent<UIBasicHenchInfo>();
            WindowKit.Link(info, "henchName", "expSlider", "hpValue", "atkValue", "spdValue", "spcValue", "spriteSPC1", "spriteSPC2");
            foreach (HenchUserData hench in HenchUserDataTable.Singleton.GetAll())
            {
                info.SetInfo(stable, hench);
                Assert.Equal(hench.Skill[1].GetThumbnailID(), info.spriteSPC2.spriteName);
            }

            WWW image = new WWW(NotificationDataTable.Singleton.GetAll().Single(n => n.HasImageInsteadOfDescription).DescriptionID);
            Assert.True(Engine.RunUntil(() => image.isDone, 15f));
            Assert.Null(image.error);
        }
    }
}
