// Tests of the game's network layer as the game drives it: ClientNetwork -> NetworkComm.Call ->
// WWWCallInstance (HTTP through the engine stand-in's WWW) -> the stand-in game server
// (stubs/GameServer, started per test on a free 127.0.0.1 port) -> Receive* -> the data tables ->
// the caller's OnSuccessfulCall/OnFailedCall, all on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using JaltaTo;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // One test's world: fresh engine, tables and PlayerPrefs; the stand-in server on a free port
    // with this test's copy of its data file; the boot objects NetworkComm's Start waits for.
    sealed class NetworkRig : IDisposable
    {
        /// <summary>
        /// Each rig gets its own temp folder, named with a GUID in "N" format (32 hex digits, no
        /// hyphens), so two rigs never share a data file. It holds this test's copy of the server
        /// data, becomes UNITY_STANDIN_DATA for the game, and Dispose deletes it.
        /// </summary>
        readonly string myFolder = Path.Combine(Path.GetTempPath(), "tnet-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overwrites the variable, so Dispose can put back whatever
        /// the process had. If the variable was unset this is null, and restoring null removes the
        /// variable again.
        /// </summary>
        readonly string myDataFolder = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
        /// <summary>
        /// The process-wide console writers are saved here because the constructor redirects both
        /// of them into myGameLog. Dispose must restore them, or later tests would keep writing
        /// into a dead rig's log.
        /// </summary>
        readonly TextWriter myConsole = Console.Out, myConsoleError = Console.Error;
        readonly StringWriter myGameLog = new StringWriter();
        /// <summary>
        /// Holds the server's stdout and stderr lines. They are appended on the Process event
        /// threads while tests read them on the test thread, so every access takes a lock on this
        /// list.
        /// </summary>
        readonly List<string> myServerLog = new List<string>();
        /// <summary>
        /// Both stay null until Boot or CannedServer starts them. Dispose checks each one for null,
        /// so a test that never boots or never uses a canned server still disposes cleanly.
        /// </summary>
        Process myServer;
        HttpListener myCannedServer;

        /// <summary>
        /// A parsed copy of the server's checked-in data.json that tests may edit before Boot; Boot
        /// writes it to the server's data file. Edits made after Boot never reach the running
        /// server, though Row still reads them back.
        /// </summary>
        public readonly JsonObject Data;
        // What the server CannedServer starts answers to every call.
        public volatile string CannedReply;

        public NetworkRig()
        {
            Directory.CreateDirectory(myFolder);
            // Parsing happens before anything else is changed. A missing data.json or a parse
            // error then throws before the console, engine or environment have been touched, so
            // nothing needs restoring.
            Data = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "stubs", "GameServer", "data.json"))).AsObject();
            // TextWriter.Synchronized wraps the log writer so that writes coming from several
            // threads cannot interleave inside a line. Pointing Console.Error at the same writer
            // keeps errors and ordinary output in one log, in the order they were written.
            Console.SetOut(TextWriter.Synchronized(myGameLog));
            Console.SetError(Console.Out);
            Engine.Reset();
            // From here on, the game's data folder is this rig's private folder rather than the
            // one the process started with.
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", myFolder);
            PlayerPrefs.DeleteAll();
            // Reflection empties every data table singleton, so one test's rows never show up in
            // the next. It covers each non-generic type in the game assembly whose name ends in
            // "DataTable". Generic types are skipped because reading a static property on an open
            // generic type throws.
            foreach (Type t in typeof(NetworkComm).Assembly.GetTypes())
            {
                if (!t.Name.EndsWith("DataTable") || t.IsGenericType) continue;
                // A type without a public static Singleton property yields null through the ?. and
                // is skipped, as is a singleton that was never created. Any table that does have a
                // singleton must also have a public parameterless Clear, or GetMethod returns null
                // and the Invoke call fails.
                object table = t.GetProperty("Singleton", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
                if (table != null) t.GetMethod("Clear", Type.EmptyTypes).Invoke(table, null);
            }
        }

        /// <summary>
        /// Walks up from the test output folder one parent at a time until a folder holding
        /// Game.sln is found. If none exists, GetDirectoryName eventually returns null and
        /// Path.Combine throws, so tests must run from inside the solution tree.
        /// </summary>
        static string Root
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        // The stand-in server, built with the tests beside their own assembly.
        static string ServerDll
        {
            get { return Path.Combine(AppContext.BaseDirectory, "GameServer.dll"); }
        }

        /// <summary>
        /// Binding to port 0 on loopback lets the operating system pick an unused port. The port is
        /// read back from LocalEndpoint and then released, so the caller can hand it to another
        /// listener.
        /// </summary>
        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Returns the live node inside Data, not a copy, so assigning a field on it changes what
        /// Boot writes out. A missing kind makes the indexer yield null and the chained access
        /// fails; an index past the array's end throws.
        /// </summary>
        public JsonObject Row(string kind, int index = 0) { return Data["rows"][kind][index].AsObject(); }

        // What scene "load" holds for the network: NetworkComm and the singletons its Start waits
        // for, pointed at the stand-in server, started now with Data as its data file.
        public void Boot()
        {
            // Writing Data into the rig's folder gives the server this test's edited rows. The
            // checked-in data.json under stubs is only ever read, never written.
            string dataFile = Path.Combine(myFolder, "data.json");
            File.WriteAllText(dataFile, Data.ToJsonString());
            int port = FreePort();
            // Starts the server as "dotnet GameServer.dll <port> <dataFile>". The arguments are
            // passed as a list, so paths containing spaces need no quoting. Both streams are
            // redirected so the rig can collect them for ServerCalls and Log.
            myServer = Process.Start(new ProcessStartInfo("dotnet", new[] { ServerDll, port.ToString(), dataFile }) { RedirectStandardOutput = true, RedirectStandardError = true });
            bool listening = false;
            // The handlers are attached before BeginOutputReadLine, so no early line is lost. A
            // null Data marks the end of the stream and is ignored. The first output line
            // containing "listening" sets the flag that the wait below polls.
            myServer.OutputDataReceived += (s, e) => { if (e.Data == null) return; lock (myServerLog) myServerLog.Add(e.Data); if (e.Data.Contains("listening")) listening = true; };
            myServer.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (myServerLog) myServerLog.Add(e.Data); };
            myServer.BeginOutputReadLine();
            myServer.BeginErrorReadLine();
            // Polls every 20 ms until the server reports that it is listening, the process exits,
            // or 20 seconds pass. If it exits, the assertion fails at once, with the server's own
            // output in the message.
            Stopwatch clock = Stopwatch.StartNew();
            while (!listening && !myServer.HasExited && clock.Elapsed.TotalSeconds < 20) System.Threading.Thread.Sleep(20);
            Assert.True(listening, "GameServer didn't start:\n" + Log);

            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/m3/");
            new GameObject("M3FacebookComm").AddComponent<M3FacebookComm>();
            new GameObject("GameServiceManager").AddComponent<GameServiceManager>();
            new GameObject("IAPManager").AddComponent<IAPManager>();
            new GameObject("NetworkComm").AddComponent<NetworkComm>();
        }

        public void Connect()
        {
            Boot();
            // The Singleton null check comes first because NetworkComm.Singleton can still be
            // unset on the early frames, before NetworkComm has started. The test fails if the
            // version call has not left NetworkComm connected within the 15-second limit.
            Assert.True(Engine.RunUntil(() => NetworkComm.Singleton != null && NetworkComm.Singleton.IsConnectedToServer, 15f), "Not connected:\n" + Log);
        }

        // Connected, logged in as the data's guest player (who has had today's login reward) and
        // with all data loaded, as the boot leaves the game.
        public void LoggedIn()
        {
            // The row is edited before Connect, because Boot is what writes Data out for the
            // server. The date uses the local clock in yyyy-MM-dd form, for example "2024-03-09";
            // this is only an illustration of the format.
            Row("USER")["lastLoginDate"] = DateTime.Now.ToString("yyyy-MM-dd");
            // Storing the row's userId makes the LOGIN below send the data file's guest player,
            // matching the row that later assertions compare against.
            SystemConfig.StoredUserID = (string)Row("USER")["userId"];
            Connect();
            // Login and the full data load run in the same order as the game's boot. Each Succeed
            // asserts its own success before the next call is sent. The empty string array is the
            // last argument LOGIN receives.
            Succeed(c => ClientNetwork.LOGIN(c, SystemConfig.StoredUserID, SystemConfig.StoredServicePlatformID, SystemConfig.StoredServicePlatform, new string[0]), FUNC_ID.FN_ID_LOGIN_USER);
            Succeed(c => ClientNetwork.UPDATE_ALLDATA(c), FUNC_ID.FN_ID_GET_ALLDATA);
        }

        // Sends a request with a new probe as caller and runs frames until the reply for funcID.
        public RuleProbe Send(Func<NetworkCaller, bool> request, FUNC_ID funcID)
        {
            // Every request gets a fresh probe, so answers left over from earlier calls can never
            // satisfy the wait. The request delegate's bool is NetworkComm.Call's acceptance;
            // false fails at once, with no frames run.
            RuleProbe probe = new RuleProbe();
            Assert.True(request(probe), "NetworkComm.Call refused " + funcID);
            // Answered covers failures as well as successes: NetworkServerFailureReachesTheCaller
            // uses Send and then reads the failure. Frames run until the answer arrives or the
            // 15-second limit passes.
            Assert.True(Engine.RunUntil(() => probe.Answered(funcID), 15f), "No reply for " + funcID + ":\n" + Log);
            return probe;
        }

        public RuleProbe Succeed(Func<NetworkCaller, bool> request, FUNC_ID funcID)
        {
            RuleProbe probe = Send(request, funcID);
            // Only an answer for funcID is checked, so other answers on the same probe do not
            // matter, such as the GET_ALLDATA that follows SELECT_DEFAULTHENCH. On failure, the
            // message lists the result codes the probe received.
            Assert.True(probe.Successes.Any(s => s.Key == funcID), funcID + " failed: " + string.Join(", ", probe.Failures.Select(f => f.Value)) + "\n" + Log);
            return probe;
        }

        // The calls the stand-in server has answered.
        public int ServerCalls(FUNC_ID funcID)
        {
            // Counts server log lines that contain the function's enum name with a space on each
            // side. The padding keeps FN_ID_GET_QUEST from matching a FN_ID_GET_QUESTREWARD line.
            // Output arrives asynchronously, so callers that expect a later call poll this with
            // RunUntil.
            lock (myServerLog) return myServerLog.Count(l => l.Contains(" " + funcID + " "));
        }

        // A server of the test's own answering every call with CannedReply, for the result codes the
        // stand-in server never gives; returns its URL.
        public string CannedServer()
        {
            // The listener's prefix is the root path, so it answers a request to any path. The
            // returned URL adds /m3/ in the same form Boot uses, so assigning it to SERVER_URL
            // changes only the host and port.
            int port = FreePort();
            myCannedServer = new HttpListener();
            myCannedServer.Prefixes.Add("http://127.0.0.1:" + port + "/");
            myCannedServer.Start();
            // The background loop captures a local copy of the listener, so it keeps serving this
            // instance no matter what later happens to the field.
            HttpListener listener = myCannedServer;
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        // Each request is answered with whatever CannedReply holds at that moment;
                        // the field is volatile, so a value set on the test thread is seen here.
                        // The request body is never read. CannedReply must be set before the first
                        // call, since a null reply throws inside this loop and ends it.
                        HttpListenerContext context = listener.GetContext();
                        byte[] reply = Encoding.UTF8.GetBytes(CannedReply);
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { }
            });
            return "http://127.0.0.1:" + port + "/m3/";
        }

        public static string Envelope(RESULT_CODE result, JsonNode response)
        {
            // Produces {"common":{"result":"<code name>"},"response":<copy>}, with the result code
            // written as its enum name, for example "SUCCESS_WITH_OTHERACCOUNT". DeepClone is
            // needed because a JsonNode can have only one parent, and the response is usually a
            // node that already belongs to another tree.
            return new JsonObject { ["common"] = new JsonObject { ["result"] = result.ToString() }, ["response"] = response.DeepClone() }.ToJsonString();
        }

        // The server's and the game's log, for failure messages.
        public string Log
        {
            get
            {
                string log;
                // The server's lines come first, then a separator, then everything the game wrote
                // to the console. Only the server list needs the lock; the game log is already a
                // synchronized writer.
                lock (myServerLog) log = string.Join("\n", myServerLog) + "\n--- game ---\n" + myGameLog;
                // Every line is cut to its first 300 characters followed by "...". A 450-character
                // JSON line thus becomes 303 characters, which keeps assertion messages readable.
                return string.Join("\n", log.Split('\n').Select(l => l.Length > 300 ? l.Substring(0, 300) + "..." : l));
            }
        }

        public void Dispose()
        {
            // Tear-down roughly reverses set-up. The engine is reset, the console and both
            // environment variables are restored (setting GAME_SERVER_URL to null removes it), the
            // canned listener is closed, the server is killed, and the folder is deleted.
            Engine.Reset();
            Console.SetOut(myConsole);
            Console.SetError(myConsoleError);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", myDataFolder);
            if (myCannedServer != null) myCannedServer.Close();
            if (myServer != null)
            {
                // Kill is followed by up to 5 seconds of waiting for the process to exit. An
                // InvalidOperationException from either call is ignored, so a server that has
                // already exited does not fail the test's tear-down.
                try { myServer.Kill(); myServer.WaitForExit(5000); } catch (InvalidOperationException) { }
                myServer.Dispose();
            }
            // An IOException is swallowed, so a file still held open by the exiting server cannot
            // fail a test that has otherwise passed.
            try { Directory.Delete(myFolder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// xUnit runs tests in the same collection one after another. That is required here, because
    /// each rig replaces process-wide state: the console, environment variables, the engine,
    /// PlayerPrefs and the table singletons.
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test and disposes it afterwards, so
        /// each test gets a fresh rig and a full tear-down.
        /// </summary>
        readonly NetworkRig rig = new NetworkRig();

        public void Dispose() { rig.Dispose(); }

        static UserData Player { get { return UserDataTable.Singleton.Player; } }

        // The version call over HTTP succeeds and NetworkComm reports itself connected.
        [Fact]
        public void NetworkBootConnectsThroughTheVersionCall()
        {
            rig.Connect();
            // Connect alone must make exactly one version call. A retry or a duplicate call would
            // raise the count above one.
            Assert.Equal(1, rig.ServerCalls(FUNC_ID.FN_ID_VERSION));
            // The server's clock is taken from the reply.
            Assert.True(Math.Abs(SystemConfig.GetCurServerTime() - DateTime.Now.Ticks / TimeSpan.TicksPerSecond) < 60);
        }

        // Guest login, then all data into the tables; a reload loads the rows again.
        [Fact]
        public void NetworkGuestLoginLoadsAllDataIntoTheTables()
        {
            rig.LoggedIn();

            // The Player comes from the USER row: its ID, name and coin count must equal the row's
            // values.
            Assert.Equal((string)rig.Row("USER")["userId"], Player.ID);
            Assert.Equal((string)rig.Row("USER")["name"], Player.Name);
            Assert.Equal((int)rig.Row("USER")["coin"], Player.Coins);
            // Every HENCH row in the data must appear in the hench table, so the counts must be
            // equal.
            Assert.Equal(rig.Data["rows"]["HENCH"].AsArray().Count, HenchDataTable.Singleton.GetAll().Count);
            // The second HENCHUSER row is looked up by its customId, and its henchId must come
            // through unchanged.
            Assert.Equal((string)rig.Row("HENCHUSER", 1)["henchId"], HenchUserDataTable.Singleton.Find((string)rig.Row("HENCHUSER", 1)["customId"]).HenchID);
            Assert.NotNull(HenchTeamDataTable.Singleton.Find((string)rig.Row("HENCHTEAM")["id"]));
            Assert.NotNull(FriendDataTable.Singleton.FindFriend((string)rig.Row("FRIEND")["userId"]));
            Assert.NotNull(EncounterDataTable.Singleton.Find("10101"));
            Assert.NotNull(QuestDataTable.Singleton.Find((string)rig.Row("QUEST")["id"]));
            Assert.NotNull(StoreDataTable.Singleton.Find((string)rig.Row("ITEM")["productId"]));
            Assert.NotNull(WorldBossDataTable.Singleton.Find((string)rig.Row("WORLDBOSS")["customId"]));
            // After the full data load NetworkComm must report loading complete, with progress at
            // exactly 1.
            Assert.True(NetworkComm.Singleton.IsCompletedToLoad);
            Assert.Equal(1f, NetworkComm.Singleton.LoadProgress);

            // Reload after an error: the reason goes along, and the tables hold each row once.
            Player.Coins = 1;
            // Coins are set to 1 beforehand, so a reload that really rewrites the Player restores
            // the row's value. The reload reason carries the function ID and message of the
            // failure that caused it.
            rig.Succeed(c => ClientNetwork.UPDATE_ALLDATA(c, new ReloadGameReason(FUNC_ID.FN_ID_GET_USER, "FAIL_TIMEOUT")), FUNC_ID.FN_ID_GET_ALLDATA);
            Assert.Equal((int)rig.Row("USER")["coin"], Player.Coins);
            // Only hench rows whose userId matches the player count. If the data held three such
            // rows, the table must hold three after the second load, not six.
            Assert.Equal(rig.Data["rows"]["HENCHUSER"].AsArray().Count(h => (string)h["userId"] == Player.ID), HenchUserDataTable.Singleton.GetAll().Count);
        }

        // The new player's default hench (then all data again) and nickname.
        [Fact]
        public void NetworkNewPlayerGetsDefaultHenchAndNickname()
        {
            rig.LoggedIn();
            // The hench count before the call is the baseline for the plus-one check below.
            int henches = HenchUserDataTable.Singleton.GetAll().Count;

            RuleProbe probe = rig.Succeed(c => ClientNetwork.SELECT_DEFAULTHENCH(c, "201"), FUNC_ID.FN_ID_SELECT_DEFAULTHENCH);
            // The default-hench call is followed by a full data reload answered to the same probe.
            // The test waits for that reload before counting henches.
            Assert.True(Engine.RunUntil(() => probe.Answered(FUNC_ID.FN_ID_GET_ALLDATA), 15f), rig.Log);
            Assert.Equal(henches + 1, HenchUserDataTable.Singleton.GetAll().Count);
            Assert.Contains(HenchUserDataTable.Singleton.GetAll(), h => h.HenchID == "201");

            probe = rig.Succeed(c => ClientNetwork.CHANGE_USERNAME(c, Player.ID, "Newbie"), FUNC_ID.FN_ID_CHANGE_NAME);
            // For a name change, the probe's parameter is the new name. The name must also reach
            // both the Player and SystemConfig.StoredUserName.
            Assert.Equal("Newbie", probe.Param(FUNC_ID.FN_ID_CHANGE_NAME));
            Assert.Equal("Newbie", Player.Name);
            Assert.Equal("Newbie", SystemConfig.StoredUserName);
        }

        // The login's result code tells the caller of a player who has no default
        // hench yet (his ID) and of an account the service platform ID already belongs to.
        [Fact]
        public void NetworkLoginResultTellsNewPlayerAndOtherAccount()
        {
            rig.Connect();
            // The switch to the canned server happens after Connect, so the version check still
            // went to GameServer. Only the LOGIN calls below get canned replies.
            NetworkComm.Singleton.SERVER_URL = rig.CannedServer();
            // Works on a copy, so adding otherAccount below leaves the shared Data row untouched.
            JsonObject user = rig.Row("USER").DeepClone().AsObject();
            rig.CannedReply = NetworkRig.Envelope(RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH, user);
            // SUCCESS_WITHOUT_DEFAULTHENCH still counts as a success. The probe's parameter is the
            // player's userId from the reply rather than a user object.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.LOGIN(c, string.Empty), FUNC_ID.FN_ID_LOGIN_USER);
            Assert.Equal((string)user["userId"], probe.Param(FUNC_ID.FN_ID_LOGIN_USER));

            // The second reply adds an otherAccount object, and its fields must come through in
            // the OtherAccountInfo that the probe receives.
            user["otherAccount"] = new JsonObject { ["userId"] = "2002", ["name"] = "Linked", ["level"] = 7 };
            rig.CannedReply = NetworkRig.Envelope(RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT, user);
            probe = rig.Succeed(c => ClientNetwork.LOGIN(c, string.Empty, "fb-77", ServicePlatform.FACEBOOK), FUNC_ID.FN_ID_LOGIN_USER);
            NetworkComm.OtherAccountInfo other = (NetworkComm.OtherAccountInfo)probe.Param(FUNC_ID.FN_ID_LOGIN_USER);
            Assert.Equal("2002", other.ID);
            Assert.Equal("Linked", other.Name);
            Assert.Equal(7, other.Level);
            Assert.True(other.WithHench);
        }

        // A guest account is converted to a service platform account.
        [Fact]
        public void NetworkAccountConversionLinksTheServicePlatform()
        {
            rig.LoggedIn();
            RuleProbe probe = rig.Succeed(c => ClientNetwork.TRY_CONVERSION(c, Player.ID, Player.Name, "fb-77", ServicePlatform.FACEBOOK, new[] { "fb-78" }), FUNC_ID.FN_ID_TRY_CONVERSION);
            // A successful conversion gives the caller a null parameter. The player keeps their
            // userId and gains the service platform ID and kind.
            Assert.Null(probe.Param(FUNC_ID.FN_ID_TRY_CONVERSION));
            Assert.Equal((string)rig.Row("USER")["userId"], Player.ID);
            Assert.Equal("fb-77", Player.ServicePlatformID);
            Assert.Equal(ServicePlatform.FACEBOOK, Player.ServicePlatformKind);
        }

        // The push registration answered before NetworkComm started, as the rig starts
        // them: the device token reaches the server once all data is loaded.
        [Fact]
        public void NetworkDeviceTokenReachesTheServerAfterTheLoad()
        {
            rig.LoggedIn();
            // The probe never makes this call; NetworkComm sends it on its own after the load. The
            // test therefore polls the server log until exactly one SET_SYSTEMINFO line appears.
            Assert.True(Engine.RunUntil(() => rig.ServerCalls(FUNC_ID.FN_ID_SET_SYSTEMINFO) == 1, 15f), rig.Log);
        }

        // A refill that was running when the game stopped gives its point and tells the
        // server; buying stamina fills it for the store's gems.
        [Fact]
        public void NetworkStaminaRefillAndPurchase()
        {
            rig.LoggedIn();
            // The player starts five points below maximum, so a single refill point has room to
            // show.
            Player.Stamina = Player.MaxStamina - 5;
            // The stored refill start time is 301 seconds behind the server clock, written as a
            // string of seconds under the key the game reads.
            PlayerPrefs.SetString("StartTimeRefeelingStamina", (SystemConfig.GetCurServerTime() - 301).ToString());
            // The wait ends only when the server has seen one stamina update and NetworkComm has
            // stopped updating. Reading Stamina earlier could see the value before the reply is
            // applied.
            Assert.True(Engine.RunUntil(() => rig.ServerCalls(FUNC_ID.FN_ID_UPDATE_STAMINA) == 1 && !NetworkComm.Singleton.IsUpdatingStamina, 10f), rig.Log);
            // Exactly one point is added: MaxStamina - 5 becomes MaxStamina - 4.
            Assert.Equal(Player.MaxStamina - 4, Player.Stamina);

            int gems = Player.Gems;
            RuleProbe probe = rig.Succeed(c => ClientNetwork.PURCHASE_STAMINA(c), FUNC_ID.FN_ID_PURCHASE_STAMINA);
            // The probe's parameter for a stamina purchase is the Player object itself.
            Assert.Same(Player, probe.Param(FUNC_ID.FN_ID_PURCHASE_STAMINA));
            Assert.Equal(Player.MaxStamina, Player.Stamina);
            // The gem cost is the CostGem of the first STAMINA entry in the store table.
            Assert.Equal(gems - StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.STAMINA)[0].CostGem, Player.Gems);
        }

        // A store item bought with gems.
        [Fact]
        public void NetworkStorePurchasePaysAndRewards()
        {
            rig.LoggedIn();
            StoreData item = StoreDataTable.Singleton.Find((string)rig.Row("ITEM")["productId"]);
            int coins = Player.Coins, gems = Player.Gems;

            RuleProbe probe = rig.Succeed(c => ClientNetwork.PURCHASE_ITEM(c, item, 1), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            // The result carries the bought item's ID and its coin reward. The Player is credited
            // RewardCoin and charged CostGem for a quantity of 1.
            NetworkComm.PurchasedStoreItem bought = (NetworkComm.PurchasedStoreItem)probe.Param(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            Assert.Equal(item.ID, bought.ID);
            Assert.Equal(item.RewardCoin, bought.RewardCoin);
            Assert.Equal(coins + item.RewardCoin, Player.Coins);
            Assert.Equal(gems - item.CostGem, Player.Gems);
        }

        // The billing stand-in answers unpaid, so IAPManager never reports a
        // purchase and nothing is left to replay.
        [Fact]
        public void NetworkUnpaidInAppPurchaseIsNeverReported()
        {
            // The product goes into a shared static inventory that outlives the rig. The finally
            // block removes it, so later tests never see it, even when an assertion fails.
            GoogleProductTemplate gems = new GoogleProductTemplate { SKU = "gem_100", price = "$0.99", priceCurrencyCode = "USD" };
            AndroidInAppPurchaseManager.instance.inventory.products.Add(gems);
            try
            {
                rig.LoggedIn();
                Assert.True(IAPManager.Singleton.CanPurchase);
                List<bool> results = new List<bool>();
                // Each purchase callback's success flag is recorded. Any true in the list would
                // mean a purchase was reported.
                IAPManager.Singleton.PurchaseItem(gems.SKU, (success, sku, receipt) => results.Add(success));
                // After 0.3 seconds the list may be empty or hold only false; both satisfy the
                // DoesNotContain check.
                Engine.Run(0.3f);
                Assert.DoesNotContain(true, results);
                Assert.False(IAPManager.Singleton.IsHaveInventory());
                Assert.Equal(0, rig.ServerCalls(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE));
            }
            finally
            {
                AndroidInAppPurchaseManager.instance.inventory.products.Remove(gems);
            }
        }

        // A hench outside every team is sold, and hench slots are bought.
        [Fact]
        public void NetworkSellHenchAndBuySlots()
        {
            // A copy of the first HENCHUSER row is given customId "99" and added to Data before
            // login. Both the server and the tables then hold it, and the test sells it by that
            // customId.
            JsonNode spare = rig.Row("HENCHUSER").DeepClone();
            spare["customId"] = "99";
            rig.Data["rows"]["HENCHUSER"].AsArray().Add(spare);
            rig.LoggedIn();
            HenchUserData hench = HenchUserDataTable.Singleton.Find("99");
            int coins = Player.Coins;

            RuleProbe probe = rig.Succeed(c => ClientNetwork.SELL_HENCH(c, hench), FUNC_ID.FN_ID_SELL_HENCH);
            // Selling passes the same HenchUserData instance back to the caller, removes it from
            // the table, and raises the player's coins.
            Assert.Same(hench, probe.Param(FUNC_ID.FN_ID_SELL_HENCH));
            Assert.Null(HenchUserDataTable.Singleton.Find("99"));
            Assert.True(Player.Coins > coins);

            int slots = Player.HenchSlotCapacity, gems = Player.Gems;
            rig.Succeed(c => ClientNetwork.PURCHASE_HENCHSLOT(c), FUNC_ID.FN_ID_PURCHASE_HENCHSLOT);
            Assert.True(Player.HenchSlotCapacity > slots);
            // The gem cost is the CostGem of the first HENCHCAPACITY entry in the store table.
            Assert.Equal(gems - StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.HENCHCAPACITY)[0].CostGem, Player.Gems);
        }

        // A team is edited, then chosen.
        [Fact]
        public void NetworkTeamEditAndSelect()
        {
            rig.LoggedIn();
            string teamID = (string)rig.Row("HENCHTEAM", 1)["id"];
            HenchUserData hench = HenchUserDataTable.Singleton.Find((string)rig.Row("HENCHUSER", 1)["customId"]);
            // The team is edited on a clone, so the table's own team changes only through the
            // reply. The assertions below therefore test what the reply applied.
            HenchTeamData edited = HenchTeamDataTable.Singleton.Find(teamID).Clone();
            edited.SetMember(0, hench);
            edited.SetMember(1, null);

            RuleProbe probe = rig.Succeed(c => ClientNetwork.EDIT_TEAM(c, edited), FUNC_ID.FN_ID_EDIT_TEAM);
            Assert.Equal(teamID, probe.Param(FUNC_ID.FN_ID_EDIT_TEAM));
            // Same requires the table's team to hold the existing HenchUserData instance in slot
            // 0, not a new object with the same data. Slot 1 must now be empty.
            Assert.Same(hench, HenchTeamDataTable.Singleton.Find(teamID).GetMember(0));
            Assert.Null(HenchTeamDataTable.Singleton.Find(teamID).GetMember(1));

            rig.Succeed(c => ClientNetwork.SELECT_TEAM(c, teamID), FUNC_ID.FN_ID_SELECT_TEAM);
            Assert.Equal(teamID, Player.TeamID);
        }

        // Random users to rent from, an invitation, and a friend deleted.
        [Fact]
        public void NetworkFriendsRandomUsersInviteAndDelete()
        {
            rig.LoggedIn();
            // Single() asserts that exactly one rentable random user came back, and that it is the
            // data's RANDOMUSER row.
            rig.Succeed(c => ClientNetwork.GET_RANDOMUSER(c, 15), FUNC_ID.FN_ID_GET_RANDOMUSER);
            FriendData stranger = FriendDataTable.Singleton.GetRentableRandomUserList().Single();
            Assert.Equal((string)rig.Row("RANDOMUSER")["userId"], stranger.UserID);

            RuleProbe probe = rig.Succeed(c => ClientNetwork.INVITE_FRIEND(c, stranger), FUNC_ID.FN_ID_INVITE_FRIEND);
            Assert.Same(stranger, probe.Param(FUNC_ID.FN_ID_INVITE_FRIEND));

            FriendData friend = FriendDataTable.Singleton.FindFriend((string)rig.Row("FRIEND")["userId"]);
            int invitable = Player.InvitableFriendNumber;
            rig.Succeed(c => ClientNetwork.DELETE_FRIEND(c, friend), FUNC_ID.FN_ID_DELETE_FRIEND);
            Assert.Null(FriendDataTable.Singleton.FindFriend(friend.UserID));
            // Deleting a friend frees one invitation, so InvitableFriendNumber goes up by exactly
            // one.
            Assert.Equal(invitable + 1, Player.InvitableFriendNumber);
        }

        // Stamina given to a friend can't be given again until the next load.
        [Fact]
        public void NetworkStaminaGiftToFriend()
        {
            rig.LoggedIn();
            FriendData friend = FriendDataTable.Singleton.FindFriend((string)rig.Row("FRIEND")["userId"]);
            Assert.True(friend.IsOkToGiveStamina);
            // The gift is sent to an array holding one friend. Afterwards that friend's
            // IsOkToGiveStamina flag must be false.
            rig.Succeed(c => ClientNetwork.REQUEST_TO_FRIEND(c, new[] { friend }, FriendData.FriendRequestType.GIVE_STAMINA), FUNC_ID.FN_ID_REQUEST_TOFRIEND);
            Assert.False(friend.IsOkToGiveStamina);
        }

        // A confirmed mail leaves the mailbox.
        [Fact]
        public void NetworkMailConfirm()
        {
            rig.LoggedIn();
            string id = (string)rig.Row("MAIL")["customId"];
            MailData mail = MailDataTable.Singleton.Find(id);
            // The final true marks the mail as accepted. The probe gets back the same MailData
            // instance, and the mail is gone from the table.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.CONFIRM_MAIL(c, id, true), FUNC_ID.FN_ID_CONFIRM_MAIL);
            Assert.Same(mail, probe.Param(FUNC_ID.FN_ID_CONFIRM_MAIL));
            Assert.Null(MailDataTable.Singleton.Find(id));
        }

        // An accepted reward notification pays and leaves the list.
        [Fact]
        public void NetworkNotificationConfirmPaysReward()
        {
            rig.LoggedIn();
            string id = (string)rig.Row("NOTIFICATION")["customId"];
            int coins = Player.Coins;
            // The notification is confirmed by its ID, passed in a one-element array, with true
            // marking it accepted. The reward must equal the row's rewardCoin and be added to the
            // player's coins.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.CONFIRM_NOTIFICATION(c, new[] { id }, true), FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
            NetworkComm.NotificationReward reward = (NetworkComm.NotificationReward)probe.Param(FUNC_ID.FN_ID_CONFIRM_NOTIFICATION);
            Assert.Equal((int)rig.Row("NOTIFICATION")["rewardCoin"], reward.RewardCoin);
            Assert.Equal(coins + reward.RewardCoin, Player.Coins);
            Assert.Null(NotificationDataTable.Singleton.Find(id));
        }

        // Arena opponents, a match started and won, its coins and gems credited.
        [Fact]
        public void NetworkArenaOpponentAndResult()
        {
            rig.LoggedIn();
            // Opponents are fetched before the lookup, and the PVPOPPONENT row's user must then be
            // findable as an opponent.
            rig.Succeed(c => ClientNetwork.GET_PVPOPPONENT(c), FUNC_ID.FN_ID_GET_PVPOPPONENT);
            FriendData rival = FriendDataTable.Singleton.FindOpponent((string)rig.Row("PVPOPPONENT")["userId"]);
            Assert.NotNull(rival);

            RuleProbe probe = rig.Succeed(c => ClientNetwork.START_PVP(c, rival.UserID), FUNC_ID.FN_ID_START_PVP);
            Assert.Same(rival, probe.Param(FUNC_ID.FN_ID_START_PVP));

            int coins = Player.Coins, gems = Player.Gems;
            probe = rig.Succeed(c => ClientNetwork.REQUEST_PVPRESULT(c, rival.UserID, true), FUNC_ID.FN_ID_REQUEST_PVPRESULT);
            NetworkComm.PVPReward reward = (NetworkComm.PVPReward)probe.Param(FUNC_ID.FN_ID_REQUEST_PVPRESULT);
            Assert.True(reward.IsCleared);
            Assert.Equal(rival.RewardCoin, reward.RewardCoin);
            // The credited coins are the match reward plus any level-up reward, and gems are
            // checked the same way. A finished match also removes the opponent from the table.
            Assert.Equal(coins + reward.RewardCoin + reward.LevelupRewardCoin, Player.Coins);
            Assert.Equal((int)rig.Row("PVPOPPONENT")["rewardGem"], reward.RewardGem);
            Assert.Equal(gems + reward.RewardGem + reward.LevelupRewardGem, Player.Gems);
            Assert.Null(FriendDataTable.Singleton.FindOpponent(rival.UserID));
        }

        // A quest is checked as cleared, then its reward taken and the quests fetched again.
        [Fact]
        public void NetworkQuestCheckAndReward()
        {
            rig.LoggedIn();
            QuestData quest = QuestDataTable.Singleton.Find((string)rig.Row("QUEST")["id"]);
            // The quest is reported with progress equal to its own DestCondition, which must mark
            // it cleared and pass the same QuestData back.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.CHECK_QUEST(c, quest, quest.DestCondition, 0, false), FUNC_ID.FN_ID_CHECK_QUEST);
            Assert.Same(quest, probe.Param(FUNC_ID.FN_ID_CHECK_QUEST));
            Assert.True(quest.IsCleared);

            int coins = Player.Coins, gems = Player.Gems;
            probe = rig.Succeed(c => ClientNetwork.GET_QUESTREWARD(c, quest), FUNC_ID.FN_ID_GET_QUESTREWARD);
            NetworkComm.QuestReward reward = (NetworkComm.QuestReward)probe.Param(FUNC_ID.FN_ID_GET_QUESTREWARD);
            Assert.Equal((int)rig.Row("QUEST")["rewardCoin"], reward.RewardCoin);
            Assert.Equal(coins + reward.RewardCoin, Player.Coins);
            Assert.Equal(gems + reward.RewardGem, Player.Gems);
            Assert.True(quest.GetReward);
            // Claiming a quest reward is followed by a quest refetch answered to the same probe,
            // so the test waits for GET_QUEST as well.
            Assert.True(Engine.RunUntil(() => probe.Answered(FUNC_ID.FN_ID_GET_QUEST), 15f), rig.Log);
        }

        // A daily mission is checked as done, its reward and the day's first bonus taken.
        [Fact]
        public void NetworkDailyMissionCheckRewardAndBonus()
        {
            rig.LoggedIn();
            DailyMissionData mission = DailyMissionDataTable.Singleton.GetAll()[0];
            // Progress equal to the first mission's CountCondition must mark it cleared.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.CHECK_DAILYMISSION(c, mission, mission.CountCondition), FUNC_ID.FN_ID_CHECK_DAILYMISSION);
            Assert.Same(mission, probe.Param(FUNC_ID.FN_ID_CHECK_DAILYMISSION));
            Assert.True(mission.IsCleared);

            int coins = Player.Coins, points = Player.DailyBonusPoints;
            probe = rig.Succeed(c => ClientNetwork.GET_DAILYMISSION_REWARD(c, mission), FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD);
            NetworkComm.QuestReward reward = (NetworkComm.QuestReward)probe.Param(FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD);
            Assert.Equal(mission.RewardCoins, reward.RewardCoin);
            Assert.Equal(coins + reward.RewardCoin, Player.Coins);
            // The mission reward adds its RewardBonusPoint to DailyBonusPoints and its RewardCoin
            // to coins.
            Assert.Equal(points + reward.RewardBonusPoint, Player.DailyBonusPoints);
            Assert.True(mission.GetReward);

            int gems = Player.Gems;
            // Bonus 1 pays the mission's Goal1RewardGems and sets GotBonusReward1.
            probe = rig.Succeed(c => ClientNetwork.GET_BONUS_REWARD(c, 1), FUNC_ID.FN_ID_GET_BONUS_REWARD);
            Assert.Equal(mission.Goal1RewardGems, ((NetworkComm.QuestReward)probe.Param(FUNC_ID.FN_ID_GET_BONUS_REWARD)).RewardGem);
            Assert.Equal(gems + mission.Goal1RewardGems, Player.Gems);
            Assert.True(Player.GotBonusReward1);
        }

        // A world boss fought to the end and its reward collected.
        [Fact]
        public void NetworkWorldBossStartResultReward()
        {
            rig.LoggedIn();
            WorldBossData boss = WorldBossDataTable.Singleton.Find((string)rig.Row("WORLDBOSS")["customId"]);
            int stamina = Player.Stamina;
            RuleProbe probe = rig.Succeed(c => ClientNetwork.START_WORLDBOSS_BATTLE(c, boss.ID), FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE);
            Assert.Same(boss, probe.Param(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE));
            // Starting the battle takes the boss's CostStamina from the player and returns the
            // same WorldBossData to the caller.
            Assert.Equal(stamina - boss.CostStamina, Player.Stamina);

            // The result call passes the boss's whole current HP and true. Afterwards the boss is
            // cleared and finished, with HP 0.
            rig.Succeed(c => ClientNetwork.REQUEST_WORLDBOSS_BATTLERESULT(c, boss.ID, boss.BossCurHP, true), FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT);
            Assert.True(boss.IsCleared);
            Assert.True(boss.IsFinished);
            Assert.Equal(0, boss.BossCurHP);

            int coins = Player.Coins;
            probe = rig.Succeed(c => ClientNetwork.GET_WORLDBOSS_REWARD(c, boss.ID), FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD);
            NetworkComm.EncounterReward reward = (NetworkComm.EncounterReward)probe.Param(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD);
            Assert.Equal(boss.RewardWinCoin, reward.StageRewardCoin);
            Assert.Equal(coins + reward.StageRewardCoin, Player.Coins);
            // Collecting the reward pays RewardWinCoin as the stage reward and removes the boss
            // from its table.
            Assert.Null(WorldBossDataTable.Singleton.Find(boss.ID));
        }

        // A special dungeon stage started with a team and cleared.
        [Fact]
        public void NetworkSpecialDungeonStartAndResult()
        {
            rig.LoggedIn();
            SpecialEncounterData stage = SpecialEncounterDataTable.Singleton.GetAll()[0];
            int stamina = Player.Stamina;
            // The stage is started with an empty string as the second argument and the player's
            // current team ID.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.START_SPECIALBATTLE(c, stage.ID, string.Empty, Player.TeamID), FUNC_ID.FN_ID_START_SPECIALBATTLE);
            Assert.Same(stage, probe.Param(FUNC_ID.FN_ID_START_SPECIALBATTLE));
            Assert.Equal(stamina - stage.CostStamina, Player.Stamina);
            // The stage's waves must match the count in the data's "waves" entry under its ID.
            Assert.Equal(rig.Data["waves"][stage.ID].AsArray().Count, stage.Wave.Length);

            int coins = Player.Coins;
            probe = rig.Succeed(c => ClientNetwork.REQUEST_SPECIALBATTLE_RESULT(c, stage.ID, true, 3, false), FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT);
            NetworkComm.EncounterReward reward = (NetworkComm.EncounterReward)probe.Param(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT);
            Assert.True(reward.IsStageCleared);
            // Both the stage reward and the battle reward are added to the player's coins.
            Assert.Equal(coins + reward.StageRewardCoin + reward.RewardCoin, Player.Coins);
            Assert.True(stage.IsCleared);
        }

        // A stage started with a friend's hench, then won: rewards, the friend's
        // hench returned, and the stage cleared.
        [Fact]
        public void NetworkBattleStartWithFriendAndResult()
        {
            rig.LoggedIn();
            EncounterData stage = EncounterDataTable.Singleton.Find("10101");
            FriendData friend = FriendDataTable.Singleton.FindFriend((string)rig.Row("FRIEND")["userId"]);
            int stamina = Player.Stamina;
            // Renting from a friend marks the friend as not rentable and records them as
            // FriendForRentingHench until the result arrives.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.START_BATTLE(c, stage.ID, friend.UserID), FUNC_ID.FN_ID_START_BATTLE);
            Assert.Same(stage, probe.Param(FUNC_ID.FN_ID_START_BATTLE));
            Assert.Equal(stamina - stage.CostStamina, Player.Stamina);
            Assert.Equal(rig.Data["waves"][stage.ID].AsArray().Count, stage.Wave.Length);
            Assert.False(friend.IsOkToRent);
            Assert.Same(friend, FriendDataTable.Singleton.FriendForRentingHench);

            int coins = Player.Coins, henches = HenchUserDataTable.Singleton.GetAll().Count;
            // The 5 passed here comes back as reward.RewardCoin, which the test asserts exactly.
            probe = rig.Succeed(c => ClientNetwork.REQUEST_BATTLERESULT(c, stage.ID, true, 5, 0, false, false), FUNC_ID.FN_ID_REQUEST_BATTLERESULT);
            NetworkComm.EncounterReward reward = (NetworkComm.EncounterReward)probe.Param(FUNC_ID.FN_ID_REQUEST_BATTLERESULT);
            Assert.True(reward.IsStageCleared);
            // The result names the friend whose hench was rented and clears FriendForRentingHench.
            Assert.Same(friend, reward.RentedHenchOwner);
            Assert.Null(FriendDataTable.Singleton.FriendForRentingHench);
            Assert.Equal(5, reward.RewardCoin);
            // Coins rise by the stage reward, the battle reward and the encounter-quest coin
            // reward together. The hench table grows by one for each hench the stage rewarded.
            Assert.Equal(coins + reward.StageRewardCoin + reward.RewardCoin + reward.EQRewardCoin, Player.Coins);
            Assert.Equal(henches + reward.StageRewardHenchs.Length, HenchUserDataTable.Singleton.GetAll().Count);
            Assert.True(stage.IsCleared);
        }

        // Fusing a hench into another raises the base one and uses the material up.
        [Fact]
        public void NetworkFusion()
        {
            rig.LoggedIn();
            HenchUserData baseHench = HenchUserDataTable.Singleton.Find("1");
            int level = baseHench.Level;
            // Hench "1" is the base and "2" the material, both customIds from the data file. The
            // base levels up and the material leaves the table.
            RuleProbe probe = rig.Succeed(c => ClientNetwork.REQUEST_FUSERESULT(c, "1", new[] { "2" }), FUNC_ID.FN_ID_REQUEST_FUSERESULT);
            Assert.Same(baseHench, probe.Param(FUNC_ID.FN_ID_REQUEST_FUSERESULT));
            Assert.True(baseHench.Level > level);
            Assert.Null(HenchUserDataTable.Singleton.Find("2"));
        }

        // A random mix is paid for, then its result replaces the two henches.
        [Fact]
        public void NetworkRandomMix()
        {
            rig.LoggedIn();
            int coins = Player.Coins;
            rig.Succeed(c => ClientNetwork.START_RANDMIX(c, "1", "2"), FUNC_ID.FN_ID_START_RANDOMMIX);
            // The coin cost is taken from the first hench mixing rate row.
            Assert.Equal(coins - HenchMixingRateDataTable.Singleton.GetAll()[0].CostCoins, Player.Coins);

            RuleProbe probe = rig.Succeed(c => ClientNetwork.REQUEST_RANDMIXRESULT(c, "1", "2", 5), FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT);
            HenchUserData made = (HenchUserData)probe.Param(FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT);
            // The made hench must be the table's own instance under its ID, and both inputs must
            // be gone from the table.
            Assert.Same(made, HenchUserDataTable.Singleton.Find(made.ID));
            Assert.Null(HenchUserDataTable.Singleton.Find("1"));
            Assert.Null(HenchUserDataTable.Singleton.Find("2"));
        }

        // A formula mix is paid for, retried once, and gives the formula's hench.
        [Fact]
        public void NetworkFormulaMix()
        {
            rig.LoggedIn();
            HenchMixingData formula = HenchMixingDataTable.Singleton.GetAll()[0];
            int coins = Player.Coins;
            rig.Succeed(c => ClientNetwork.START_FORMMIX(c, formula.ID, "1", "2"), FUNC_ID.FN_ID_START_FORMULAMIX);
            Assert.Equal(coins - formula.CostCoins, Player.Coins);

            int gems = Player.Gems;
            RuleProbe probe = rig.Succeed(c => ClientNetwork.RETRY_FORMMIX(c), FUNC_ID.FN_ID_RETRY_FORMULAMIX);
            // The retry entry is found by the enum name of RETRY_MIX. The probe's parameter must
            // equal the entry's Value, and the player pays the entry's CostGem.
            RetryData retry = RetryDataTable.Singleton.Find(RetryData.RetryKind.RETRY_MIX.ToString());
            Assert.Equal(retry.Value, probe.Param(FUNC_ID.FN_ID_RETRY_FORMULAMIX));
            Assert.Equal(gems - retry.CostGem, Player.Gems);

            probe = rig.Succeed(c => ClientNetwork.REQUEST_FORMMIXRESULT(c, formula.ID, "1", "2", 3, false), FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT);
            HenchUserData made = (HenchUserData)probe.Param(FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT);
            // The made hench has the formula's ResultHenchID, and base hench "1" is gone from the
            // table.
            Assert.Equal(formula.ResultHenchID, made.HenchID);
            Assert.Null(HenchUserDataTable.Singleton.Find("1"));
        }

        // An evolution is paid for and gives the formula's hench in place of base and material.
        [Fact]
        public void NetworkEvolve()
        {
            rig.LoggedIn();
            HenchEvolutionData formula = HenchEvolutionDataTable.Singleton.GetAll()[0];
            int coins = Player.Coins;
            RuleProbe probe = rig.Succeed(c => ClientNetwork.START_EVOLVE(c, formula.ID, "1", new[] { "2" }), FUNC_ID.FN_ID_START_EVOLVE);
            // Starting an evolution passes the same formula object to the caller and takes its
            // CostCoins.
            Assert.Same(formula, probe.Param(FUNC_ID.FN_ID_START_EVOLVE));
            Assert.Equal(coins - formula.CostCoins, Player.Coins);

            probe = rig.Succeed(c => ClientNetwork.REQUEST_EVOLVERESULT(c, formula.ID, "1", new[] { "2" }, 3, false), FUNC_ID.FN_ID_REQUEST_EVOLVERESULT);
            HenchUserData made = (HenchUserData)probe.Param(FUNC_ID.FN_ID_REQUEST_EVOLVERESULT);
            // The made hench has the formula's ResultHenchID, and both the base "1" and the
            // material "2" are gone from the table.
            Assert.Equal(formula.ResultHenchID, made.HenchID);
            Assert.Null(HenchUserDataTable.Singleton.Find("1"));
            Assert.Null(HenchUserDataTable.Singleton.Find("2"));
        }

        // The request body: the common object naming the function as "F" and ten digits, then the
        // request; builders close what they open, and a close of the wrong kind is refused.
        [Fact]
        public void NetworkRequestPacking()
        {
            string function = ClientNetwork.FuncIDToWWWString(FUNC_ID.FN_ID_SELL_HENCH);
            Assert.Matches("^F[0-9]{10}$", function);
            // FuncStringToFuncID takes only the ten digits, so the leading "F" is cut off first.
            Assert.Equal(FUNC_ID.FN_ID_SELL_HENCH, ClientNetwork.FuncStringToFuncID(function.Substring(1)));
            // The packet IDs are the function name with its FN_ID_ prefix replaced:
            // FN_ID_SELL_HENCH becomes CS_SELL_HENCH for the request and SC_SELL_HENCH for the
            // response.
            Assert.Equal("CS_SELL_HENCH", ClientNetwork.ToRequestPacketID(FUNC_ID.FN_ID_SELL_HENCH));
            Assert.Equal("SC_SELL_HENCH", ClientNetwork.ToResponsePacketID(FUNC_ID.FN_ID_SELL_HENCH));
            Assert.Equal(RESULT_CODE.SUCCESS, ClientNetwork.ResultStringToResultCode("SUCCESS"));
            // A result code can be parsed from its name or from its number as a string.
            Assert.Equal(RESULT_CODE.FAIL, ClientNetwork.ResultStringToResultCode(((int)RESULT_CODE.FAIL).ToString()));

            // The root object opens with an empty key, giving an unnamed object. The trailing true
            // on SetStringArray closes the array, so "n" lands in the request object. The trailing
            // true on SetBool closes the request object, and EndObject then closes the root, which
            // the two final braces of the expected string show.
            string body = NetworkComm.PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SELL_HENCH)
                .StartObject("request").SetString("customId", "7").StartArray("ids").SetStringArray(new[] { "a", "b" }, true)
                .SetInt("n", 3).SetBool("ok", true, true).EndObject().ToString();
            Assert.Equal("{\"common\":{\"function\":\"" + function + "\"},\"request\":{\"customId\":\"7\",\"ids\":[\"a\",\"b\"],\"n\":3,\"ok\":true}}", body);

            // Closing a container with the wrong kind of end call returns null instead of text.
            Assert.Null(new JsonStrBuilder().StartObject(string.Empty).EndArray());
            Assert.Null(new JsonStrBuilder().StartArray(string.Empty).EndObject());
        }

        // A failed result from the server reaches the caller with its code, and nothing is paid.
        [Fact]
        public void NetworkServerFailureReachesTheCaller()
        {
            rig.LoggedIn();
            StoreData item = StoreDataTable.Singleton.Find((string)rig.Row("ITEM")["productId"]);
            int coins = Player.Coins, gems = Player.Gems;
            // Integer division gives one unit more than the player can afford. With 100 gems and a
            // cost of 30 that is 100/30 + 1 = 4 units, costing 120. Send is used because a failure
            // is expected.
            RuleProbe probe = rig.Send(c => ClientNetwork.PURCHASE_ITEM(c, item, gems / item.CostGem + 1), FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE);
            Assert.Empty(probe.Successes);
            // Exactly one failure must arrive, carrying the server's code, and neither coins nor
            // gems may change.
            Assert.Equal(RESULT_CODE.FAIL_NOTENOUGH_GEM, probe.Failures.Single().Value);
            Assert.Equal(coins, Player.Coins);
            Assert.Equal(gems, Player.Gems);
        }

        // A call whose server never answers times out on the engine's clock: the version check
        // tells its caller; any other call is offered as the reason of a reload instead.
        [Fact]
        public void NetworkTimedOutCall()
        {
            rig.Connect();
            // The listener is started but never accepts. The system still completes the TCP
            // connection, so the request is sent and no HTTP reply ever comes.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                NetworkComm.Singleton.SERVER_URL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/m3/";

                RuleProbe probe = new RuleProbe();
                Assert.True(ClientNetwork.CHECK_VERSION(probe));
                // Each step advances the engine by a third of WWW_TIMEOUT, so the timeout is
                // passed after about three steps. The loop stops early once the version call is
                // answered.
                for (int i = 0; i < 10 && !probe.Answered(FUNC_ID.FN_ID_VERSION); i++) Engine.Step(SystemConfig.WWW_TIMEOUT / 3);
                Assert.Equal(RESULT_CODE.FAIL_TIMEOUT, probe.Failures.Single().Value);

                probe = new RuleProbe();
                // UPDATE_USERINFO gets the same ten steps but is never answered to its probe.
                // Instead, NetworkComm records it as the reload reason, with FN_ID_GET_USER and
                // the message "FAIL_TIMEOUT".
                Assert.True(ClientNetwork.UPDATE_USERINFO(probe));
                for (int i = 0; i < 10; i++) Engine.Step(SystemConfig.WWW_TIMEOUT / 3);
                Assert.False(probe.Answered(FUNC_ID.FN_ID_GET_USER));
                Assert.Equal(FUNC_ID.FN_ID_GET_USER, NetworkComm.Singleton.ReloadNetworkReason.FuncID);
                Assert.Equal(RESULT_CODE.FAIL_TIMEOUT.ToString(), NetworkComm.Singleton.ReloadNetworkReason.Message);
            }
            finally
            {
                // The silent listener is stopped in finally, so its port is released even when an
                // assertion fails.
                silent.Stop();
            }
        }

        // Calls refused by NetworkComm.Call: none before NetworkComm exists, and ids it has no
        // handler for.
        [Fact]
        public void NetworkRefusesCallsItCantMake()
        {
            RuleProbe probe = new RuleProbe();
            // Before Connect no NetworkComm exists, and Call refuses at once.
            Assert.False(ClientNetwork.CHECK_VERSION(probe));

            rig.Connect();
            // The same probe is reused. After Connect these two calls, made with null or
            // placeholder arguments, are refused as well.
            Assert.False(ClientNetwork.READ_QUEST(probe, null));
            Assert.False(ClientNetwork.CHECK_EQUEST(probe, null, 1, true));
            // Running frames for 0.3 seconds gives any stray request time to get an answer. The
            // probe must stay empty, and the server must log neither call.
            Engine.Run(0.3f);
            Assert.Empty(probe.Successes);
            Assert.Empty(probe.Failures);
            Assert.Equal(0, rig.ServerCalls(FUNC_ID.FN_ID_READ_QUEST) + rig.ServerCalls(FUNC_ID.FN_ID_CHECK_ENCOUNTERQUEST));
        }
    }
}
