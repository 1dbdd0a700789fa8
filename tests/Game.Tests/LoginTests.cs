// Tests of the login's hand-ons, from a game just
// started: scene "load" laid out with WindowKit, the player's taps on the loading screen and on the
// boxes the LOGIN answer opens, each request read off NetworkComm's queue and answered through its
// handler, on to scene "main"; then the mail and stamina gift windows.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using JaltaTo;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LoginTests : IDisposable
    {
        readonly WindowKit kit = new WindowKit();

        public LoginTests()
        {
            // A game just started has made no table yet (TableKit only empties them). The tables
            // dropped are finalized now, before new ones are made (a table's finalizer empties its
            // class's singleton).
            foreach (Type t in typeof(NetworkComm).Assembly.GetTypes())
            {
                FieldInfo singleton = t.GetField("mySingleton", BindingFlags.NonPublic | BindingFlags.Static);
                if (t.Name.EndsWith("DataTable") && singleton != null) singleton.SetValue(null, null);
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public void Dispose() { kit.Dispose(); }

        static GameManager Game { get { return GameManager.Singleton; } }

        // The full data with no bundle listed, so that the asset check has nothing to fetch.
        static readonly string Rows = Regex.Replace(TableKit.AllRows, @",\s*\{'dataKind':26,[^}]*\}", "");

        // The player's row as the LOGIN answer carries it.
        static JsonData User(string rows = null)
        {
            JsonData all = TableKit.Json(rows ?? Rows);
            for (int i = 0; i < all.Count; i++)
            {
                if ((int)all[i]["dataKind"] == (int)DATA_KIND.USER) return all[i];
            }
            return null;
        }

        // The one request of funcID sent since the last look, answered through its handler.
        NetworkComm.WWWCallInstance Answer(FUNC_ID funcID, JsonData response, RESULT_CODE result = RESULT_CODE.SUCCESS)
        {
            NetworkComm.WWWCallInstance call = TableKit.TakeCalls().SingleOrDefault(c => c.FuncID == funcID);
            Assert.True(call != null, "No " + funcID + " sent in " + Game.CurrentGameState + "\n" + kit.Log);
            call.OnReceiveEvent(result, call.Input, response);
            return call;
        }

        // Scene "load" as the login uses it: player/'s objects, the loading screen with its buttons,
        // the boxes the LOGIN answer opens, and the window scene "main" opens first; the server
        // reached.
        UIMessagebox Boot()
        {
            WindowKit.Widget(kit.LoadingScreen().gameObject, "facebook/Button_loginFacebook");
            kit.Window<UIGameService>("UIGameService");
            UIMessagebox box = kit.Messagebox<UIMessagebox>();
            UINoticeNicknameInput nickname = kit.Window<UINoticeNicknameInput>("UINoticeNicknameInput", "label_result", "check/button_Check", "ok/button_OK",
                "cancel/button_Cancel");
            WindowKit.Widget(nickname.gameObject, "input_nameField").AddComponent<UIInput>();
            UISelectAvatarHench avatar = kit.Window<UISelectAvatarHench>("UISelectAvatarHench", "button_gamestart");
            avatar.spriteAvatar = new[] { WindowKit.Widget(avatar.gameObject, "sprite_npc_Female1").GetComponent<UISprite>() };
            avatar.spriteAvatar[0].spriteName = "npc_Female1";
            avatar.spriteHench = new[] { WindowKit.Widget(avatar.gameObject, "sprite_icon_101").GetComponent<UISprite>() };
            avatar.spriteHench[0].spriteName = "icon_101";
            kit.Window<UINoticeLinkData>("UINoticeLinkData", "label_nickname", "label_level", "button_createNew", "button_linkData");
            kit.Window<UIWindow>("UIDailyRewards");
            kit.Window<UIWindow>("UINotification");
            kit.Window<UIWindow>("UIQuestDialog");
            TableKit.Net.IsConnectedToServer = true;
            kit.Load();
            Assert.True(Game.CurrentGameState == "PluginLoginState", Game.CurrentGameState + "\n" + kit.Log);
            return box;
        }

        // The full data answered, then the boot goes on to scene "main".
        void ToMain(string rows = null)
        {
            Answer(FUNC_ID.FN_ID_GET_ALLDATA, TableKit.Json(rows ?? Rows));
            InMain();
        }

        void InMain()
        {
            kit.Frames(1f);
            Assert.True(Game.CurrentGameState == "MainSceneState", Game.CurrentGameState + "\n" + kit.Log);
            Assert.Equal("main", Application.loadedLevelName);
        }

        // The Facebook login tapped and answered with user, whose account player u1 already
        // holds: the window offering to link to him opens.
        UIWindow LinkOffered(JsonData user)
        {
            kit.Click(UILoadingScreen.Singleton.GetUIWindow(), "Button_loginFacebook");
            kit.Frames(0.1f);
            user["otherAccount"] = TableKit.Json("{'userId':'u1','name':'Player','level':7}");
            Answer(FUNC_ID.FN_ID_LOGIN_USER, user, RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT);
            UIWindow link = UIWindow.GetUIWindowWithName("UINoticeLinkData");
            Assert.True(link.IsOpened, kit.Log);
            return link;
        }

        // A new Facebook player types a free name, taps Check then OK, is taken to the
        // avatar choice and, with the hench chosen, into the game.
        [Fact]
        public void LoginNewFacebookPlayerNamesHimselfThenChoosesTheAvatar()
        {
            FB.Init(null);
            Boot();
            kit.Click(UILoadingScreen.Singleton.GetUIWindow(), "Button_loginFacebook");
            kit.Frames(0.1f);
            JsonData user = User();
            user["name"] = string.Empty;
            Answer(FUNC_ID.FN_ID_LOGIN_USER, user, RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH);
            UIWindow nickname = UIWindow.GetUIWindowWithName("UINoticeNicknameInput");
            Assert.True(nickname.IsOpened, kit.Log);

            nickname.GetUIInput("input_nameField").value = "Newbie";
            kit.Click(nickname, "button_Check");
            Answer(FUNC_ID.FN_ID_CHANGE_NAME, TableKit.Json("{'userName':'Newbie'}"));
            kit.Click(nickname, "button_OK");
            UIWindow avatar = UIWindow.GetUIWindowWithName("UISelectAvatarHench");
            Assert.False(nickname.IsOpened);
            Assert.True(avatar.IsOpened, kit.Log);

            kit.Click(avatar, "button_gamestart");
            Answer(FUNC_ID.FN_ID_SELECT_DEFAULTHENCH, TableKit.Json("{}"));
            ToMain();
            Assert.Equal("Newbie", SystemConfig.StoredUserName);
        }

        // The start button for a player who has played on this device: LOGIN, then all data asked.
        void LogInAgain()
        {
            SystemConfig.StoredUserID = "u1";
            kit.Click(UILoadingScreen.Singleton.GetUIWindow(), "Button_startGame");
            kit.Frames(0.1f);
            Answer(FUNC_ID.FN_ID_LOGIN_USER, User());
        }

        // A returning player whose current team has no leader selects the first team that
        // has one, and enters scene "main".
        [Fact]
        public void LoginReturningPlayerWithNoLeaderSelectsATeamThenEntersMain()
        {
            Boot();
            LogInAgain();
            Answer(FUNC_ID.FN_ID_GET_ALLDATA, TableKit.Json(Rows.Replace("{'dataKind':9,'id':'1','member1Id':'h1','member2Id':''}",
                "{'dataKind':9,'id':'1','member1Id':'','member2Id':''},{'dataKind':9,'id':'2','member1Id':'h1','member2Id':''}")));
            kit.Frames(0.1f);
            Assert.Equal("2", (string)TableKit.Body(Answer(FUNC_ID.FN_ID_SELECT_TEAM, TableKit.Json("{'id':'2'}")))["id"]);
            InMain();
            Assert.Equal("2", UserDataTable.Singleton.Player.TeamID);
        }

        // A Facebook account that is already another player's; "link data", confirmed,
        // takes that account over and reloads its data during the login.
        [Fact]
        public void LoginLinkDataTakesTheOtherAccountOver()
        {
            FB.Init(null);
            FB.Login("user_friends", null);
            UIMessagebox box = Boot();
            SystemConfig.StoredUserID = "u9";
            UIWindow link = LinkOffered(User());
            Assert.Equal("Player", link.GetUILabel("label_nickname").text);

            kit.Click(link, "button_linkData");
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            Assert.Equal("u1", SystemConfig.StoredUserID);
            Assert.False(link.IsOpened);
            ToMain();
        }

        // On a later start, when the device holds the player's id and the game has set none
        // yet: "create new", confirmed, sends TRY_CONVERSION with the logged-in player's id.
        [Fact]
        public void LoginCreateNewOnALaterStartSendsThePlayersId()
        {
            FB.Init(null);
            FB.Login("user_friends", null);
            UIMessagebox box = Boot();
            SystemConfig.StoredUserID = "u9";
            SystemConfig.ID_PLAYER = string.Empty;
            JsonData user = User();
            user["userId"] = "u9";
            UIWindow link = LinkOffered(user);

            kit.Click(link, "button_createNew");
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            Assert.Equal("u9", (string)TableKit.Body(WindowKit.Call(FUNC_ID.FN_ID_TRY_CONVERSION))["userId"]);
        }

        // On a device whose stored player the server doesn't know: the login's
        // FAIL_NOTEXISTED_ID brings up box 23, whose OK quits.
        [Fact]
        public void LoginUnknownStoredPlayerShowsBox23()
        {
            UIMessagebox box = Boot();
            SystemConfig.StoredUserID = "u9";
            kit.Click(UILoadingScreen.Singleton.GetUIWindow(), "Button_startGame");
            kit.Frames(0.1f);
            Answer(FUNC_ID.FN_ID_LOGIN_USER, null, RESULT_CODE.FAIL_NOTEXISTED_ID);
            Assert.True(box.IsOpened, kit.Log);
            Assert.Equal("23_DESCRIPTION", box.GetUILabel("Label_message").text);
            kit.Frames(0.3f);
            kit.Click(box, "button_ok");
            kit.Frames(0.1f);
            Assert.True(Engine.HasQuit, kit.Log);
        }

        // The avatar choice fails; the reload box's yes asks for all data again
        // during the login, and the boot enters scene "main".
        [Fact]
        public void LoginReloadAfterAFailedAvatarChoiceEntersMain()
        {
            UIMessagebox box = Boot();
            kit.Click(UILoadingScreen.Singleton.GetUIWindow(), "Button_startGame");
            kit.Frames(0.1f);
            Answer(FUNC_ID.FN_ID_LOGIN_USER, User(), RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH);
            UIWindow avatar = UIWindow.GetUIWindowWithName("UISelectAvatarHench");
            Assert.True(avatar.IsOpened, kit.Log);
            kit.Click(avatar, "button_gamestart");
            Answer(FUNC_ID.FN_ID_SELECT_DEFAULTHENCH, null, RESULT_CODE.FAIL);
            Assert.Equal("5_DESCRIPTION", box.GetUILabel("Label_message").text);
            kit.Frames(0.3f);
            kit.Click(box, "button_yes");
            ToMain();
        }

        // A player with an empty mailbox enters scene "main", whose first entry looks for
        // stamina gifts in the mail.
        [Fact]
        public void LoginPlayerWithNoMailEntersMain()
        {
            Boot();
            LogInAgain();
            ToMain(Regex.Replace(Rows.Replace("'loginDay':3", "'loginDay':0"), @"\{'dataKind':16,[^}]*\},", ""));
            Assert.Empty(MailDataTable.Singleton.GetAll());
            Assert.True(UIWindow.GetUIWindowWithName("UINotification").IsOpened, kit.Log);
        }

        // In town the nickname box starts no login; its OK only closes it.
        [Fact]
        public void LoginNicknameInTownStartsNoLogin()
        {
            Boot();
            LogInAgain();
            ToMain();
            // As M3FacebookComm opens it when a Facebook login from the options answers.
            UIWindow nickname = UIWindow.GetUIWindowWithName("UINoticeNicknameInput");
            nickname.Open(true);
            nickname.GetUIInput("input_nameField").value = "Newbie";
            kit.Click(nickname, "button_Check");
            Answer(FUNC_ID.FN_ID_CHANGE_NAME, TableKit.Json("{'userName':'Newbie'}"));
            kit.Click(nickname, "button_OK");
            kit.Frames(0.1f);
            Assert.False(nickname.IsOpened);
            Assert.Empty(TableKit.TakeCalls());
            Assert.False(UIWindow.GetUIWindowWithName("UISelectAvatarHench").IsOpened);
            Assert.Equal("MainSceneState", Game.CurrentGameState);
        }

        // The tables the game reads once the data is in are made, empty, when the full data
        // has no row of their kind.
        [Fact]
        public void LoginAllDataWithNoRowOfAKindStillMakesItsTable()
        {
            TableKit.LoadAllData("[" + User().ToJson() + "]");
            foreach (Type table in new[] { typeof(FriendDataTable), typeof(SkillDataTable), typeof(HenchMixingRateDataTable), typeof(HenchUserDataTable),
                typeof(HenchTeamDataTable), typeof(QuestDataTable), typeof(EncounterDataTable), typeof(EncounterQuestDataTable), typeof(MailDataTable),
                typeof(NotificationDataTable), typeof(RetryDataTable), typeof(HenchPriceDataTable), typeof(PVPRankingRewardDataTable), typeof(WorldBossDataTable),
                typeof(DailyRewardDataTable), typeof(SpecialEncounterDataTable), typeof(DailyMissionDataTable) })
            {
                Assert.True(table.GetProperty("Singleton").GetValue(null) != null, table.Name);
            }
        }

        // The mail asked for after a battle is loaded; the mail window lists both
        // requests.
        [Fact]
        public void MailAnswerShowsBothRequestsInTheMailWindow()
        {
            TableKit.LoadAllData();
            kit.Scene();
            UIMail mail = kit.Window<UIMail>("UIMail", "checkbox_01FriendRequests", "checkbox_02Notifications", "requests/label_new", "notifications/label_new");
            WindowKit.Widget(mail.gameObject, "checkbox_01FriendRequests").GetComponent<UIToggle>().value = true;
            mail.labelRequestNewCount = WindowKit.Widget(mail.gameObject, "requests/label_new").GetComponent<UILabel>();
            mail.labelNotificationNewCount = WindowKit.Widget(mail.gameObject, "notifications/label_new").GetComponent<UILabel>();
            mail.GridRequest = WindowKit.Child(mail.gameObject, "gridRequest").AddComponent<UIGrid>();
            mail.GridNotification = WindowKit.Child(mail.gameObject, "gridNotification").AddComponent<UIGrid>();
            mail.FriendRequestEmpty = WindowKit.Child(mail.gameObject, "empty");
            GameObject prefab = WindowKit.Widget(new GameObject("prefab"), "button_requestMail");
            UISocialRequestMail row = prefab.AddComponent<UISocialRequestMail>();
            row.labelUserName = WindowKit.Child(prefab, "name").AddComponent<UILabel>();
            row.labelRequestTitle = WindowKit.Child(prefab, "title").AddComponent<UILabel>();
            row.objNew = WindowKit.Child(prefab, "new");
            mail.prefabRequestMail = prefab;
            kit.Load();

            // As ResultFirstScene asks for it.
            Assert.True(ClientNetwork.GET_MAIL(new RuleProbe()));
            Answer(FUNC_ID.FN_ID_GET_MAIL, TableKit.Json(@"[{'customId':'m2','mailType':'REQUEST_FRIEND','friendId':'r1','friendName':'Ann','friendLevel':2,'invitedGuild':''},
                {'customId':'m3','mailType':'REQUEST_FRIEND','friendId':'r2','friendName':'Bob','friendLevel':4,'invitedGuild':''}]"));
            UIMail.OpenUIForMail();
            kit.Frames(0.1f);
            Assert.Equal(new[] { "Ann", "Bob" }, mail.GridRequest.GetComponentsInChildren<UISocialRequestMail>().Select(m => m.labelUserName.text));
        }

        // In the stamina gifts window, a friend's send button sends him stamina and leaves
        // the window open; only the close button closes it.
        [Fact]
        public void StaminaGiftSendsToTheTappedFriendAndOnlyCloseCloses()
        {
            TableKit.LoadAllData(TableKit.AllRows.Replace("'okToStaminaFriendIds':['f2']", "'okToStaminaFriendIds':['f1']"));
            WindowKit.Art();
            kit.Scene();
            kit.Window<UIWindow>("UINotification");
            kit.Window<UIWindow>("UIQuestDialog");
            UINoticeStamina gifts = kit.Window<UINoticeStamina>("UINoticeStamina", "button_close", "Label_StaminaCount");
            gifts.GridFriendsList = WindowKit.Child(gifts.gameObject, "grid").AddComponent<UIGrid>();
            gifts.prefabSendtoAllItem = new GameObject("all");
            WindowKit.Widget(gifts.prefabSendtoAllItem, "button_sendToAll");
            GameObject prefab = new GameObject("friend");
            UISocialSlotFriend slot = prefab.AddComponent<UISocialSlotFriend>();
            slot.labelUserName = WindowKit.Widget(prefab, "label_name").GetComponent<UILabel>();
            slot.labelGuildName = WindowKit.Widget(prefab, "label_guild").GetComponent<UILabel>();
            slot.labelLevel = WindowKit.Widget(prefab, "label_level").GetComponent<UILabel>();
            slot.labelLastLogged = WindowKit.Widget(prefab, "label_last").GetComponent<UILabel>();
            slot.spriteAvatar = WindowKit.Widget(prefab, "sprite_avatar").GetComponent<UISprite>();
            slot.spriteFacebook = WindowKit.Widget(prefab, "sprite_facebook").GetComponent<UISprite>();
            slot.objSendStamina = WindowKit.Widget(prefab, "button_send");
            slot.objFavFriend = WindowKit.Widget(prefab, "checkbox_fav");
            slot.objFavFriend.AddComponent<BoxCollider>();
            gifts.prefabFriendsItem = prefab;
            kit.Load();

            // As GameManager opens it on the first entry to the main scene.
            gifts.Open(true);
            kit.Frames(0.1f);
            kit.Click(gifts, "button_SendStamina1");
            NetworkComm.WWWCallInstance send = WindowKit.Call(FUNC_ID.FN_ID_REQUEST_TOFRIEND);
            Assert.Equal("f1", (string)TableKit.Body(send)["userId"][0]);
            Assert.True(gifts.IsOpened, kit.Log);

            // The server refuses this time; the window waits for another tap.
            send.OnReceiveEvent(RESULT_CODE.FAIL, send.Input, null);
            kit.Click(gifts, "button_close");
            Assert.False(gifts.IsOpened);
        }
    }
}
