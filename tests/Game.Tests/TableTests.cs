// Tests of the game's data tables and the rules the jobs rest on: the rows of
// the full-data reply as NetworkComm hands them to each table, the copies kept on the device, the
// mixing, evolution, aid, reward and store rules, quest and daily-mission checks, the stamina
// timer, the download option, and the string tables. Requests the rules send are read off
// NetworkComm's call queue; nothing here goes to a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FiniteStateMachine;
using JaltaTo;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A NetworkCaller of the test's own: keeps every reply it gets.
    sealed class RuleProbe : NetworkCaller
    {
        /// <summary>
        /// Each success keeps its call id and the object the reply carried, in the order they came
        /// in. Param relies on that order to return the newest one, and the store and mission
        /// checks read Single() from this list to get the object a reply handed over.
        /// </summary>
        public readonly List<KeyValuePair<FUNC_ID, object>> Successes = new List<KeyValuePair<FUNC_ID, object>>();
        /// <summary>
        /// Failures keep the result code the game reported. A test can tell a refused call, such as
        /// a sold-out purchase, from one that has not been answered yet by looking at both lists,
        /// which is what Answered does.
        /// </summary>
        public readonly List<KeyValuePair<FUNC_ID, RESULT_CODE>> Failures = new List<KeyValuePair<FUNC_ID, RESULT_CODE>>();

        /// <summary>
        /// Both callbacks only record what they get. Nothing is rethrown or passed on, so a reply
        /// handled while the test runs leaves its trace here for the assertions that follow.
        /// </summary>
        public void OnSuccessfulCall(FUNC_ID funcID, object param = null) { Successes.Add(new KeyValuePair<FUNC_ID, object>(funcID, param)); }
        public void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID) { Failures.Add(new KeyValuePair<FUNC_ID, RESULT_CODE>(funcID, resultCode)); }
        public bool Succeeded(FUNC_ID funcID) { return Successes.Any(s => s.Key == funcID); }
        public bool Answered(FUNC_ID funcID) { return Succeeded(funcID) || Failures.Any(f => f.Key == funcID); }
        /// <summary>
        /// Enumerable.Last with a predicate throws InvalidOperationException when nothing matches.
        /// Call Param only after Succeeded is true for the same id.
        /// </summary>
        public object Param(FUNC_ID funcID) { return Successes.Last(s => s.Key == funcID).Value; }
    }

    // The shared set-up: a fresh engine, PlayerPrefs folder and emptied tables, and a NetworkComm
    // that never starts (so it doesn't connect) but runs its coroutines and queues the calls.
    static class TableKit
    {
        /// <summary>
        /// Public and non-public, instance and static members all match. This lets the helpers
        /// below reach private methods such as ReceiveAllData and Update, private fields such as
        /// CallQueue, and static singletons with one set of flags.
        /// </summary>
        const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Folder is set by Reset to a directory of this test's own and removed by TearDown. The
        /// localisation test writes its language files under Folder/Resources.
        /// </summary>
        public static string Folder;
        /// <summary>
        /// Net is the NetworkComm that Reset creates and registers as NetworkComm.Singleton.
        /// LoadAllData, TakeCalls and the stamina test call into it or read its private queue.
        /// </summary>
        public static NetworkComm Net;

        // One row of each kind the full-data reply carries, the henchs and skills first as the
        // stand-in server sends them (friends' and player's henchs look their kind up). Field
        // names are the ones the tables read.
        public const string AllRows = @"[
 {'dataKind':3,'id':'101','name':'HENCH_101','startLevel':1,'maxLevel':20,'race':'dragon','rarity':'COMMON','baseHp':120,'baseAtt':20,'baseSpeed':10,'baseSpecial':8,
  'skill1':'1001','skill2':'0','skill3':'','powRune':'NORMAL_LEVEL1','powRuneCond':5,'powName':'POW_101','powDescription':'POW_DESC_101'},
 {'dataKind':3,'id':'102','name':'HENCH_102','startLevel':1,'maxLevel':20,'race':'AQUA','rarity':'COMMON','baseHp':110,'baseAtt':18,'baseSpeed':12,'baseSpecial':9,
  'skill1':'0','skill2':'0','skill3':'0','powRune':'NORMAL_LEVEL1','powRuneCond':5,'powName':'POW_102','powDescription':'POW_DESC_102'},
 {'dataKind':3,'id':'201','name':'HENCH_201','startLevel':4,'maxLevel':30,'race':'NATURE','rarity':'UNCOMMON','baseHp':140,'baseAtt':24,'baseSpeed':12,'baseSpecial':10,
  'skill1':'1001','skill2':'0','skill3':'0','powRune':'HEAL_LEVEL2','powRuneCond':6,'powName':'POW_201','powDescription':'POW_DESC_201'},
 {'dataKind':4,'id':'1001','name':'SKILL_1001','description':'SKILL_DESC_1001','iconName':'skill_1001','rune':'dragon','runeCost':10,'effect':'PHYSICAL_DAMAGE','factor':'1.5','duration':2,
  'startEffect':'','trailEffect':'','endEffect':'','startEffectSound':'','trailEffectSound':'','endEffectSound':''},
 {'dataKind':1,'userId':'u1','name':'Player','profileImage':'','guild':'G1','servicePlatformKind':'facebook','servicePlatformId':'fb1','level':7,'xp':650,'xpStart':50,'xpEnd':100,
  'stamina':12,'maxStamina':20,'henchSlotCapacity':30,'gem':50,'coin':5000,'socialPoint':40,'dailyBonusPoint':10,'gotBonusReward1':true,'gotBonusReward2':false,
  'pvpStamina':3,'maxPvpStamina':5,'pvpRanking':9,'pvpLevel':2,'pvpTitle':'T','powerRate':11,'cp':20,'weeklyCp':5,'cpStart':0,'cpEnd':100,'leftTimeForThisWeekLeague':'604800',
  'friendIds':['f1','f2'],'favoriteFriendIds':['f2'],'okToRentFriendIds':['f1'],'okToStaminaFriendIds':['f2'],'okToStaminaGuildMemberIds':[],'ingameFriendNumber':2,'invitableFriendNumber':1,
  'loginDay':3,'isPurchasedInAppItems':false,'okToSocialReward':true,'isBoosterReward':false,'isBoughtPack1':false,'boosterTimes':0,'remainBoosterDay':0,
  'aid':[{'aidKind':'AID_FOR_RANDMIX','bombType':'CLUST_LEVEL2','runeCond':4}],'teamId':'1'},
 {'dataKind':2,'userId':'f1','name':'Friend','level':3,'guild':'','profileImage':'','lastPlayedTime':'1234','servicePlatformKind':'NONE','servicePlatformId':'',
  'pvpLevel':1,'pvpRanking':2,'pvpTitle':'','powerRate':0,'cp':20,'weeklyCp':20,'teamId':'1',
  'henchs':[{'customId':'9','henchId':'201','level':3,'xp':0,'xpStart':0,'xpEnd':100,'hp':140,'att':24,'speed':12,'special':10,'isFavorite':false}]},
 {'dataKind':5,'id':'1','base':'101','material':[{'matId':'102','matNum':1,'matKind':'AQUA','matRarity':'COMMON'}],'costCoin':500,'costGem':0,'result':'201','isUnlocked':false,'turns':10,'condConnectRune':'1|2|0|0|0|3'},
 {'dataKind':6,'id':'1','hench1':'101','hench2':'102','costCoin':300,'costGem':2,'result':'201','isUnlocked':true,'hench1Kind':'DRAGON','hench1Rarity':'COMMON','hench2Kind':'AQUA','hench2Rarity':'COMMON',
  'resultKind':'NATURE','resultRarity':'UNCOMMON','turns':10,'condConnectRune':'1,1,0,0,0,2'},
 {'dataKind':7,'id':'1','hench1Rarity':'COMMON','hench2Rarity':'common','costCoin':200,'firstGoalRune':10,'secondGoalRune':20},
 {'dataKind':8,'customId':'h1','henchId':'101','level':2,'xp':10,'xpStart':10,'xpEnd':100,'hp':125,'att':21,'speed':10,'special':8,'isFavorite':true},
 {'dataKind':8,'customId':'h2','henchId':'102','level':1,'xp':0,'xpStart':0,'xpEnd':100,'hp':110,'att':18,'speed':12,'special':9,'isFavorite':false},
 {'dataKind':9,'id':'1','member1Id':'h1','member2Id':''},
 {'dataKind':10,'dungeon':1,'zone':2,'stage':3,'rewardHenchNumber':2,'rewardHench':'101~102','rewardHenchProbability':'30|70','rewardExp':30,'rewardCoin':100,
  'rewardFormulaKind':'FORMULA_MIX','rewardFormulaId':'1~2','rewardFormulaRate':20},
 {'dataKind':11,'id':'1001','type':'Level','isTutorial':false,'isInteractive':false,'isStoryQuest':true,'titleId':'QT','descriptionId':'QD','targetIcon':'','questGiverImage':'',
  'destCondKind':'SUB_ZONE','destCond':'101','countCondKind':'NONE','countCond':0,'maxCountCond':0,'boolCondKind':'NONE','boolCond':false,'equestCond':'',
  'isOpened':true,'isCleared':false,'getReward':false,'isNew':true,'rewardCoin':200,'rewardGem':1,'rewardExp':50,'rewardHenchId':'','rewardHenchNumber':0,'rewardFormulaId':'',
  'dialogId':['D1','D2'],'leftSpeakerImage':['L1','L2'],'rightSpeakerImage':['R1','R2'],'speakerSide':[0,1]},
 {'dataKind':12,'dungeon':1,'zone':1,'stage':1,'costStamina':2,'isOpened':true,'isCleared':false,'isNew':true,'isTutorial':false},
 {'dataKind':13,'userId':'r1','name':'Stranger','level':2,'guild':'','profileImage':'','lastPlayedTime':'0','servicePlatformKind':'NONE','servicePlatformId':'',
  'pvpLevel':1,'pvpRanking':3,'pvpTitle':'','powerRate':0,'cp':10,'weeklyCp':10,'teamId':'1',
  'henchs':[{'customId':'1','henchId':'102','level':2,'xp':0,'xpStart':0,'xpEnd':100,'hp':110,'att':18,'speed':12,'special':9,'isFavorite':false}]},
 {'dataKind':14,'id':'10101','type':'WinBattle','dungeon':1,'titleId':'ET','descriptionId':'ED','questGiverImage':'','countCondKind':'DRAGON_RUNE','countCond':20,'boolCondKind':'NONE',
  'isOpened':true,'isCleared':false,'rewardCoin':50,'rewardGem':1,'rewardExp':20,'rewardHenchNumber':0,'rewardFormulaId':'',
  'dialogId':['E1'],'leftSpeakerImage':['L'],'rightSpeakerImage':['R'],'speakerSide':[1]},
 {'dataKind':15,'productId':'coin_1000','productType':'COIN','productIconName':'icon_coin','name':'ITEM_COIN','description':'ITEM_DESC_COIN',
  'rewardCoin':1000,'rewardGem':0,'costCoin':0,'costGem':10,'costSocialPoint':0,'costRealCurrency':'0','rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':'','sale':true,
  'saleCostCoin':0,'saleCostGem':7,'saleCostSocialPoint':0,'saleCostRealCurrency':'0','startSalePeriod':'2015-01-01','endSalePeriod':'2015-01-31','endSalePeriodServerTime':'1422662400'},
 {'dataKind':16,'customId':'m1','mailType':'ReceivedStamina','friendId':'f1','friendName':'Friend','friendLevel':3,'invitedGuild':''},
 {'dataKind':17,'customId':'n1','notificationType':'Promotion','description':'NOTICE','hasImage':false,'period':3,'productType':'GEM','rewardCoin':100,'rewardGem':0,'rewardHenchBox':'','rewardKind':''},
 {'dataKind':18,'retryKind':'RETRY_BATTLE','costCoin':0,'costGem':3,'value':5},
 {'dataKind':19,'rarity':'uncommon','basePrice':100,'pricePerLevel':20},
 {'dataKind':20,'id':'1','inviteCount':5,'rewardCoin':500,'rewardGem':0,'rewardHenchBox':''},
 {'dataKind':21,'id':'1','rankType':'RANKED','rankingMin':1,'rankingMax':10,'rewardCoin':1000,'rewardGem':5,'rewardHenchBox':'','rewardHenchBoxNumber':0},
 {'dataKind':22,'customId':'w1','worldBossId':'7','henchId':'201','level':10,'hp':1500,'bossMaxHp':2000,'costStamina':3,'leftTime':86400,
  'discoveredUserName':'Player','victorUserName':'','isOpened':true,'isCleared':false,'isFinished':false,'getReward':false,'getDiscoverReward':false,'rewardWinCoin':500,'rewardWinExp':100},
 {'dataKind':23,'loginDay':2,'rewardCoin':200,'rewardGem':1},
 {'dataKind':24,'dungeon':9,'zone':1,'stage':2,'costStamina':3,'isOpened':true,'isCleared':false,'isNew':true,'isTutorial':false,'timeLimit':7200},
 {'dataKind':25,'id':'2501010001','targetIcon':'','description':'MISSION_FUSE','countCondKind':'fuse_done','maxCount':3,'count':3,'henchKind':'INVALID','henchRarity':'INVALID',
  'rewardCoin':100,'rewardGem':0,'rewardBonusPoint':10,'goal1BonusPoint':10,'goal1RewardGem':1,'goal2BonusPoint':30,'goal2RewardGem':3,'timeLimit':'86400','isCleared':false,'getReward':false},
 {'dataKind':26,'filename':'android/zones/iron','filenamein':'','version':3,'size':1024},
 {'dataKind':26,'filename':'henchs/101','filenamein':'','version':1,'size':2048},{'dataKind':26,'filename':'henchs/102','filenamein':'','version':1,'size':2048}
]";

        /// <summary>
        /// Reset must run before a test touches any table, window or engine object, because it
        /// discards the engine, empties every table and replaces NetworkComm. The test classes call
        /// it from their constructors, and ServiceKit calls it from its own.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            // Tables dropped by other tests are finalized now, not in the middle of this one (a
            // table's finalizer clears what it holds).
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // A new Guid in "N" form, 32 hex digits without dashes, gives each test its own
            // directory. Values one test stores on the device therefore never show up in another
            // test.
            Folder = Path.Combine(Path.GetTempPath(), "trules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Both variables are set to paths inside the new folder: the data variable to the
            // folder itself and the resources variable to a Resources folder under it. TearDown
            // clears only the resources variable, and the next Reset sets both again.
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", Folder);
            Environment.SetEnvironmentVariable("UNITY_STANDIN_RESOURCES", Path.Combine(Folder, "Resources"));

            // Only a type that meets all three conditions is touched: its name ends in DataTable,
            // it is not generic, and it has a public static Singleton. A table whose singleton
            // exists is emptied through a parameterless Clear, and one not created yet stays null.
            foreach (Type t in typeof(NetworkComm).Assembly.GetTypes())
            {
                PropertyInfo singleton = t.GetProperty("Singleton", BindingFlags.Public | BindingFlags.Static);
                if (!t.Name.EndsWith("DataTable") || t.IsGenericType || singleton == null) continue;
                object table = singleton.GetValue(null);
                if (table != null) t.GetMethod("Clear", Type.EmptyTypes).Invoke(table, null);
            }
            // The stage the last test picked to play is dropped too.
            if (EncounterDataTable.Singleton != null) EncounterDataTable.Singleton.SubzoneToPlay = null;
            // These rarity lists are static, not part of the table instance that Clear empties.
            // They are cleared by hand so that henchs from an earlier load cannot answer rarity
            // lookups in this test.
            HenchDataTable.CommonHenchList.Clear();
            HenchDataTable.UncommonHenchList.Clear();
            HenchDataTable.RareHenchList.Clear();
            HenchDataTable.EpicHenchList.Clear();
            HenchDataTable.LegendHenchList.Clear();
            // Windows registered by name in earlier tests are dropped. The quest and state-machine
            // singletons are set to null through their private fields, so the next use starts from
            // nothing.
            UIWindow.UIWindows.Clear();
            SetField(typeof(QuestManager), null, "mySingleton", null);
            SetField(typeof(FSMManager), null, "mySingleton", null);
            // The push plugin anew, without the listeners of the last test's managers.
            SetField(typeof(SA_Singleton<GoogleCloudMessageService>), null, "myInstance", null);

            // The server's clock is this machine's.
            SystemConfig.ServerStartTime = SystemConfig.ClientStartTime = SystemConfig.GetClientTime();

            // This is a plain new component with no manager objects around it, so each test begins
            // with an empty call queue and no loading state left from a previous test.
            Net = new GameObject("NetworkComm").AddComponent<NetworkComm>();
            // While disabled, the engine loop never calls NetworkComm's Start or Update. The
            // stamina test calls Update itself through Call when it wants the timers to run.
            Net.enabled = false;
            NetworkComm.Singleton = Net;
        }

        /// <summary>
        /// TearDown resets the engine first, so no object of this test is still running when
        /// NetworkComm.Singleton is set to null and the folder is removed.
        /// </summary>
        public static void TearDown()
        {
            Engine.Reset();
            NetworkComm.Singleton = null;
            Environment.SetEnvironmentVariable("UNITY_STANDIN_RESOURCES", null);
            // If the folder cannot be removed, it is left in the temp directory instead of failing
            // a test that has already passed.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }

        public static JsonData Json(string text)
        {
            // Every single quote becomes a double quote, so rows can be written in C# verbatim
            // strings without escaping. A value that needs an apostrophe cannot be written this
            // way.
            return JsonMapper.ToObject(text.Replace('\'', '"'));
        }

        // The full-data reply as NetworkComm receives it: ReceiveAllData, the loading coroutine on
        // the frame loop, then the caller told.
        public static void LoadAllData(string rows = AllRows)
        {
            RuleProbe probe = new RuleProbe();
            // ReceiveAllData is private. It is called with SUCCESS and the probe wrapped in an
            // NCaller, which is how NetworkComm receives the reply for its caller.
            Call(Net, "ReceiveAllData", RESULT_CODE.SUCCESS, new NCaller(probe), Json(rows));
            // At most 20 steps of 0.05 s, one second of engine time, stopping as soon as the probe
            // sees FN_ID_GET_ALLDATA succeed. A load that fails, or takes longer, ends in the
            // assertion below.
            for (int frame = 0; frame < 20 && !probe.Succeeded(FUNC_ID.FN_ID_GET_ALLDATA); frame++)
            {
                Engine.Step(0.05f);
            }
            Assert.True(probe.Succeeded(FUNC_ID.FN_ID_GET_ALLDATA), "The full-data load didn't finish");
        }

        // The requests queued since the last look, taken off the queue so they are never relayed.
        public static List<NetworkComm.WWWCallInstance> TakeCalls()
        {
            // CallQueue is private and holds each request queued by the game's calls. Because Net
            // is disabled and never connects, the queue is not sent anywhere while the test looks
            // at it.
            var queue = (List<NetworkComm.WWWCallInstance>)GetField(Net, "CallQueue");
            // The requests are copied before the queue is cleared, so the returned list keeps
            // them. The next TakeCalls returns only the requests queued after this one.
            var calls = new List<NetworkComm.WWWCallInstance>(queue);
            queue.Clear();
            return calls;
        }

        // The request body the call sent.
        public static JsonData Body(NetworkComm.WWWCallInstance call)
        {
            // OnGetJsonData turns the call's Input into the JSON text the call would send. Its
            // parameters sit under the "request" member, which Checked and the mission test read
            // field by field.
            return JsonMapper.ToObject(call.OnGetJsonData(call.Input))["request"];
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Passing a Type calls a static method on that type. Any other object is used both to
            // find the method and as the instance to call it on.
            Type type = target as Type ?? target.GetType();
            // The first method whose name and number of parameters match is chosen. Argument types
            // are not compared, so among overloads with the same count, the one reflection lists
            // first is called.
            MethodInfo info = type.GetMethods(AnyMember).First(m => m.Name == method && m.GetParameters().Length == args.Length);
            try
            {
                return info.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                // Re-throwing the inner exception lets a failing call show the game's own
                // exception type and message in the test output, instead of
                // TargetInvocationException.
                throw e.InnerException;
            }
        }

        public static object GetField(object target, string name)
        {
            // The field is looked up on the runtime type of target, so target must be an instance.
            // Static fields are set through SetField, which takes the type separately.
            return target.GetType().GetField(name, AnyMember).GetValue(target);
        }

        public static void SetField(Type type, object target, string name, object value)
        {
            // The type is given separately, so a static field can be set with a null target. So
            // can a field on a generic type such as SA_Singleton<GoogleCloudMessageService>, which
            // is not the runtime type of any object at hand.
            type.GetField(name, AnyMember).SetValue(target, value);
        }

        // A window the game finds by name, as the scenes' windows are registered.
        public static T Window<T>(string name) where T : UIWindow
        {
            GameObject go = new GameObject(name);
            T window = go.AddComponent<T>();
            // UIWindows is keyed first by layer and then by name. The inner map for the new
            // object's layer is created on first use, and a later window with the same name on
            // that layer replaces the earlier one.
            if (!UIWindow.UIWindows.ContainsKey(go.layer)) UIWindow.UIWindows[go.layer] = new Dictionary<string, GameObject>();
            UIWindow.UIWindows[go.layer][name] = go;
            return window;
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel. Every class
    /// marked "Engine" shares the static engine, tables and singletons that Reset replaces.
    /// </summary>
    [Collection("Engine")]
    public class TableDataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test. Each test therefore gets Reset
        /// here and TearDown from Dispose, whatever the test before it left behind.
        /// </summary>
        public TableDataTests() { TableKit.Reset(); }

        public void Dispose() { TableKit.TearDown(); }

        // Every row of the full-data reply reaches its table with its values read,
        // and the rows that depend on others (friends' and player's henchs, teams, recipes) join them.
        [Fact]
        public void TableAllDataRowsLoadIntoEachTable()
        {
            TableKit.LoadAllData();

            UserData player = UserDataTable.Singleton.Player;
            Assert.Equal("u1", player.ID);
            // The row's platform is written 'facebook' in lower case and is expected to come back
            // as ServicePlatform.FACEBOOK.
            Assert.Equal(ServicePlatform.FACEBOOK, player.ServicePlatformKind);
            Assert.Equal(new object[] { 7, 650, 12, 20, 50, 5000, 40, 3, 5, 9 },
                new object[] { player.Level, player.Experience, player.Stamina, player.MaxStamina, player.Gems, player.Coins, player.SocialPoints, player.PVPStamina, player.MaxPVPStamina, player.PVPRanking });
            Assert.Equal(604800L, player.LeftTimeForThisWeekLeague);
            Assert.True(player.GotBonusReward1 && player.OkToSocialReward && player.ReadyToGetDailyReward);
            BombData aid = player.AidData[AidData.AidFor.AID_FOR_RANDMIX];
            // 'CLUST_LEVEL2' is expected to split into the bomb kind CLUST and the level LEVEL2,
            // and the row's runeCond 4 becomes the bomb's condition.
            Assert.Equal(new object[] { BOMB.CLUST, BOMB_LEVEL.LEVEL2, 4 }, new object[] { aid.BombKind, aid.BombLevel, aid.BombCondition });

            // The friend's flags come from the player's lists; a random user is rentable but no friend.
            FriendData f1 = FriendDataTable.Singleton.FindFriend("f1");
            // lastPlayedTime arrives as the string '1234' and is read as a long. f1 is in
            // okToRentFriendIds, but only f2 is in the stamina and favorite lists, which gives
            // true, false, false.
            Assert.Equal(new object[] { "Friend", 3, 1234L, true, false, false }, new object[] { f1.Name, f1.Level, f1.LastPlayedTime, f1.IsOkToRent, f1.IsOkToGiveStamina, f1.IsFavorite });
            Assert.Equal("201", f1.HenchList[0].HenchID);
            // The friend's team (teamId '1') is expected to hold the very object that is first in
            // the friend's hench list, not a copy of it.
            Assert.Same(f1.HenchList[0], f1.HenchTeam.GetMember(0));
            Assert.Null(FriendDataTable.Singleton.FindFriend("r1"));
            // r1 comes in a dataKind 13 row. It is rentable as a random user, but FindFriend does
            // not return it.
            Assert.Equal("r1", FriendDataTable.Singleton.GetRentableRandomUserList().Single().ID);

            HenchData h101 = HenchDataTable.Singleton.Find("101");
            // The race is written 'dragon' in lower case and is expected to read as DRAGON.
            // powRune 'NORMAL_LEVEL1' splits into the kind NORMAL and the level LEVEL1.
            Assert.Equal(new object[] { HenchData.HenchRace.DRAGON, HenchData.HenchRarity.COMMON, 120, BOMB.NORMAL, BOMB_LEVEL.LEVEL1 }, new object[] { h101.Race, h101.Rarity, h101.HP, h101.BombKind, h101.BombLevel });
            // skill2 '0' and skill3 '' are both expected to become an empty string, so no skill
            // slot holds a "0" id.
            Assert.Equal(new[] { "1001", "", "" }, h101.Skill);
            Assert.Contains(HenchDataTable.Singleton.Find("201"), HenchDataTable.UncommonHenchList);
            SkillData skill = SkillDataTable.Singleton.Find("1001");
            // The factor arrives as the string '1.5' and is read as a float.
            Assert.Equal(new object[] { SkillData.RuneType.DRAGON, 10, SkillData.EffectType.PHYSICAL_DAMAGE, 1.5f, 2 }, new object[] { skill.Rune, skill.RuneCost, skill.Effect, skill.Factor, skill.Duration });

            // The player's henchs copy their kind's data; gaining base 101 discovers its evolution
            // and having both sides makes the discovered mix ready.
            HenchUserData h1 = HenchUserDataTable.Singleton.Find("h1");
            // h1's row carries no name or maximum level. HENCH_101 and 20 come from kind 101,
            // while level 2, hp 125 and the favorite flag come from the row.
            Assert.Equal(new object[] { "101", "HENCH_101", 2, 20, 125, true }, new object[] { h1.HenchID, h1.Name, h1.Level, h1.MaxLevel, h1.HP, h1.IsFavorite });
            Assert.Same(skill, h1.Skill[0]);
            // HenchTotalNumber counts the player's own henchs, h1 and h2. The friend's and the
            // random user's henchs are not counted.
            Assert.Equal(2, HenchUserDataTable.Singleton.HenchTotalNumber);
            HenchEvolutionData evolution = HenchEvolutionDataTable.Singleton.Find("1");
            Assert.True(evolution.IsDiscovered);
            Assert.Equal(new object[] { 1, "102", 1, 500 }, new object[] { evolution.NumberOfMaterials, evolution.MaterialHenchID[0], evolution.MaterialHenchIDNum[0], evolution.CostCoins });
            // The evolution row separates its rune conditions with '|'. The mixing row below uses
            // ',', and both are expected to give six integers.
            Assert.Equal(new[] { 1, 2, 0, 0, 0, 3 }, evolution.ConditionForConnectRune);
            HenchMixingData mix = HenchMixingDataTable.Singleton.Find("1");
            Assert.True(mix.IsDiscovered && mix.IsReady);
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 2 }, mix.ConditionForConnectRune);
            HenchMixingRateData rate = HenchMixingRateDataTable.Singleton.Find("1");
            // The rate row is written 'COMMON' and 'common'. Both must match, because
            // GetMixingRateData is given h1 and h2, which are both COMMON henchs.
            Assert.True(rate.IsFor(HenchData.HenchRarity.COMMON, HenchData.HenchRarity.COMMON));
            Assert.Same(rate, HenchMixingRateDataTable.Singleton.GetMixingRateData(h1, HenchUserDataTable.Singleton.Find("h2")));

            // The player's team is the current one.
            HenchTeamData team = HenchTeamDataTable.Singleton.CurTeamData;
            Assert.Equal("1", team.ID);
            Assert.True(team.IsInUse);
            Assert.Same(h1, team.GetMember(0));
            // member2Id is '' and is expected to leave the second slot null, not an empty member.
            Assert.Null(team.GetMember(1));

            // Dungeon 1 is DungeonKind.DRAGON. The expected ID shows dungeon, zone and stage
            // joined with two digits each for zone and stage: 1, 2, 3 gives "10203".
            SubZoneRewardData reward = SubZoneRewardDataTable.Singleton.GetSubZoneRewardData(EncounterData.DungeonKind.DRAGON, 2, 3);
            Assert.Equal(new object[] { "10203", "101", "102", 1, "1", "2", 20, 30, 100 },
                new object[] { reward.ID, reward.RewardHenchRandomStartHenchID, reward.RewardHenchRandomEndHenchID, reward.RewardFormulaNumber, reward.RewardFormulaStartFormulaID,
                    reward.RewardFormulaEndForumlaID, reward.RewardFormualPercentage, reward.RewardXP, reward.RewardCoins });
            // rewardHenchProbability '30|70' is split into one percentage for each hench of the
            // '101~102' range.
            Assert.Equal(new[] { 30, 70 }, reward.RewardHenchPercentage);

            QuestData quest = QuestDataTable.Singleton.Find("1001");
            Assert.Equal(new object[] { QuestData.QuestType.Level, QuestData.DestCondKind.SUB_ZONE, "101", true, true, 200 },
                new object[] { quest.Type, quest.DestConditionKind, quest.DestCondition, quest.IsStoryQuest, quest.IsNew, quest.RewardCoins });
            Assert.Equal(new[] { "D1", "D2" }, quest.DialogIDList);
            Assert.Equal(new[] { 0, 1 }, quest.SpeakerSide);
            EncounterData stage = EncounterDataTable.Singleton.GetSubZoneData(EncounterData.DungeonKind.DRAGON, 1, 1);
            Assert.Equal(new object[] { "10101", 2, true, true }, new object[] { stage.ID, stage.CostStamina, stage.IsOpened, stage.IsNew });
            EncounterQuestData equest = EncounterQuestDataTable.Singleton.Find("10101");
            Assert.Equal(new object[] { EncounterQuestData.EQuestType.WinBattle, EncounterData.DungeonKind.DRAGON, EncounterQuestData.CountCondKind.DRAGON_RUNE, 20, 1 },
                new object[] { equest.Type, equest.Dungeon, equest.CountConditionKind, equest.CountCondition, equest.NumOfDialogs });

            StoreData item = StoreDataTable.Singleton.Find("coin_1000");
            Assert.Equal(new object[] { StoreData.ProductType.COIN, 1000, 10, true, 7, "2015-01-01", "2015-01-31", 1422662400L },
                new object[] { item.Type, item.RewardCoin, item.CostGem, item.IsOnSale, item.SaleCostGem, item.SalePeriodStart, item.SalePeriodEnd, item.SalePeriodEndServerTime });
            // Cast to int, the encrypted gem cost gives back the plain 10 from the row.
            Assert.Equal(10, (int)item.EncryptedCostGem);
            Assert.Equal("", item.IAP_ID);

            MailData mail = MailDataTable.Singleton.Find("m1");
            Assert.Equal(new object[] { MailData.MailType.ReceivedStamina, "f1", 3, true }, new object[] { mail.Type, mail.FriendID, mail.FriendLevel, mail.IsNew });
            NotificationData notice = NotificationDataTable.Singleton.Find("n1");
            Assert.Equal(new object[] { NotificationData.NotificationType.Promotion, 3L, StoreData.ProductType.GEM, 100, true }, new object[] { notice.Type, notice.Period, notice.ProductType, notice.RewardCoin, notice.IsNew });
            // An empty rewardHenchBox is expected to become null, not an empty string.
            Assert.Null(notice.RewardHenchBox);

            Assert.Equal(3, RetryDataTable.Singleton.Find("RETRY_BATTLE").CostGem);
            // For an uncommon at level 3 the price is basePrice + pricePerLevel × (level − 1) =
            // 100 + 20 × 2 = 140. The row's rarity is written 'uncommon' in lower case.
            Assert.Equal(100 + 20 * 2, HenchPriceDataTable.Singleton.GetHenchPrice(new HenchUserData { Rarity = HenchData.HenchRarity.UNCOMMON, Level = 3 }));
            Assert.Equal(5, SocialInviteRewardDataTable.Singleton.Find("1").InviteCount);
            Assert.Equal(PVPRankingReward.RankType.RANKED, PVPRankingRewardDataTable.Singleton.Find("1").Type);

            // The boss is built from its hench kind at its level; its time runs on the server's clock.
            WorldBossData boss = WorldBossDataTable.Singleton.Find("w1");
            // The boss script name is "worldboss_" followed by worldBossId 7. The wave's first
            // member is built at the row's level 10.
            Assert.Equal(new object[] { "worldboss_7", 1500, 2000, 10, true }, new object[] { boss.GetBossScriptName(), boss.BossCurHP, boss.BossMaxHP, boss.Wave.TeamMember[0].Level, boss.IsNew });
            // leftTime counts down on the server clock from the moment of loading. The two-second
            // range allows for time passing between the load and this check.
            Assert.InRange(boss.LeftTime, 86398L, 86400L);
            Assert.Single(WorldBossDataTable.Singleton.GetOpenedWorldBossData());

            Assert.Equal(200, DailyRewardDataTable.Singleton.GetDailyRewardForLoginDay(2).RewardCoins);
            SpecialEncounterData special = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(1, 2);
            // The special stage's timeLimit counts down the same way, so the same two-second range
            // applies.
            Assert.InRange(special.TimeLimit, 7198L, 7200L);
            Assert.Contains(special, SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList);
            DailyMissionData mission = DailyMissionDataTable.Singleton.Find("2501010001");
            // countCondKind arrives as 'fuse_done' in lower case and is expected to read as
            // FUSE_DONE. The expected ValidDateString equals the id's first six characters.
            Assert.Equal(new object[] { DailyMissionData.CountCondKind.FUSE_DONE, 3, 86400L, "250101" }, new object[] { mission.CountConditionKind, mission.CountCondition, mission.TimeLimit, mission.ValidDateString });
            AssetVersionData asset = AssetVersionDataTable.Singleton.Find("android/zones/iron");
            // Name is expected to be the last segment of the file path, "iron" from
            // 'android/zones/iron'.
            Assert.Equal(new object[] { 3, 1024L, "iron" }, new object[] { asset.Version, asset.Size, asset.Name });

            Assert.True(NetworkComm.Singleton.IsCompletedToLoad);
            Assert.Equal(1f, NetworkComm.Singleton.LoadProgress);
        }

        // What the client marks on quests, stages, mail, notices, bosses and special stages
        // is kept on the device and survives a reload whose rows still say "new"; a quest opened
        // only now starts afresh.
        [Fact]
        public void TableStoredRowsKeepTheClientFlagsOnReload()
        {
            // OPENED is a placeholder, replaced by false for the first load and by true for the
            // second. The trailing comma lets the row be inserted at index 1, right after the
            // array's opening bracket.
            string quest2 = @"{'dataKind':11,'id':'1002','type':'NONE','isTutorial':false,'isInteractive':false,'isStoryQuest':false,'titleId':'','descriptionId':'','targetIcon':'','questGiverImage':'',
  'destCondKind':'NONE','destCond':'','countCondKind':'NONE','countCond':0,'maxCountCond':0,'boolCondKind':'NONE','boolCond':false,'equestCond':'',
  'isOpened':OPENED,'isCleared':false,'getReward':false,'isNew':true,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchId':'','rewardHenchNumber':0,'rewardFormulaId':'',
  'dialogId':[],'leftSpeakerImage':[],'rightSpeakerImage':[],'speakerSide':[]},";
            TableKit.LoadAllData(TableKit.AllRows.Insert(1, quest2.Replace("OPENED", "false")));

            QuestData quest = QuestDataTable.Singleton.Find("1001");
            quest.IsNew = false;
            quest.HasShownDialog = true;
            QuestDataTable.Singleton.Find("1002").HasShownDialog = true;
            EncounterData stage = EncounterDataTable.Singleton.Find("10101");
            stage.IsNew = false;
            stage.PlayUnlockedDungeon = stage.PlayUnlockedZone = stage.PlayUnlockedStage = true;
            EncounterQuestDataTable.Singleton.Find("10101").HasShownDialog = true;
            MailDataTable.Singleton.Find("m1").IsNew = false;
            NotificationData notice = NotificationDataTable.Singleton.Find("n1");
            notice.IsNew = false;
            notice.NotShowToday = true;
            WorldBossDataTable.Singleton.Find("w1").IsNew = false;
            SpecialEncounterData special = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(1, 2);
            special.IsNew = false;
            special.PlayUnlockedStage = true;

            // Each table stores its client-side flags on the device, inside this test's
            // PlayerPrefs folder. The reload below then meets rows that again say "new".
            QuestDataTable.Singleton.StoreDataLocally();
            EncounterDataTable.Singleton.StoreDataLocally();
            EncounterQuestDataTable.Singleton.StoreDataLocally();
            MailDataTable.Singleton.StoreDataLocally();
            NotificationDataTable.Singleton.StoreDataLocally();
            WorldBossDataTable.Singleton.StoreDataLocally();
            SpecialEncounterDataTable.Singleton.StoreDataLocally();

            TableKit.LoadAllData(TableKit.AllRows.Insert(1, quest2.Replace("OPENED", "true")));

            QuestData reloaded = QuestDataTable.Singleton.Find("1001");
            // The reload builds new row objects. The flags checked next can only come from what
            // was stored, not from the objects the test changed.
            Assert.NotSame(quest, reloaded);
            Assert.False(reloaded.IsNew);
            Assert.True(reloaded.HasShownDialog);
            QuestData opened = QuestDataTable.Singleton.Find("1002");
            Assert.True(opened.IsNew);
            // Quest 1002's dialog flag was set while the quest was closed. Now that the server
            // opens it, the quest is expected to start fresh, new and with no dialog shown.
            Assert.False(opened.HasShownDialog);
            EncounterData reloadedStage = EncounterDataTable.Singleton.Find("10101");
            Assert.Equal(new[] { false, true, true, true }, new[] { reloadedStage.IsNew, reloadedStage.PlayUnlockedDungeon, reloadedStage.PlayUnlockedZone, reloadedStage.PlayUnlockedStage });
            Assert.True(EncounterQuestDataTable.Singleton.Find("10101").HasShownDialog);
            Assert.False(MailDataTable.Singleton.Find("m1").IsNew);
            NotificationData reloadedNotice = NotificationDataTable.Singleton.Find("n1");
            Assert.False(reloadedNotice.IsNew);
            Assert.True(reloadedNotice.NotShowToday);
            // After the reload, GetAll(true) is expected to return nothing for notices and world
            // bosses, matching the cleared IsNew flags.
            Assert.Empty(NotificationDataTable.Singleton.GetAll(true));
            Assert.False(WorldBossDataTable.Singleton.Find("w1").IsNew);
            Assert.Empty(WorldBossDataTable.Singleton.GetAll(true));
            SpecialEncounterData reloadedSpecial = SpecialEncounterDataTable.Singleton.GetSpecialSubZoneData(1, 2);
            Assert.False(reloadedSpecial.IsNew);
            Assert.True(reloadedSpecial.PlayUnlockedStage);
            Assert.Empty(SpecialEncounterDataTable.Singleton.SpecialSubzoneInProgressList);
        }
    }
    [Collection("Engine")]
    public class TableRuleTests : IDisposable
    {
        /// <summary>
        /// Three hench kinds with no enclosing brackets and a trailing comma, to be placed in front
        /// of other rows. Every skill is '0', so none of these rows needs a skill row.
        /// </summary>
        const string Henchs = @"
 {'dataKind':3,'id':'101','name':'HENCH_101','startLevel':1,'maxLevel':20,'race':'DRAGON','rarity':'COMMON','baseHp':120,'baseAtt':20,'baseSpeed':10,'baseSpecial':8,
  'skill1':'0','skill2':'0','skill3':'0','powRune':'NORMAL_LEVEL1','powRuneCond':5,'powName':'','powDescription':''},
 {'dataKind':3,'id':'102','name':'HENCH_102','startLevel':1,'maxLevel':20,'race':'AQUA','rarity':'COMMON','baseHp':110,'baseAtt':18,'baseSpeed':12,'baseSpecial':9,
  'skill1':'0','skill2':'0','skill3':'0','powRune':'NORMAL_LEVEL1','powRuneCond':5,'powName':'','powDescription':''},
 {'dataKind':3,'id':'201','name':'HENCH_201','startLevel':4,'maxLevel':30,'race':'NATURE','rarity':'UNCOMMON','baseHp':140,'baseAtt':24,'baseSpeed':12,'baseSpecial':10,
  'skill1':'0','skill2':'0','skill3':'0','powRune':'HEAL_LEVEL2','powRuneCond':6,'powName':'','powDescription':''},";

        public TableRuleTests() { TableKit.Reset(); }

        public void Dispose() { TableKit.TearDown(); }

        /// <summary>
        /// Every recipe built here costs 300 coins and 0 gems. The fixed kinds and rarities only
        /// fill the row's fields; the rules tested go by the hench ids. The row ends with a comma.
        /// </summary>
        static string Mix(string id, string first, string second, string result, bool unlocked)
        {
            return "{'dataKind':6,'id':'" + id + "','hench1':'" + first + "','hench2':'" + second + "','costCoin':300,'costGem':0,'result':'" + result + "','isUnlocked':" + (unlocked ? "true" : "false")
                + ",'hench1Kind':'DRAGON','hench1Rarity':'COMMON','hench2Kind':'AQUA','hench2Rarity':'COMMON','resultKind':'NATURE','resultRarity':'UNCOMMON','turns':10,'condConnectRune':'1,1,0,0,0,0'},";
        }

        /// <summary>
        /// The owned-hench row has no trailing comma. Callers add "," between rows or end the array
        /// after it.
        /// </summary>
        static string Owned(string customID, string henchID, int level = 1)
        {
            return "{'dataKind':8,'customId':'" + customID + "','henchId':'" + henchID + "','level':" + level + ",'xp':0,'xpStart':0,'xpEnd':100,'hp':100,'att':20,'speed':10,'special':8,'isFavorite':false}";
        }

        // Gaining a hench as the game does when a reply brings one.
        static HenchUserData Gain(string customID, string henchID, int level = 1)
        {
            // One row goes through the table's own LoadData, as a reply's hench would. The
            // expectations below show that this also updates recipe discovery and readiness.
            return (HenchUserData)HenchUserDataTable.Singleton.LoadData(TableKit.Json(Owned(customID, henchID, level)));
        }

        // Formula mix recipes found by either hench, the result's level and
        // cost, a discovered recipe made ready once both its henchs are owned; fusion's cost and
        // experience.
        [Fact]
        public void TableMixingRecipeRules()
        {
            // Recipes: 1 is 102+201 giving 101, 2 is 101+102 giving 201, 3 is 101+201 giving 102,
            // and 4 is the locked 201+101 giving 102. The player owns 101 (h1) and 201 (h3).
            TableKit.LoadAllData("[" + Henchs + Mix("1", "102", "201", "101", true) + Mix("2", "101", "102", "201", true) + Mix("3", "101", "201", "102", true)
                + Mix("4", "201", "101", "102", false) + Owned("h1", "101") + "," + Owned("h3", "201") + "]");
            HenchMixingDataTable mixing = HenchMixingDataTable.Singleton;
            HenchMixingData recipe1 = mixing.Find("1");

            // The henchs are given in the reverse of the row's order, 201 then 102, and recipe 1
            // is still expected, so the lookup works either way round.
            Assert.Same(recipe1, mixing.GetMixingData("201", "102"));
            Assert.Null(mixing.GetMixingData("102", "102"));
            // All recipes with 201 on either side, in id order, including the locked recipe 4.
            Assert.Equal(new[] { "1", "3", "4" }, mixing.GetMixingData("201").Select(r => r.ID));

            HenchMixingData recipe2 = mixing.Find("2");
            recipe2.BonusLevelForLeftTurn = 2;
            recipe2.BonusLevelForOneRow = 4;
            // Result 201 starts at level 4. With 3 turns left at 2 levels each, plus 4 for a row,
            // 4 + 6 + 4 = 14; without the row bonus, 4 + 6 = 10.
            Assert.Equal(4 + 2 * 3 + 4, HenchMixingDataTable.CalculateHenchLevel("2", 3, true));
            Assert.Equal(4 + 2 * 3, HenchMixingDataTable.CalculateHenchLevel("2", 3, false));
            // Negative turns and an unknown recipe id both give −1, as GetMixingCost does for an
            // unknown id.
            Assert.Equal(-1, HenchMixingDataTable.CalculateHenchLevel("2", -1, true));
            Assert.Equal(-1, HenchMixingDataTable.CalculateHenchLevel("9", 3, true));
            Assert.Equal(300, HenchMixingDataTable.GetMixingCost("2"));
            Assert.Equal(-1, HenchMixingDataTable.GetMixingCost("9"));

            // Recipe 3's henchs are owned though recipes 1 and 2 each lack one; 4 is undiscovered.
            Assert.Equal(new[] { false, false, true, false }, new[] { "1", "2", "3", "4" }.Select(id => mixing.Find(id).IsReady));
            List<HenchMixingData> told = new List<HenchMixingData>();
            // OnUpdateData is the table's callback for recipes whose state changed. Gaining 102 is
            // expected to report recipe 1 only.
            mixing.OnUpdateData = told.Add;
            Gain("h2", "102");
            Assert.True(recipe1.IsReady);
            Assert.Equal(new[] { recipe1 }, told);
            Assert.False(mixing.Find("4").IsReady);

            // Fusion: the cost grows with the base's level and the number of materials; empty
            // material slots give nothing.
            HenchUserData level3 = Gain("h4", "201", 3);
            HenchUserData[] materials = { HenchUserDataTable.Singleton.Find("h1"), null, HenchUserDataTable.Singleton.Find("h2") };
            // Fusion cost doubles with two materials instead of one. A level-3 base costs three
            // times as much as a level-1 base, as h3 is level 1.
            Assert.Equal(2 * RankFusionDataTable.GetCost(level3, 1), RankFusionDataTable.GetCost(level3, 2));
            Assert.Equal(3 * RankFusionDataTable.GetCost(HenchUserDataTable.Singleton.Find("h3"), 1), RankFusionDataTable.GetCost(level3, 1));
            // The null middle slot adds nothing. h1 and h2, both level 1, are expected to give the
            // same experience, so two of them give twice one.
            Assert.Equal(2 * RankFusionDataTable.CalculateHenchExp(level3, new[] { materials[0] }), RankFusionDataTable.CalculateHenchExp(level3, materials));
        }

        // Gaining an evolution's base discovers it; it is ready once a base at its
        // maximum level and every material, in number, are owned.
        [Fact]
        public void TableEvolutionRecipeRules()
        {
            // The recipe needs three henchs of kind 102 and a 101 base. The player starts with one
            // 102 (h2) and no 101.
            TableKit.LoadAllData("[" + Henchs + @"{'dataKind':5,'id':'1','base':'101','material':[{'matId':'102','matNum':3,'matKind':'AQUA','matRarity':'COMMON'}],
                'costCoin':500,'costGem':0,'result':'201','isUnlocked':false,'turns':10,'condConnectRune':'1,0,0,0,0,0'}," + Owned("h2", "102") + "]");
            HenchEvolutionData recipe = HenchEvolutionDataTable.Singleton.Find("1");
            Assert.False(recipe.IsDiscovered);

            // Gaining the base kind 101 is what discovers the recipe, even at level 5, below its
            // maximum.
            HenchUserData baseHench = Gain("h1", "101", 5);
            Assert.True(recipe.IsDiscovered);
            baseHench.Level = baseHench.MaxLevel;
            Gain("h3", "102");
            // The base is at its maximum but only two 102s are owned, one short of the three the
            // recipe needs.
            Assert.False(recipe.IsReady);
            baseHench.Level = 5;
            Gain("h4", "102");
            // Three 102s are owned, but the base is back at level 5, so the recipe is still not
            // ready.
            Assert.False(recipe.IsReady);
            baseHench.Level = baseHench.MaxLevel;
            Gain("h5", "101");
            // With the base at its maximum again, gaining another hench, here a second 101, makes
            // the table check again, and the recipe is now ready.
            Assert.True(recipe.IsReady);
            Assert.Same(recipe, HenchEvolutionDataTable.Singleton.GetDiscoveredAndReadyEvolveData(true).Single());

            recipe.BonusLevelForLeftTurn = 1;
            // Result 201 starts at level 4. With 5 turns left at 1 level each, 4 + 1 × 5 = 9.
            Assert.Equal(4 + 1 * 5, HenchEvolutionDataTable.CalculateHenchLevel("1", 5, false));
            Assert.Equal(500, HenchEvolutionDataTable.GetEvolveCost("1"));
            Assert.Equal(-1, HenchEvolutionDataTable.GetEvolveCost("9"));
        }

        // A material listed with count 0 before a needed one leaves the needed one to
        // wait for.
        [Fact]
        public void TableEvolutionZeroCountMaterialKeepsTheNextNeeded()
        {
            // 201 is listed first with count 0, and 102 second with count 1. The base h1 is owned
            // at level 20, its kind's maximum.
            TableKit.LoadAllData("[" + Henchs + @"{'dataKind':5,'id':'1','base':'101','material':[{'matId':'201','matNum':0,'matKind':'NATURE','matRarity':'UNCOMMON'},
                {'matId':'102','matNum':1,'matKind':'AQUA','matRarity':'COMMON'}],'costCoin':500,'costGem':0,'result':'201','isUnlocked':true,'turns':10,'condConnectRune':'1,0,0,0,0,0'},"
                + Owned("h1", "101", 20) + "]");
            HenchEvolutionData recipe = HenchEvolutionDataTable.Singleton.Find("1");
            Assert.False(recipe.IsReady);
            Gain("h2", "102");
            // Only the owned 102 was missing. The zero-count entry before it did not end the check
            // early.
            Assert.True(recipe.IsReady);
        }

        // An aid's rows build its weighted bombs, the bomb taking the result's
        // rune; a stage's reward rolls its henchs and formula by percentage over an id range.
        [Fact]
        public void TableAidAndStageRewardRules()
        {
            // Mixing recipe 1 is locked. Both reward rows are in dungeon 2, DungeonKind.DEVIL
            // below: stage 1 always gives 201 and always offers formula 1, and stage 2 has
            // probability 0 and no formula.
            TableKit.LoadAllData("[" + Henchs + Mix("1", "101", "102", "201", false) + @"
                {'dataKind':10,'dungeon':2,'zone':1,'stage':1,'rewardHenchNumber':1,'rewardHench':'201','rewardHenchProbability':'100','rewardExp':30,'rewardCoin':100,
                 'rewardFormulaKind':'FORMULA_MIX','rewardFormulaId':'1~1','rewardFormulaRate':100},
                {'dataKind':10,'dungeon':2,'zone':1,'stage':2,'rewardHenchNumber':1,'rewardHench':'101~102','rewardHenchProbability':'0','rewardExp':30,'rewardCoin':100,
                 'rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':'','rewardFormulaRate':0}]");

            // After Reset the aid table's singleton may not exist yet, so a new table is made when
            // it is null. Clear leaves only the three rows loaded next.
            AidDataTable aids = AidDataTable.Singleton ?? new AidDataTable();
            aids.Clear();
            // This row's kind is written in lower case. It is expected to join the upper-case row
            // below under AID_FOR_FORMMIX, with one weighted bomb from each.
            aids.LoadData(TableKit.Json("{'aidKind':'aid_for_formmix','costCoin':0,'costGem':4,'rate':30,'bombType':'CLUST_LEVEL3','runeCond':6}"));
            aids.LoadData(TableKit.Json("{'aidKind':'AID_FOR_FORMMIX','costCoin':0,'costGem':5,'rate':70,'bombType':'NORMAL_LEVEL2','runeCond':4}"));
            aids.LoadData(TableKit.Json("{'aidKind':'AID_FOR_EVOLVE','costCoin':10,'costGem':0,'rate':0,'bombType':'HEAL_LEVEL1','runeCond':3}"));
            AidData formMix = aids.Find("AID_FOR_FORMMIX");
            // The rates 30 and 70 are the weights, in row order, for the CLUST and NORMAL bombs.
            Assert.Equal(new[] { 30, 70 }, formMix.BombRandomList);
            Assert.Equal(new[] { BOMB.CLUST, BOMB.NORMAL }, formMix.BombList.Select(b => b.BombKind));
            // Both form-mix rows have a gem cost, 4 and 5. The expected cost is 5, the one from
            // the second row.
            Assert.Equal(5, aids.GetAidCostGem(AidData.AidFor.AID_FOR_FORMMIX));
            BombData bomb = aids.GetAidBomb(AidData.AidFor.AID_FOR_FORMMIX, HenchDataTable.Singleton.Find("201"));
            Assert.Contains(bomb, formMix.BombList);
            // The bomb takes the rune of the hench it was asked for: kind 201 is NATURE.
            Assert.Equal(SkillData.RuneType.NATURE, bomb.RuneType);
            // The evolve aid's only row has rate 0, so no bomb is given.
            Assert.Null(aids.GetAidBomb(AidData.AidFor.AID_FOR_EVOLVE));

            SubZoneRewardData sure = SubZoneRewardDataTable.Singleton.GetSubZoneRewardData(EncounterData.DungeonKind.DEVIL, 1, 1);
            HenchUserData rewarded = sure.GetRewardHenchs().Single();
            // The rewarded 201 comes at level 4, its kind's startLevel.
            Assert.Equal(new object[] { "201", 4 }, new object[] { rewarded.HenchID, rewarded.Level });
            Assert.Same(HenchMixingDataTable.Singleton.Find("1"), sure.GetRewardMixFormula());
            HenchMixingDataTable.Singleton.Find("1").IsDiscovered = true;
            // Once recipe 1 is discovered it is no longer offered as a reward, even at a 100 rate.
            Assert.Null(sure.GetRewardMixFormula());

            SubZoneRewardData never = SubZoneRewardDataTable.Singleton.GetSubZoneRewardData(EncounterData.DungeonKind.DEVIL, 1, 2);
            Assert.Empty(never.GetRewardHenchs());
            // Asking with a dungeon and zone only returns every stage of that zone, here the two
            // rows.
            Assert.Equal(2, SubZoneRewardDataTable.Singleton.GetSubZoneRewardData(EncounterData.DungeonKind.DEVIL, 1).Length);
        }

        /// <summary>
        /// A store row with a reward of 1000 coins and 1 gem and the given costs. extra supplies
        /// the sale fields, and the row ends with a comma.
        /// </summary>
        static string Item(string id, string type, int costCoin, int costGem, string extra = "'sale':false")
        {
            return "{'dataKind':15,'productId':'" + id + "','productType':'" + type + "','productIconName':'','name':'N','description':'D','rewardCoin':1000,'rewardGem':1,'costCoin':" + costCoin
                + ",'costGem':" + costGem + ",'costSocialPoint':0,'costRealCurrency':'0','rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':''," + extra + "},";
        }

        /// <summary>
        /// The same coin_1000 row as in AllRows with an empty icon name: 10 gems, or 7 on sale,
        /// with its sale period.
        /// </summary>
        const string SaleItem = "{'dataKind':15,'productId':'coin_1000','productType':'COIN','productIconName':'','name':'N','description':'D','rewardCoin':1000,'rewardGem':0,'costCoin':0,'costGem':10,"
            + "'costSocialPoint':0,'costRealCurrency':'0','rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':'','sale':true,'saleCostCoin':0,'saleCostGem':7,'saleCostSocialPoint':0,"
            + "'saleCostRealCurrency':'0','startSalePeriod':'2015-01-01','endSalePeriod':'2015-01-31','endSalePeriodServerTime':'1422662400'},";

        /// <summary>
        /// The player's row, cut out of AllRows from its start up to the friend row. It keeps the
        /// trailing comma and line break, which callers trim when it ends the array.
        /// </summary>
        static string User { get { string rows = TableKit.AllRows; int start = rows.IndexOf(" {'dataKind':1,"); return rows.Substring(start, rows.IndexOf(" {'dataKind':2,") - start); } }

        // The store's rows by kind, free ones kept for rewards, a sale read with its period,
        // and the remote pricing tool's items overriding kind, reward, costs and sale, or taking an
        // item off the store.
        [Fact]
        public void TableStoreSalesAndRemotePricing()
        {
            // The pricing tool is set up first. Its private item map is then filled by hand before
            // the load reads the store rows.
            RGPlugins.PluginsManager.InitializeRGPricingTool();
            var priced = (Dictionary<string, RGPlugins.PricingTool.Item>)TableKit.GetField(RGPlugins.PluginsManager.GetAllPricingToolItems(), "myItems");
            // pack_1's row says COIN with costs 0. The pricing item is expected to turn it into a
            // BONUSPACK giving 12 gems, with coin cost 0 (its Price1 is −5), gem cost 9, sale cost
            // 9 shown as "20%", and display order 3.
            priced["pack_1"] = new RGPlugins.PricingTool.Item { Category = "BONUSPACK", Quantity = 12, Price1 = -5f, Price2 = 9f, IsOnSale = true, IsOnDiscount = true, Discount = 20, Order = 3 };
            // An item marked not on sale is expected to take old_pack off the store altogether.
            priced["old_pack"] = new RGPlugins.PricingTool.Item { Category = "BONUSPACK", IsOnSale = false };
            try
            {
                TableKit.LoadAllData("[" + User + SaleItem + Item("stamina_1", "STAMINA", 0, 2) + Item("box_free", "HENCHBOX", 0, 0) + Item("box_5", "HENCHBOX", 0, 5)
                    + Item("pack_1", "COIN", 0, 0) + Item("old_pack", "BONUSPACK", 0, 0).TrimEnd(',') + "]");
            }
            finally
            {
                // The pricing items live outside the tables that Reset empties, so they are
                // cleared here even when the load throws.
                priced.Clear();
            }
            StoreDataTable store = StoreDataTable.Singleton;

            StoreData sale = store.Find("coin_1000");
            Assert.Equal(new object[] { true, 7, "2015-01-01", "2015-01-31", 1422662400L }, new object[] { sale.IsOnSale, sale.SaleCostGem, sale.SalePeriodStart, sale.SalePeriodEnd, sale.SalePeriodEndServerTime });
            Assert.True(store.ContainsSaleItems(StoreData.ProductType.COIN));
            Assert.False(store.ContainsSaleItems(StoreData.ProductType.STAMINA));
            // Only the paid box is listed for sale. The free box is kept apart and returned by
            // GetRewardHenchBox.
            Assert.Equal(new[] { "box_5" }, store.GetStoreData(StoreData.ProductType.HENCHBOX).Select(d => d.ID));
            Assert.Equal(new[] { "box_free" }, store.GetRewardHenchBox().Select(d => d.ID));
            // With no FORMULA rows at all, GetStoreData gives null, not an empty list.
            Assert.Null(store.GetStoreData(StoreData.ProductType.FORMULA));

            StoreData pack = store.Find("pack_1");
            Assert.Equal(new object[] { StoreData.ProductType.BONUSPACK, 12, 0, 9, true, 9, "20%", 3, "pack_1" },
                new object[] { pack.Type, pack.RewardGem, pack.CostCoin, pack.CostGem, pack.IsOnSale, pack.SaleCostGem, pack.SalePercentageInfo, pack.DisplayOrder, pack.IAP_ID });
            Assert.Same(pack, store.GetStoreData("pack_1"));
            Assert.True(store.ContainsSaleItems(StoreData.ProductType.BONUSPACK));
            Assert.Null(store.Find("old_pack"));

            // Full stamina costs the first stamina item's price for each missing point.
            UserData player = UserDataTable.Singleton.Player;
            // stamina_1 costs 2 gems and the player has 12 of 20 stamina: 2 × (20 − 12) = 16. At
            // full stamina the cost is 0.
            Assert.Equal(2 * (20 - 12), store.GetFullStaminaCostGem(player));
            player.Stamina = player.MaxStamina;
            Assert.Equal(0, store.GetFullStaminaCostGem(player));
        }

        // What a purchase asks of the server and what its reply gives the player: the
        // balance of the currency it cost is the server's, the reward is added, a formula is
        // discovered once and then sold out.
        [Fact]
        public void TableStorePurchaseCostsAndGrants()
        {
            // formula_1 costs 500 coins and rewards mixing recipe 1, which is loaded locked and
            // undiscovered.
            TableKit.LoadAllData("[" + Henchs + User + Mix("1", "101", "102", "201", false) + SaleItem
                + Item("formula_1", "FORMULA", 500, 0, "'sale':false").Replace("'rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':''", "'rewardFormulaKind':'FORMULA_MIX','rewardFormulaId':'1'").TrimEnd(',') + "]");
            UserData player = UserDataTable.Singleton.Player;
            StoreData coins = StoreDataTable.Singleton.Find("coin_1000");
            StoreData formula = StoreDataTable.Singleton.Find("formula_1");
            Assert.True(formula.CanPurchase);

            RuleProbe probe = new RuleProbe();
            // PURCHASE_ITEM only queues the request, so the reply can be fed in by hand through
            // the call's OnReceiveEvent.
            Assert.True(ClientNetwork.PURCHASE_ITEM(probe, coins, 2));
            NetworkComm.WWWCallInstance call = TableKit.TakeCalls().Single();
            Assert.Equal(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, call.FuncID);
            JsonData request = TableKit.Body(call);
            // For two items the request still carries the per-item gem cost 10 and coin reward
            // 1000. The count to buy travels separately.
            Assert.Equal(new object[] { "coin_1000", 2, 10, 1000, false },
                new object[] { (string)request["productId"], (int)request["numberToBuy"], (int)request["costGem"], (int)request["rewardCoin"], (bool)request["extra"] });

            string reply = "{'coin':4500,'gem':36,'socialPoint':40,'rewardCoin':2000,'rewardGem':0,'rewardFormulaKind':'FORMULA_NONE','rewardFormulaId':'','rewardHench':[]}";
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json(reply));
            // The purchase cost gems, so the gem balance is the server's 36, while coins become
            // 5000 + 2000 = 7000. The reply's coin 4500 is not taken here.
            Assert.Equal(new[] { 36, 5000 + 2000 }, new[] { player.Gems, player.Coins });
            var bought = (NetworkComm.PurchasedStoreItem)probe.Successes.Single().Value;
            // The result object keeps the balances from before the reward, 50 gems and 5000 coins,
            // along with the 2000 coins granted.
            Assert.Equal(new object[] { "coin_1000", 50, 5000, 2000 }, new object[] { bought.ID, bought.GemBeforeReward, bought.CoinBeforeReward, bought.RewardCoin });

            string formulaReply = reply.Replace("'rewardCoin':2000", "'rewardCoin':0").Replace("'FORMULA_NONE','rewardFormulaId':''", "'FORMULA_MIX','rewardFormulaId':'1'");
            ClientNetwork.PURCHASE_ITEM(probe, formula, 1);
            call = TableKit.TakeCalls().Single();
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json(formulaReply));
            // This purchase cost coins, so the reply's coin balance of 4500 is taken as it stands.
            Assert.Equal(4500, player.Coins);
            Assert.True(HenchMixingDataTable.Singleton.Find("1").IsDiscovered);
            Assert.False(formula.CanPurchase);
            ClientNetwork.PURCHASE_ITEM(probe, formula, 1);
            call = TableKit.TakeCalls().Single();
            call.OnReceiveEvent(RESULT_CODE.SUCCESS, call.Input, TableKit.Json(formulaReply));
            // The second purchase is still sent, and the repeated reply ends in FAIL_SOLDOUT_ITEM,
            // the only failure the probe has seen.
            Assert.Equal(RESULT_CODE.FAIL_SOLDOUT_ITEM, probe.Failures.Single().Value);
        }

        // With the billing stand-in a gem purchase is never paid, so the store is never
        // told of a success and nothing is sent to the server; a purchase that billing did report
        // still fails the receipt check.
        [Fact]
        public void TableUnpaidPurchaseIsRefused()
        {
            // Only the player's row is loaded. The trims remove the trailing line break and comma
            // left by User.
            TableKit.LoadAllData("[" + User.TrimEnd().TrimEnd(',') + "]");
            List<GoogleProductTemplate> products = AndroidInAppPurchaseManager.instance.inventory.products;
            // The product must be in the billing inventory before IAPManager starts. The inventory
            // belongs to the plugin's instance and outlives Reset, so it is emptied again in the
            // finally block.
            products.Add(new GoogleProductTemplate { SKU = "gem_10", price = "$0.99", priceCurrencyCode = "USD" });
            try
            {
                new GameObject("IAPManager").AddComponent<IAPManager>();
                Engine.Step(0.05f);
            }
            finally
            {
                products.Clear();
            }
            IAPManager iap = IAPManager.Singleton;
            Assert.True(iap.IsInit && iap.CanPurchase);

            List<bool> results = new List<bool>();
            iap.PurchaseItem("gem_10", (success, id, receipt) => results.Add(success));
            Assert.Empty(results);

            // This replacement callback records the result and passes it on to a new UIStore's
            // private CallbackItemPurchase, as the store's own purchase path would.
            IAPManager.OnPurcaseResult toStore = (success, id, receipt) => { results.Add(success); TableKit.Call(new GameObject("UIStore").AddComponent<UIStore>(), "CallbackItemPurchase", success, id, receipt); };
            TableKit.SetField(typeof(IAPManager), iap, "myOnPurchaseResult", toStore);
            GooglePurchaseTemplate paid = new GooglePurchaseTemplate { SKU = "gem_10", token = "t", signature = "s",
                originalJson = "{\"orderId\":\"o\",\"packageName\":\"p\",\"productId\":\"gem_10\",\"purchaseTime\":1000000000000,\"purchaseState\":0,\"purchaseToken\":\"t\",\"developerPayload\":\"\"}" };
            // The billing success is raised by hand with an OK result and a receipt for gem_10.
            TableKit.Call(iap, "OnProductPurchased", new UnionAssets.FLE.CEvent(new BillingResult(BillingResult.OK, "OK", paid)));
            // The raised success ends as false. No request is queued, and the player keeps the 50
            // gems from the row.
            Assert.Equal(new[] { false }, results);
            Assert.Empty(TableKit.TakeCalls());
            Assert.Equal(50, UserDataTable.Singleton.Player.Gems);
        }

        // A quest row; conditions come last and override the defaults before them.
        static string Quest(string id, string conditions, bool opened = true, bool cleared = false, bool tutorial = false, string dialogs = "")
        {
            // dialogs fills the dialog and both speaker lists with the same values. A single
            // speakerSide of 0 is added when there are any.
            return "{'dataKind':11,'id':'" + id + "','type':'NONE','isTutorial':" + (tutorial ? "true" : "false") + ",'isInteractive':false,'isStoryQuest':false,'titleId':'','descriptionId':'','targetIcon':'','questGiverImage':'',"
                + "'destCondKind':'NONE','destCond':'','countCondKind':'NONE','countCond':0,'maxCountCond':0,'boolCondKind':'NONE','boolCond':false,'equestCond':'',"
                + "'isOpened':" + (opened ? "true" : "false") + ",'isCleared':" + (cleared ? "true" : "false") + ",'getReward':false,'isNew':true,'rewardCoin':0,'rewardGem':0,'rewardExp':0,'rewardHenchId':'','rewardHenchNumber':0,'rewardFormulaId':'',"
                + "'dialogId':[" + dialogs + "],'leftSpeakerImage':[" + dialogs + "],'rightSpeakerImage':[" + dialogs + "],'speakerSide':[" + (dialogs == "" ? "" : "0") + "]," + conditions + "},";
        }

        static string Checked(NetworkComm.WWWCallInstance call)
        {
            JsonData request = TableKit.Body(call);
            // Each sent check is shown as "id:destCond:countCond:boolCond:clearedEquestId", so
            // several requests can be compared as a list of strings.
            return (string)request["id"] + ":" + (string)request["destCond"] + ":" + (int)request["countCond"] + ":" + (bool)request["boolCond"] + ":" + (string)request["clearedEquestId"];
        }

        // What the player did is checked against every open quest waiting for it, in each
        // form the game reports it; the count sent never passes what the quest still needs, and a
        // quest the server clears goes to the reward list.
        [Fact]
        public void TableQuestChecksSendCheckQuest()
        {
            TableKit.LoadAllData("[" + Quest("2001", "'countCondKind':'GATHER_HENCH','countCond':2") + Quest("2002", "'boolCondKind':'FN_ID_REQUEST_PVPRESULT'")
                + Quest("2003", "'destCondKind':'SUB_ZONE','destCond':'203'") + Quest("2004", "'destCondKind':'QUEST_CLEAR','equestCond':'10105'")
                + Quest("2005", "'countCondKind':'GATHER_HENCH','countCond':2", opened: false) + Quest("2006", "'countCondKind':'GATHER_HENCH','countCond':2", cleared: true)
                + Quest("2007", "'countCondKind':'FN_ID_REQUEST_FUSERESULT','countCond':0").TrimEnd(',') + "]");

            // Three empty slots are reported against quest 2001, which needs 2, and the count sent
            // is 2. Quest 2005 is closed and 2006 cleared, so neither is checked.
            QuestManager.CheckQuests(QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, new HenchUserData[3]);
            NetworkComm.WWWCallInstance gathered = TableKit.TakeCalls().Single();
            Assert.Equal("2001::2:True:", Checked(gathered));

            QuestManager.CheckQuests(FUNC_ID.FN_ID_REQUEST_PVPRESULT.ToString(), false, false);
            QuestManager.CheckQuests(FUNC_ID.FN_ID_REQUEST_FUSERESULT.ToString(), new HenchUserData());
            QuestManager.CheckQuests(FUNC_ID.FN_ID_SELL_HENCH.ToString(), new HenchUserData());
            QuestManager.CheckQuests(QuestData.DestCondKind.SUB_ZONE, "204", QuestData.CountCondKind.NONE, QuestData.BoolCondKind.NONE, string.Empty);
            // A lost PVP result, a fusion against 2007's zero count, a sale no quest waits for,
            // and stage 204 instead of 203 are expected to send nothing.
            Assert.Empty(TableKit.TakeCalls());

            QuestManager.CheckQuests(FUNC_ID.FN_ID_REQUEST_PVPRESULT.ToString(), true, false);
            QuestManager.CheckQuests(QuestData.DestCondKind.SUB_ZONE, "203", QuestData.CountCondKind.NONE, QuestData.BoolCondKind.NONE, string.Empty, null);
            QuestManager.CheckQuests(QuestData.DestCondKind.QUEST_CLEAR, "", QuestData.CountCondKind.NONE, QuestData.BoolCondKind.NONE, "10105");
            // The won PVP result, stage 203 and the cleared encounter quest 10105 each send one
            // check, in the order they were reported.
            Assert.Equal(new[] { "2002::0:True:", "2003:203:0:True:", "2004::0:True:10105" }, TableKit.TakeCalls().Select(Checked));

            // The server clears 2001: what it still needs goes down by the count sent.
            gathered.OnReceiveEvent(RESULT_CODE.SUCCESS, gathered.Input, TableKit.Json("{'id':'2001'}"));
            QuestData quest = QuestDataTable.Singleton.Find("2001");
            Assert.Equal(new object[] { 0, true, false }, new object[] { quest.CountCondition, quest.IsCleared, quest.IsNew });
            Assert.Same(quest, QuestManager.Singleton.GetQuestForReward());

            // A battle's encounter quest takes the count and flag of its own kind.
            EncounterQuestData equest = new EncounterQuestData { CountConditionKind = EncounterQuestData.CountCondKind.DRAGON_RUNE, BoolConditionKind = EncounterQuestData.BoolCondKind.EMERGENCY_SUBSTITUTE };
            var counts = new Dictionary<EncounterQuestData.CountCondKind, int> { { EncounterQuestData.CountCondKind.DRAGON_RUNE, 17 }, { EncounterQuestData.CountCondKind.AQUA_RUNE, 3 } };
            // The encounter quest counts DRAGON_RUNE, so its 17 is taken and the AQUA_RUNE 3 is
            // ignored. With a null quest the result is 0.
            Assert.Equal(17, QuestManager.ExamCountCondition(equest, counts));
            Assert.Equal(0, QuestManager.ExamCountCondition(null, counts));
            // An EMERGENCY_SUBSTITUTE flag missing from the map counts as false.
            Assert.False(QuestManager.ExamBoolCondition(equest, new Dictionary<EncounterQuestData.BoolCondKind, bool>()));
            Assert.True(QuestManager.ExamBoolCondition(equest, new Dictionary<EncounterQuestData.BoolCondKind, bool> { { EncounterQuestData.BoolCondKind.EMERGENCY_SUBSTITUTE, true } }));
        }

        // The quest flow opens the reward window for cleared quests first, then the dialog
        // of a new quest that has one, then the information of one that has none, then tells the
        // sidebar.
        [Fact]
        public void TableProcessQuestOpensRewardThenDialogThenInfo()
        {
            // 3001 and 3004 are both cleared, and 3004 is a tutorial. 3002 has a dialog, and 3003
            // has none.
            TableKit.LoadAllData("[" + Quest("3001", "'rewardCoin':5", cleared: true) + Quest("3004", "'rewardCoin':5", cleared: true, tutorial: true)
                + Quest("3002", "'rewardCoin':5", dialogs: "'D'") + Quest("3003", "'rewardCoin':5").TrimEnd(',') + "]");
            UIWindow reward = TableKit.Window<UIWindow>("UIQuestReward");
            UIWindow dialog = TableKit.Window<UIWindow>("UIQuestDialog");
            UIWindow info = TableKit.Window<UIWindow>("UIQuestInfo");
            int sidebar = 0;
            QuestManager.ProcessQuestDelegate onSidebar = () => sidebar++;
            // The delegate is registered on QuestManager and not tied to this test. It is removed
            // in finally, so later tests do not raise this count.
            QuestManager.SetProcessQuestDelegate(onSidebar);
            try
            {
                QuestManager.ProcessQuest();
                Assert.Equal(new[] { true, false, false }, new[] { reward.IsOpened, dialog.IsOpened, info.IsOpened });
                Assert.Equal("3001", QuestManager.Singleton.GetQuestForReward().ID);
                // The second call gives null, so the cleared tutorial quest 3004 is not handed out
                // for a reward here.
                Assert.Null(QuestManager.Singleton.GetQuestForReward());
                QuestDataTable.Singleton.Find("3001").GetReward = true;
                reward.Close();

                QuestManager.ProcessQuest();
                Assert.Equal(new[] { false, true, false }, new[] { reward.IsOpened, dialog.IsOpened, info.IsOpened });
                Assert.Equal("3002", QuestManager.Singleton.QuestDataForDialog.ID);
                QuestManager.Singleton.QuestDataForDialog.HasShownDialog = true;
                dialog.Close();

                QuestManager.ProcessQuest();
                Assert.Equal(new[] { false, false, true }, new[] { reward.IsOpened, dialog.IsOpened, info.IsOpened });
                Assert.Equal("3003", QuestManager.Singleton.QuestDataForInfo.ID);
                // Opening the information window for 3003 marks its dialog as shown, so the next
                // ProcessQuest goes on to the sidebar.
                Assert.True(QuestManager.Singleton.QuestDataForInfo.HasShownDialog);
                info.Close();

                Assert.Equal(0, sidebar);
                QuestManager.ProcessQuest();
                Assert.False(reward.IsOpened || dialog.IsOpened || info.IsOpened);
                Assert.Equal(1, sidebar);
            }
            finally
            {
                QuestManager.RemoveProcessQuestDelegate(onSidebar);
            }
        }

        static string Mission(string id, string kind, int count, string race = "INVALID", string rarity = "INVALID", bool cleared = false)
        {
            // Every mission built here has maxCount 5. count is what it still needs, and race and
            // rarity default to INVALID.
            return "{'dataKind':25,'id':'" + id + "','targetIcon':'','description':'','countCondKind':'" + kind + "','maxCount':5,'count':" + count + ",'henchKind':'" + race + "','henchRarity':'" + rarity
                + "','rewardCoin':100,'rewardGem':0,'rewardBonusPoint':10,'goal1BonusPoint':10,'goal1RewardGem':1,'goal2BonusPoint':30,'goal2RewardGem':3,'timeLimit':'86400','isCleared':" + (cleared ? "true" : "false") + ",'getReward':false},";
        }

        // Each mission of the kind done and not yet cleared is checked with what counts for
        // it (gathered henchs of its race and rarity or better), never more than it still needs; the
        // server's clear marks it, and a reply from another day reloads the missions.
        [Fact]
        public void TableDailyMissionChecks()
        {
            TableKit.LoadAllData("[" + Henchs + Mission("2501010001", "GATHER_HENCH", 5, "NATURE", "UNCOMMON") + Mission("2501010002", "GATHER_HENCH", 4)
                + Mission("2501010003", "FUSE_DONE", 1) + Mission("2501010004", "FUSE_DONE", 1, cleared: true) + Mission("2501010005", "PVP_WIN", 0).TrimEnd(',') + "]");
            HenchUserData nature = new HenchUserData { Race = HenchData.HenchRace.NATURE, Rarity = HenchData.HenchRarity.EPIC };
            HenchUserData common = new HenchUserData { Race = HenchData.HenchRace.NATURE, Rarity = HenchData.HenchRarity.COMMON };
            HenchUserData dragon = new HenchUserData { Race = HenchData.HenchRace.DRAGON, Rarity = HenchData.HenchRarity.LEGENDARY };
            Func<NetworkComm.WWWCallInstance, string> sent = call => (string)TableKit.Body(call)["id"] + ":" + (int)TableKit.Body(call)["countCond"];

            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, new[] { nature, common, dragon, nature, nature });
            // Mission 1 needs NATURE of UNCOMMON or better, and only the three EPIC natures count:
            // 3. Mission 2 takes any hench, and five qualify, but it is held to the 4 it still
            // needs.
            Assert.Equal(new[] { "2501010001:3", "2501010002:4" }, TableKit.TakeCalls().Select(sent));

            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.PVP_WIN, true);
            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.SELL_MONSTER, nature);
            // No PVP_WIN mission is sent, and none waits for SELL_MONSTER, so nothing is queued.
            Assert.Empty(TableKit.TakeCalls());

            RuleProbe probe = new RuleProbe();
            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.FUSE_DONE, nature, probe);
            NetworkComm.WWWCallInstance fused = TableKit.TakeCalls().Single();
            // 2501010004 is also FUSE_DONE but already cleared, so only 2501010003 is checked.
            Assert.Equal("2501010003:1", sent(fused));

            List<DailyMissionData> told = new List<DailyMissionData>();
            DailyMissionDataTable.Singleton.OnUpdateData = told.Add;
            fused.OnReceiveEvent(RESULT_CODE.SUCCESS, fused.Input, TableKit.Json("{'id':'2501010003','validDate':'250101'}"));
            DailyMissionData mission = DailyMissionDataTable.Singleton.Find("2501010003");
            Assert.True(mission.IsCleared);
            Assert.Equal(0, mission.CountCondition);
            Assert.Equal(new[] { mission }, told);
            Assert.Same(mission, probe.Successes.Single().Value);
            // The missions ready for a reward are expected in id order: the one just cleared and
            // the one loaded as cleared.
            Assert.Equal(new[] { "2501010003", "2501010004" }, DailyMissionDataTable.Singleton.GetReadyRewardDailyMissions().Select(m => m.ID));

            DailyMissionManager.CheckDailyMissions(DailyMissionData.CountCondKind.GATHER_HENCH, new[] { dragon }, probe);
            NetworkComm.WWWCallInstance late = TableKit.TakeCalls().Single();
            // The reply names a mission of another valid date. The probe gets a success with a
            // null value, mission 2's count is left at 4, and a FN_ID_GET_DAILYMISSION request is
            // queued to reload the missions.
            late.OnReceiveEvent(RESULT_CODE.SUCCESS, late.Input, TableKit.Json("{'id':'2501020002','validDate':'250102'}"));
            Assert.Null(probe.Successes.Last().Value);
            Assert.Equal(4, DailyMissionDataTable.Singleton.Find("2501010002").CountCondition);
            Assert.Equal(FUNC_ID.FN_ID_GET_DAILYMISSION, TableKit.TakeCalls().Single().FuncID);
        }

        // Stamina comes back one point per 300 seconds of server time (PVP stamina
        // per 1800), counted on from the start time kept on the device; the server is told of each
        // point, and the timer stops at full stamina.
        [Fact]
        public void TableStaminaRegenerationTimer()
        {
            TableKit.LoadAllData("[" + User.TrimEnd().TrimEnd(',') + "]");
            UserData player = UserDataTable.Singleton.Player;
            long now = SystemConfig.GetCurServerTime();
            // The private PreviousClientTime is set to the current client time before Update runs
            // the timers.
            TableKit.SetField(typeof(SystemConfig), null, "PreviousClientTime", SystemConfig.GetClientTime());
            // These key names are the ones the game reads. Refill started 400 s ago for stamina
            // and 2000 s ago for PVP stamina.
            PlayerPrefs.SetString("StartTimeRefeelingStamina", (now - 400).ToString());
            PlayerPrefs.SetString("StartTimeRefeelingPVPStamin", (now - 2000).ToString());

            // The game was stopped while refilling: the time since counts.
            TableKit.Call(TableKit.Net, "Update");
            // 400 s gives one point at 300 s each, 12 to 13. 2000 s gives one PVP point at 1800 s
            // each, 3 to 4. Each point sends its own update request.
            Assert.Equal(new[] { 13, 4 }, new[] { player.Stamina, player.PVPStamina });
            Assert.Equal(new[] { FUNC_ID.FN_ID_UPDATE_STAMINA, FUNC_ID.FN_ID_UPDATE_PVPSTAMINA }, TableKit.TakeCalls().Select(c => c.FuncID));
            Assert.Equal("0", PlayerPrefs.GetString("StartTimeRefeelingStamina"));

            PlayerPrefs.SetString("StartTimeRefeelingStamina", (now - 100).ToString());
            TableKit.Call(TableKit.Net, "Update");
            // Refill started 100 s ago, so 300 − 100 = 200 s remain; the range allows for time
            // passing. PVP is expected near a full 1800 s.
            Assert.InRange(SystemConfig.GetRemainTimeToUpdateStamina(), 195f, 200f);
            Assert.InRange(SystemConfig.GetRemainTimeToUpdatePVPStamina(), 1795f, 1800f);
            Assert.Equal(13, player.Stamina);
            Assert.Empty(TableKit.TakeCalls());

            player.Stamina = player.MaxStamina;
            TableKit.Call(TableKit.Net, "Update");
            // At full stamina the remaining time reads 0 and the stored start time is "0" again.
            Assert.Equal(0f, SystemConfig.GetRemainTimeToUpdateStamina());
            Assert.Equal("0", PlayerPrefs.GetString("StartTimeRefeelingStamina"));
        }

        // The stored download setting picks what the first check covers (unset: icons only,
        // then everything from the next start), the option it stands for, where a bundle is fetched
        // from and back, and the loading text.
        [Fact]
        public void TableDownloadOptionAndAssetURLs()
        {
            TableKit.LoadAllData(@"[{'dataKind':26,'filename':'android/shared/shared','filenamein':'','version':1,'size':10},
                {'dataKind':26,'filename':'android/icons/icons','filenamein':'','version':1,'size':20},{'dataKind':26,'filename':'android/zones/iron','filenamein':'','version':2,'size':30}]");
            AssetBundleManager abm = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            AssetBundleManager.Singleton = abm;
            // Each check sets the stored setting, marks the bundle manager ready and runs a new
            // GameManager's private BeginState. It then returns what the check that started was
            // set to cover.
            Func<int, AssetVersionData.AssetBundleKind> firstCheck = stored =>
            {
                SystemConfig.StoredSettingDownload = stored;
                abm.CurStatus = AssetBundleManager.Status.STATE_READY;
                TableKit.Call(new GameObject("GameManager").AddComponent<GameManager>(), "BeginState");
                Assert.Equal(AssetBundleManager.Status.STATE_CHECKING, abm.CurStatus);
                return abm.CheckFor;
            };
            // Unset (0) covers icons only and stores 3. A stored 3 then covers everything and
            // stays 3, and a stored 1 covers everything too.
            Assert.Equal(AssetVersionData.AssetBundleKind.ABKIND_ICON, firstCheck(0));
            Assert.Equal(3, SystemConfig.StoredSettingDownload);
            Assert.Equal(AssetVersionData.AssetBundleKind.ABKIND_ALL, firstCheck(SystemConfig.StoredSettingDownload));
            Assert.Equal(3, SystemConfig.StoredSettingDownload);
            Assert.Equal(AssetVersionData.AssetBundleKind.ABKIND_ALL, firstCheck(1));

            // Stored values 0 to 3 map to INVALID, FULL, MINIMUM and MINIMUM.
            Assert.Equal(new[] { AssetBundleManager.DownloadOption.DOWNLOAD_INVALID, AssetBundleManager.DownloadOption.DOWNLOAD_FULL,
                    AssetBundleManager.DownloadOption.DOWNLOAD_MINIMUM, AssetBundleManager.DownloadOption.DOWNLOAD_MINIMUM },
                new[] { 0, 1, 2, 3 }.Select(AssetBundleManager.ConvertIntToDownloadOption));

            AssetVersionData zone = AssetVersionDataTable.Singleton.Find("android/zones/iron");
            // The download URL is the bundle base URL, then the file name, then ".nta".
            // ExtractFilePathFromURL turns it back into the file name, and an empty URL gives
            // null.
            Assert.Equal(SystemConfig.URL_ASSETBUNDLE + "android/zones/iron.nta", zone.DownloadURL);
            Assert.Equal("android/zones/iron", AssetVersionData.ExtractFilePathFromURL(zone.DownloadURL));
            Assert.Null(AssetVersionData.ExtractFilePathFromURL(string.Empty));
            // GetAll(true) is expected to return the bundles in the order the rows were loaded.
            Assert.Equal(new[] { "android/shared/shared", "android/icons/icons", "android/zones/iron" }, AssetVersionDataTable.Singleton.GetAll(true).Select(d => d.ID));

            // Progress is clamped to 0–100% and shown as a whole percent: −0.5 gives "0%", 1.5
            // gives "100%", and 0.575 gives "57%".
            Assert.Equal(new[] { "0%", "57%", "100%" }, new[] { -0.5f, 0.575f, 1.5f }.Select(UILoadingScreen.ToStringLoadingProgress));
        }

        // A string is looked up in its table for the current language, the key itself
        // standing in when there is none; switching the language in the options keeps the choice.
        [Fact]
        public void TableLocalisationAndLanguageSwitch()
        {
            // A new table name for every run, so the lookups can only find the two files written
            // below.
            string table = "TRULES_" + Guid.NewGuid().ToString("N");
            foreach (string language in new[] { "EN", "KO" })
            {
                string folder = Path.Combine(TableKit.Folder, "Resources", "Languages", language);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, table + ".json"), "{\"HELLO\":\"" + (language == "EN" ? "Hello" : "Annyeong") + "\"}");
            }
            GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
            try
            {
                game.ChangeLanguage(LanguageCode.EN);
                Assert.Equal("NO_SUCH_KEY", LocalizeUILabel.Get("NO_SUCH_KEY", "NO_SUCH_TABLE"));
                Assert.Equal("Hello", LocalizeUILabel.Get("HELLO", table));
                // Both a missing table and a key missing from an existing table give back the key
                // itself.
                Assert.Equal("BYE", LocalizeUILabel.Get("BYE", table));

                game.ChangeLanguage(LanguageCode.KO);
                Assert.Equal(LanguageCode.KO, game.CurLanguage);
                Assert.Equal("KO", PlayerPrefs.GetString("Language"));
                Assert.Equal("Annyeong", LocalizeUILabel.Get("HELLO", table));
                game.ChangeLanguage(LanguageCode.NONE);
                // Changing to NONE keeps Korean as the current language.
                Assert.Equal(LanguageCode.KO, Language.CurrentLanguage());
            }
            finally
            {
                // The current language outlives this test, so English is switched back even if an
                // assertion fails.
                Language.SwitchLanguage(LanguageCode.EN);
            }
        }
    }
}
