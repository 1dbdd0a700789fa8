// A plain stand-in for the game's server, written from the client's calls; not a rebuilt server.
// It listens on 127.0.0.1 at the port given and answers each call the client POSTs,
// {"common":{"function":"F##########"},"request":{...}}, with
// {"common":{"function":...,"result":"SUCCESS" or another RESULT_CODE name},"response":...}:
// the fields that the client's Receive* handler for that function reads, made from the rows of
// its data file and from the request's own values. The data file (data.json beside it) holds rows
// by DATA_KIND name in the field names the client's data tables read, the arena's PVPOPPONENT and
// PVPRANKING rows, the aids for sale (AID, as the client's AID table), each stage's waves, the
// row a new player starts with, the social rewards, and a few numbers. Each USER row is a stored
// player; the henches, teams and mail that are a player's own carry his userId, and his friends
// are the FRIEND rows his friendIds name. The rows are changed in memory as the calls go, so that
// costs and rewards add up within a run; nothing is saved.
// A GET asks for a file this server stands in for the game's hosts with: bundles/FILENAME.nta,
// the bundle of an ASSETVERSION row, and images/NAME, the image of a notification; each is a
// blank placeholder.
// A real-money purchase is refused: this server can't verify a store receipt.
// Usage: GameServer PORT [DATA_FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using JaltaTo;

static class GameServer
{
    static JsonObject Data;
    static JsonObject Request;
    static RESULT_CODE Result;
    static int LastId;
    // The player the session goes on as (the last login's, or the account holding its platform id),
    // and the host:port the client reaches this server at.
    static string PlayerId;
    static string Host;

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("Usage: GameServer PORT [DATA_FILE]");
            return 2;
        }
        string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
        Data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
        // New players', henches' and mails' ids are never given twice, not even those of rows gone.
        LastId = Data["rows"].AsObject().SelectMany(k => k.Value.AsArray()).SelectMany(r => new[] { r["customId"], r["userId"] })
            .Select(id => id != null && int.TryParse(id.ToString(), out int n) ? n : 0).DefaultIfEmpty(0).Max();

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
        listener.Start();
        Console.WriteLine("GameServer: listening on http://127.0.0.1:" + args[0] + "/ with " + dataFile
            + "; bundles at http://127.0.0.1:" + args[0] + "/bundles/, images at http://127.0.0.1:" + args[0] + "/images/");

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Host = context.Request.Url.Authority;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] reply;
            if (context.Request.HttpMethod == "GET")
            {
                reply = Placeholder(context.Request.Url.AbsolutePath);
                Console.WriteLine("GameServer: GET " + context.Request.Url.AbsolutePath + " -> " + (reply == null ? "not found" : reply.Length + " bytes"));
                if (reply == null) context.Response.StatusCode = 404;
                reply = reply ?? new byte[0];
            }
            else
            {
                try
                {
                    reply = Encoding.UTF8.GetBytes(Answer(body).ToJsonString());
                }
                catch (Exception e)
                {
                    // A call this server can't read, or one naming rows its data lacks.
                    Console.WriteLine("GameServer: can't answer " + body + ": " + e.Message);
                    context.Response.StatusCode = 500;
                    reply = new byte[0];
                }
            }
            context.Response.ContentType = context.Request.HttpMethod == "GET" ? "application/octet-stream" : "application/json";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
    }

    static JsonObject Answer(string body)
    {
        JsonObject call = JsonNode.Parse(body).AsObject();
        string function = (string)call["common"]["function"];
        FUNC_ID funcID = (FUNC_ID)int.Parse(function.Substring(1));
        Request = call["request"] as JsonObject ?? new JsonObject();
        Result = RESULT_CODE.SUCCESS;

        // The day's login reward is the client's to add to the balances the login and its data
        // load gave it (UIDailyRewards), so it is credited with the next call.
        if (funcID != FUNC_ID.FN_ID_LOGIN_USER && funcID != FUNC_ID.FN_ID_GET_ALLDATA && (bool)User["dailyRewardDue"])
        {
            JsonObject user = User, reward = Find("DAILYREWARD", "loginDay", user["rewardDay"].ToString());
            int times = (bool)user["isBoosterReward"] ? (int)user["boosterTimes"] : 1;
            user["coin"] = (int)user["coin"] + (int)reward["rewardCoin"] * times;
            user["gem"] = (int)user["gem"] + (int)reward["rewardGem"] * times;
            user["dailyRewardDue"] = false;
        }

        JsonNode response = Respond(funcID) ?? new JsonObject();
        if (!Result.ToString().StartsWith("SUCCESS"))
        {
            response = new JsonObject();
        }
        Console.WriteLine("GameServer: " + funcID + " -> " + Result);

        return new JsonObject
        {
            ["common"] = new JsonObject { ["function"] = function, ["result"] = Result.ToString() },
            ["response"] = response
        };
    }

    // The reads that answer with the player's rows of one kind, as they are now.
    static readonly Dictionary<FUNC_ID, string> TableReads = new Dictionary<FUNC_ID, string>
    {
        { FUNC_ID.FN_ID_GET_FRIEND, "FRIEND" }, { FUNC_ID.FN_ID_GET_SKILL, "SKILL" }, { FUNC_ID.FN_ID_GET_EVOLVE, "EVOLUTION" },
        { FUNC_ID.FN_ID_GET_MIX, "MIXING" }, { FUNC_ID.FN_ID_GET_MIXINGRATE, "MIXINGRATE" }, { FUNC_ID.FN_ID_GET_USERHENCH, "HENCHUSER" },
        { FUNC_ID.FN_ID_GET_TEAM, "HENCHTEAM" }, { FUNC_ID.FN_ID_GET_ENCOUNTER, "ENCOUNTER" }, { FUNC_ID.FN_ID_GET_QUEST, "QUEST" },
        { FUNC_ID.FN_ID_GET_ENCOUNTERQUEST, "ENCOUNTERQUEST" }, { FUNC_ID.FN_ID_GET_ITEM, "ITEM" }, { FUNC_ID.FN_ID_GET_MAIL, "MAIL" },
        { FUNC_ID.FN_ID_GET_NOTIFICATION, "NOTIFICATION" }, { FUNC_ID.FN_ID_GET_RETRYPUZZLE, "RETRYPUZZLE" }, { FUNC_ID.FN_ID_GET_USREWORLDBOSS, "WORLDBOSS" },
        { FUNC_ID.FN_ID_GET_SPECIALENCOUNTER, "SPECIALENCOUNTER" }, { FUNC_ID.FN_ID_GET_DAILYMISSION, "DAILYMISSION" }, { FUNC_ID.FN_ID_GET_PVPOPPONENT, "PVPOPPONENT" },
        { FUNC_ID.FN_ID_GET_PVPRANKING, "PVPRANKING" },
    };

    // The fields each Receive* handler reads.
    static JsonNode Respond(FUNC_ID funcID)
    {
        JsonObject user = User;
        if (TableReads.ContainsKey(funcID)) return new JsonArray(Mine(TableReads[funcID]).Select(Sent).ToArray());
        switch (funcID)
        {
            case FUNC_ID.FN_ID_VERSION:
                // The client's clock unit: whole seconds of DateTime ticks.
                return new JsonObject { ["serverTime"] = DateTime.Now.Ticks / TimeSpan.TicksPerSecond, ["clientVersion"] = (string)Data["clientVersion"] };

            case FUNC_ID.FN_ID_LOGIN_USER:
            {
                // The player is the stored one the request names; with no id, the one who holds its
                // service platform id, or else a new player made from the data's newPlayer row.
                JsonObject holder = Str("servicePlatformId") == "" ? null : FindUser("servicePlatformId", Str("servicePlatformId"));
                JsonObject player = Str("userId") != "" ? FindUser("userId", Str("userId")) : holder ?? NewPlayer();
                if (player == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                PlayerId = (string)player["userId"];
                NewDay(player);
                player["appFriendIds"] = Request["appFriendId"]?.DeepClone() ?? new JsonArray();
                JsonObject reply = player.DeepClone().AsObject();
                if (holder != null && (holder != player || Str("userId") == ""))
                {
                    // The platform id belongs to a stored player other than the one asking: the
                    // reply names him, and the client offers to go on as him. The session goes on
                    // as him, since the data load that follows names no player.
                    PlayerId = (string)holder["userId"];
                    reply["otherAccount"] = new JsonObject { ["userId"] = (string)holder["userId"], ["name"] = (string)holder["name"], ["level"] = (int)holder["level"] };
                    Result = HasHench(holder) ? RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT : RESULT_CODE.SUCCESS_WITH_OTHERACCOUNT_WITHOUT_DEFAULTHENCH;
                    return reply;
                }
                if (Str("servicePlatformId") != "") Link(player);
                if (!HasHench(player)) Result = RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH;
                return player.DeepClone();
            }
            case FUNC_ID.FN_ID_TRY_CONVERSION:
            {
                // The player's account takes the service platform id from whoever held it.
                JsonObject player = FindUser("userId", Str("userId"));
                if (player == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                foreach (JsonNode holder in Rows("USER").Where(u => (string)u["servicePlatformId"] == Str("servicePlatformId")))
                {
                    holder["servicePlatformId"] = "";
                    holder["servicePlatformKind"] = ServicePlatform.NONE.ToString();
                }
                Link(player);
                PlayerId = (string)player["userId"];
                if (!HasHench(player)) Result = RESULT_CODE.SUCCESS_WITHOUT_DEFAULTHENCH;
                return new JsonObject { ["userId"] = PlayerId };
            }

            case FUNC_ID.FN_ID_CHANGE_NAME:
                user["name"] = Str("userName");
                return new JsonObject { ["userName"] = Str("userName") };

            case FUNC_ID.FN_ID_SELECT_DEFAULTHENCH:
            {
                if (Find("HENCH", "id", Str("henchId")) == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_HENCH);
                JsonObject hench = AddHench(Str("henchId"));
                // A new player's team is made with it as leader.
                if (Find("HENCHTEAM", "id", (string)user["teamId"]) == null)
                    Rows("HENCHTEAM").Add(new JsonObject { ["id"] = (string)user["teamId"], ["member1Id"] = (string)hench["customId"], ["member2Id"] = "", ["userId"] = PlayerId });
                return null;
            }

            case FUNC_ID.FN_ID_GET_ALLDATA:
                // The player's rows grouped by kind, each row marked with its dataKind, in the data
                // file's order: a row's table may look up rows loaded before it (the henches of
                // the player, his friends and teams).
                JsonArray groups = new JsonArray();
                foreach (KeyValuePair<string, JsonNode> rows in Data["rows"].AsObject())
                {
                    if (!Enum.TryParse(rows.Key, out DATA_KIND kind)) continue;
                    JsonArray group = new JsonArray();
                    foreach (JsonObject row in Mine(rows.Key))
                    {
                        JsonObject marked = Sent(row).AsObject();
                        marked["dataKind"] = (int)kind;
                        group.Add(marked);
                    }
                    groups.Add(group);
                }
                return groups;

            case FUNC_ID.FN_ID_GET_USER: return user.DeepClone();
            case FUNC_ID.FN_ID_GET_RANDOMUSER:
                return new JsonArray(Rows("RANDOMUSER").Take(Int("userNumber")).Select(r => r.DeepClone()).ToArray());

            case FUNC_ID.FN_ID_EDIT_TEAM:
            {
                JsonObject team = Find("HENCHTEAM", "id", Str("id"));
                if (team == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                foreach (string member in new[] { Str("member1Id"), Str("member2Id") })
                    if (member != "" && Find("HENCHUSER", "customId", member) == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_HENCH);
                team["member1Id"] = Str("member1Id");
                team["member2Id"] = Str("member2Id");
                return team.DeepClone();
            }
            case FUNC_ID.FN_ID_SELECT_TEAM:
                if (Find("HENCHTEAM", "id", Str("id")) == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                user["teamId"] = Str("id");
                return new JsonObject { ["id"] = Str("id") };

            // Mixing and evolving: the recipe's cost is paid at the start; the result is a new
            // hench of the recipe's result in place of the henches used.
            case FUNC_ID.FN_ID_START_RANDOMMIX:
            {
                // The price is the MIXINGRATE row's for the two henches' rarities.
                string[] rarities = new[] { "hench1CustomId", "hench2CustomId" }.Select(h => Kind(Find("HENCHUSER", "customId", Str(h)))?["rarity"]?.ToString().ToUpper()).ToArray();
                JsonObject rate = Rows("MIXINGRATE").FirstOrDefault(r => ((string)r["hench1Rarity"]).ToUpper() == rarities[0] && ((string)r["hench2Rarity"]).ToUpper() == rarities[1]) as JsonObject;
                if (rate == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                return UseAid(Pay((int)rate["costCoin"], 0));
            }
            case FUNC_ID.FN_ID_START_FORMULAMIX:
            {
                JsonObject recipe = Find("MIXING", "id", Str("formulaId"));
                if (recipe == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                return UseAid(Pay((int)recipe["costCoin"], (int)recipe["costGem"]));
            }
            case FUNC_ID.FN_ID_START_EVOLVE:
            {
                JsonObject recipe = Find("EVOLUTION", "id", Str("formulaId"));
                if (recipe == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                return UseAid(Pay((int)recipe["costCoin"], (int)recipe["costGem"]));
            }
            case FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT:
            {
                // A random mix gives one of the henches the data has.
                JsonArray henches = Rows("HENCH");
                return Replace(new[] { Str("hench1CustomId"), Str("hench2CustomId") }, (string)henches[Random.Shared.Next(henches.Count)]["id"]);
            }
            case FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT:
            {
                JsonObject recipe = Find("MIXING", "id", Str("formulaId"));
                if (recipe == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                return Replace(new[] { Str("hench1CustomId"), Str("hench2CustomId") }, (string)recipe["result"]);
            }
            case FUNC_ID.FN_ID_REQUEST_EVOLVERESULT:
            {
                JsonObject recipe = Find("EVOLUTION", "id", Str("formulaId"));
                if (recipe == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                return Replace(Strs("materialCustomId").Append(Str("baseCustomId")).ToArray(), (string)recipe["result"]);
            }
            case FUNC_ID.FN_ID_REQUEST_FUSERESULT:
            {
                // The base hench gains a level for each hench fused into it, up to its maximum,
                // for the coins the fusion window shows: the client's RankFusionDataTable cost of
                // the base's rarity and level.
                JsonObject hench = Find("HENCHUSER", "customId", Str("baseCustomId"));
                if (hench == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_HENCH);
                string[] materials = Strs("materialCustomId");
                HenchUserData fused = new HenchUserData { Rarity = Enum.Parse<HenchData.HenchRarity>((string)Kind(hench)["rarity"], true), Level = (int)hench["level"] };
                if (Pay(RankFusionDataTable.GetCost(fused, materials.Length), 0) == null) return null;
                Rows("HENCHUSER").Where(h => materials.Contains((string)h["customId"])).ToList().ForEach(h => Rows("HENCHUSER").Remove(h));
                hench["level"] = Math.Min((int)hench["level"] + materials.Length, (int)Kind(hench)["maxLevel"]);
                JsonObject reply = hench.DeepClone().AsObject();
                reply["coin"] = (int)user["coin"];
                reply["gem"] = (int)user["gem"];
                return reply;
            }
            case FUNC_ID.FN_ID_RETRY_FORMULAMIX:
            case FUNC_ID.FN_ID_RETRY_EVOLVE:
            case FUNC_ID.FN_ID_RETRY_BATTLE:
            {
                // The retry's price and the turns or moves it gives come from its RETRYPUZZLE row.
                JsonObject retry = Find("RETRYPUZZLE", "retryKind", Str("retryKind"));
                if (retry == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                JsonObject reply = Pay((int)retry["costCoin"], (int)retry["costGem"]);
                if (reply != null) reply["value"] = (int)retry["value"];
                return reply;
            }

            // Battles: the stage's stamina is paid at the start and its rewards come from its
            // ENCOUNTERREWARD row; the waves are the data's "waves" for that stage.
            case FUNC_ID.FN_ID_START_BATTLE:
            case FUNC_ID.FN_ID_START_SPECIALBATTLE:
            {
                JsonObject stage = Stage(funcID == FUNC_ID.FN_ID_START_BATTLE ? "ENCOUNTER" : "SPECIALENCOUNTER", Str("id"));
                JsonArray waves = Data["waves"].AsObject().FirstOrDefault(w => InRange(w.Key, Str("id"))).Value as JsonArray;
                if (stage == null || waves == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if ((int)user["stamina"] < (int)stage["costStamina"]) return Fail(RESULT_CODE.FAIL_NOTENOUGH_STAMINA);
                user["stamina"] = (int)user["stamina"] - (int)stage["costStamina"];
                JsonObject reward = Stage("ENCOUNTERREWARD", Str("id"));
                int socialPoint = string.IsNullOrEmpty(Str("henchOwnerID")) ? 0 : (int)Data["rentSocialPoint"];
                user["socialPoint"] = (int)user["socialPoint"] + socialPoint;
                return new JsonObject
                {
                    ["stamina"] = (int)user["stamina"], ["rewardHenchNum"] = reward == null ? 0 : (int)reward["rewardHenchNumber"],
                    ["rewardFormNum"] = reward == null || (string)reward["rewardFormulaKind"] == "FORMULA_NONE" ? 0 : 1,
                    ["rewardSocialPoint"] = socialPoint, ["bossKind"] = (string)stage["bossKind"], ["wave"] = waves.DeepClone(), ["waveSize"] = waves.Count
                };
            }
            case FUNC_ID.FN_ID_REQUEST_BATTLERESULT:
            case FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT:
            {
                JsonObject reply = new JsonObject { ["isCleared"] = Bool("isCleared"), ["isEquestCleared"] = false, ["discoveredWorldBoss"] = false };
                if (!Bool("isCleared")) return reply;
                JsonObject reward = Stage("ENCOUNTERREWARD", Str("id"));
                int exp = reward == null ? 0 : (int)reward["rewardExp"];
                int coin = reward == null ? 0 : (int)reward["rewardCoin"];
                reply["rewardCoin"] = Int("runeForBonus");
                reply["stageRewardExp"] = exp;
                reply["stageRewardCoin"] = coin;
                reply["stageRewardGem"] = 0;
                bool formula = reward != null && Int("rewardFormNum") > 0;
                reply["stageRewardFormulaKind"] = formula ? (string)reward["rewardFormulaKind"] : "FORMULA_NONE";
                reply["stageRewardFormulaId"] = formula ? ((string)reward["rewardFormulaId"]).Split('~')[0] : "";
                // The henches won are drawn from the reward's range of hench ids.
                reply["stageReward"] = AddHenches(reward == null ? "" : (string)reward["rewardHench"], Int("rewardHenchNum"));
                user["coin"] = (int)user["coin"] + coin + Int("runeForBonus");
                JsonObject equest = Mine("ENCOUNTERQUEST").FirstOrDefault(q => InRange((string)q["id"], Str("id")));
                // The stage's encounter quest is cleared when the battle met its conditions.
                if (funcID == FUNC_ID.FN_ID_REQUEST_BATTLERESULT && equest != null && !(bool)equest["isCleared"]
                    && ((string)equest["countCondKind"] == "NONE" || Int("countCond") >= (int)equest["countCond"])
                    && ((string)equest["boolCondKind"] == "NONE" || Bool("boolCond")))
                {
                    equest["isCleared"] = true;
                    reply["isEquestCleared"] = true;
                    reply["equestRewardCoin"] = (int)equest["rewardCoin"];
                    reply["equestRewardGem"] = (int)equest["rewardGem"];
                    reply["equestRewardExp"] = (int)equest["rewardExp"];
                    reply["equestRewardFormulaKind"] = "FORMULA_NONE";
                    reply["equestRewardFormulaId"] = "";
                    reply["equestReward"] = new JsonArray();
                    user["coin"] = (int)user["coin"] + (int)equest["rewardCoin"];
                    user["gem"] = (int)user["gem"] + (int)equest["rewardGem"];
                    exp += (int)equest["rewardExp"];
                }
                JsonObject cleared = Stage("ENCOUNTER", Str("id"));
                if (cleared != null) cleared["isCleared"] = true;
                return Level(reply, exp);
            }
            case FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE:
                return null;

            // Quests, tutorials and daily missions answer with the id they were asked about, and
            // the rewards of its row.
            case FUNC_ID.FN_ID_CHECK_QUEST:
            case FUNC_ID.FN_ID_CHECK_TUTORIAL:
            {
                JsonObject quest = Find("QUEST", "id", Str("id"));
                if (quest == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                quest["isCleared"] = true;
                JsonObject reply = new JsonObject { ["id"] = Str("id") };
                if (funcID == FUNC_ID.FN_ID_CHECK_TUTORIAL) reply["customId"] = "";
                return reply;
            }
            case FUNC_ID.FN_ID_GET_QUESTREWARD:
            {
                JsonObject quest = Find("QUEST", "id", Str("id"));
                if (quest == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if (!(bool)quest["isCleared"]) return Fail(RESULT_CODE.FAIL);
                if ((bool)quest["getReward"]) return Fail(RESULT_CODE.FAIL_ALREADY_HANDLED);
                quest["getReward"] = true;
                user["coin"] = (int)user["coin"] + (int)quest["rewardCoin"];
                user["gem"] = (int)user["gem"] + (int)quest["rewardGem"];
                JsonObject reply = new JsonObject
                {
                    ["id"] = Str("id"), ["rewardExp"] = (int)quest["rewardExp"], ["rewardCoin"] = (int)quest["rewardCoin"], ["rewardGem"] = (int)quest["rewardGem"],
                    ["rewardFormulaKind"] = "FORMULA_NONE", ["rewardFormulaId"] = "", ["questReward"] = new JsonArray()
                };
                return Level(reply, (int)quest["rewardExp"]);
            }
            case FUNC_ID.FN_ID_CHECK_DAILYMISSION:
            {
                JsonObject mission = Find("DAILYMISSION", "id", Str("id"));
                if (mission == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                // "count" is what is still needed; the id starts with the date it is valid for.
                mission["count"] = Math.Max(0, (int)mission["count"] - Int("countCond"));
                mission["isCleared"] = (int)mission["count"] == 0;
                return new JsonObject { ["validDate"] = Str("id").Substring(0, 6), ["id"] = (int)mission["count"] == 0 ? Str("id") : "" };
            }
            case FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD:
            {
                JsonObject mission = Find("DAILYMISSION", "id", Str("id"));
                if (mission == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                user["coin"] = (int)user["coin"] + (int)mission["rewardCoin"];
                user["gem"] = (int)user["gem"] + (int)mission["rewardGem"];
                user["dailyBonusPoint"] = (int)user["dailyBonusPoint"] + (int)mission["rewardBonusPoint"];
                mission["getReward"] = true;
                return new JsonObject
                {
                    ["validDate"] = Str("id").Substring(0, 6), ["id"] = Str("id"),
                    ["rewardCoin"] = (int)mission["rewardCoin"], ["rewardGem"] = (int)mission["rewardGem"], ["rewardBonusPoint"] = (int)mission["rewardBonusPoint"]
                };
            }
            case FUNC_ID.FN_ID_GET_BONUS_REWARD:
            {
                // Bonus 1 and 2 are the day's goals: its missions' goalNBonusPoint points give goalNRewardGem gems.
                JsonObject mission = Rows("DAILYMISSION").FirstOrDefault(m => ((string)m["id"]).StartsWith(Str("validDate"))) as JsonObject;
                string goal = "goal" + Str("bonusId");
                if (mission == null || mission[goal + "RewardGem"] == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if ((int)user["dailyBonusPoint"] < (int)mission[goal + "BonusPoint"]) return Fail(RESULT_CODE.FAIL);
                user["gem"] = (int)user["gem"] + (int)mission[goal + "RewardGem"];
                user["gotBonusReward" + Str("bonusId")] = true;
                return new JsonObject { ["validDate"] = Str("validDate"), ["rewardCoin"] = 0, ["rewardGem"] = (int)mission[goal + "RewardGem"] };
            }

            case FUNC_ID.FN_ID_UPDATE_STAMINA:
                user["stamina"] = Math.Min(Int("stamina"), (int)user["maxStamina"]);
                return new JsonObject { ["stamina"] = (int)user["stamina"] };
            case FUNC_ID.FN_ID_UPDATE_PVPSTAMINA:
                user["pvpStamina"] = Math.Min(Int("pvpStamina"), (int)user["maxPvpStamina"]);
                return new JsonObject { ["pvpStamina"] = (int)user["pvpStamina"] };

            // Arena: one point of PVP stamina a match.
            case FUNC_ID.FN_ID_START_PVP:
                if (Find("PVPOPPONENT", "userId", Str("userId")) == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if ((int)user["pvpStamina"] < 1) return Fail(RESULT_CODE.FAIL_NOTENOUGH_STAMINA);
                user["pvpStamina"] = (int)user["pvpStamina"] - 1;
                return new JsonObject { ["userId"] = Str("userId"), ["pvpStamina"] = (int)user["pvpStamina"] };
            case FUNC_ID.FN_ID_REQUEST_PVPRESULT:
            {
                // A win gives the opponent's rewardCoin, rewardGem and rewardCp.
                JsonObject opponent = Find("PVPOPPONENT", "userId", Str("userId"));
                if (opponent == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                int coin = Bool("isCleared") ? (int)opponent["rewardCoin"] : 0;
                int gem = Bool("isCleared") ? (int)opponent["rewardGem"] : 0;
                int cp = Bool("isCleared") ? (int)opponent["rewardCp"] : 0;
                user["cp"] = (int)user["cp"] + cp;
                user["weeklyCp"] = (int)user["weeklyCp"] + cp;
                user["coin"] = (int)user["coin"] + coin;
                user["gem"] = (int)user["gem"] + gem;
                return new JsonObject
                {
                    ["userId"] = Str("userId"), ["isCleared"] = Bool("isCleared"), ["pvpLevel"] = (int)user["pvpLevel"], ["cp"] = (int)user["cp"],
                    ["cpStart"] = (int)user["cpStart"], ["cpEnd"] = (int)user["cpEnd"], ["rewardCoin"] = coin, ["rewardGem"] = gem,
                    ["rewardCp"] = cp, ["pvpRanking"] = (int)user["pvpRanking"], ["pvpTitle"] = (string)user["pvpTitle"],
                    ["levelupRewardCoin"] = 0, ["levelupRewardGem"] = 0, ["rewardSocialPoint"] = 0
                };
            }

            // Store.
            case FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE:
            {
                JsonObject item = Find("ITEM", "productId", Str("productId"));
                if (item == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ITEM);
                bool sale = (bool)item["sale"];
                if (float.Parse((string)item[sale ? "saleCostRealCurrency" : "costRealCurrency"], System.Globalization.CultureInfo.InvariantCulture) > 0f)
                    return Fail(RESULT_CODE.FAIL_INVALID_RECEIPT);
                int number = Math.Max(1, Int("numberToBuy"));
                int costSocial = (int)item[sale ? "saleCostSocialPoint" : "costSocialPoint"] * number;
                if ((int)user["socialPoint"] < costSocial) return Fail(RESULT_CODE.FAIL);
                // A formula item gives the first formula of its rewardFormulaId range not yet
                // unlocked; none left is sold out.
                JsonObject formula = (string)item["rewardFormulaKind"] == "FORMULA_NONE" ? null
                    : Rows("MIXING").FirstOrDefault(m => InRange((string)m["id"], (string)item["rewardFormulaId"]) && !(bool)m["isUnlocked"]) as JsonObject;
                if ((string)item["rewardFormulaKind"] != "FORMULA_NONE" && formula == null) return Fail(RESULT_CODE.FAIL_SOLDOUT_ITEM);
                JsonObject reply = Pay((int)item[sale ? "saleCostCoin" : "costCoin"] * number, (int)item[sale ? "saleCostGem" : "costGem"] * number);
                if (reply == null) return null;
                user["socialPoint"] = (int)user["socialPoint"] - costSocial;
                reply["socialPoint"] = (int)user["socialPoint"];
                // The client adds the rewards to the totals above.
                reply["rewardCoin"] = (int)item["rewardCoin"] * number;
                reply["rewardGem"] = (int)item["rewardGem"] * number;
                if (formula != null) formula["isUnlocked"] = true;
                reply["rewardFormulaKind"] = formula == null ? "FORMULA_NONE" : (string)item["rewardFormulaKind"];
                reply["rewardFormulaId"] = formula == null ? "" : (string)formula["id"];
                // A hench box gives a hench of its rewardHench range for each box.
                reply["rewardHench"] = AddHenches((string)item["rewardHench"] ?? "", number);
                user["coin"] = (int)user["coin"] + (int)reply["rewardCoin"];
                user["gem"] = (int)user["gem"] + (int)reply["rewardGem"];
                return reply;
            }
            case FUNC_ID.FN_ID_SELL_HENCH:
            {
                JsonObject hench = Find("HENCHUSER", "customId", Str("customId"));
                if (hench == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_HENCH);
                if ((bool)hench["isFavorite"]) return Fail(RESULT_CODE.FAIL_TRYSELL_FAVORITE);
                if (Rows("HENCHTEAM").Any(t => (string)t["member1Id"] == Str("customId") || (string)t["member2Id"] == Str("customId")))
                    return Fail(RESULT_CODE.FAIL_TRYSELL_TEAMMEMBER);
                Rows("HENCHUSER").Remove(hench);
                // The HENCHPRICE row of the hench's rarity gives its price.
                JsonObject price = Find("HENCHPRICE", "rarity", Kind(hench)["rarity"].ToString());
                user["coin"] = (int)user["coin"] + (price == null ? 0 : (int)price["basePrice"] + (int)price["pricePerLevel"] * (int)hench["level"]);
                return new JsonObject { ["customId"] = Str("customId"), ["coin"] = (int)user["coin"] };
            }
            case FUNC_ID.FN_ID_PURCHASE_AID:
            {
                JsonObject aid = Find("AID", "aidKind", Str("aidKind"));
                if (aid == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ITEM);
                JsonObject reply = Pay((int)aid["costCoin"], (int)aid["costGem"]);
                if (reply == null) return null;
                JsonObject owned = new JsonObject { ["aidKind"] = Str("aidKind"), ["bombType"] = (string)aid["bombType"], ["runeCond"] = (int)aid["runeCond"] };
                user["aid"].AsArray().Add(owned.DeepClone());
                foreach (KeyValuePair<string, JsonNode> field in owned) reply[field.Key] = field.Value.DeepClone();
                return reply;
            }
            case FUNC_ID.FN_ID_PURCHASE_STAMINA:
            case FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA:
            {
                string stamina = funcID == FUNC_ID.FN_ID_PURCHASE_STAMINA ? "stamina" : "pvpStamina";
                JsonObject reply = Pay(0, Int("costGem"));
                if (reply == null) return null;
                user[stamina] = (int)user[stamina == "stamina" ? "maxStamina" : "maxPvpStamina"];
                reply[stamina] = (int)user[stamina];
                return reply;
            }
            case FUNC_ID.FN_ID_PURCHASE_HENCHSLOT:
            {
                JsonObject reply = Pay(0, Int("costGem"));
                if (reply == null) return null;
                user["henchSlotCapacity"] = (int)user["henchSlotCapacity"] + (int)Data["henchSlotsPerPurchase"];
                reply["henchSlotCapacity"] = (int)user["henchSlotCapacity"];
                return reply;
            }

            // Friends and messages. A player's invitation or stamina gift is a mail to the friend.
            case FUNC_ID.FN_ID_DELETE_FRIEND:
            {
                JsonObject friend = Find("FRIEND", "userId", Str("userId"));
                if (friend == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                foreach (string list in new[] { "friendIds", "favoriteFriendIds", "okToRentFriendIds", "okToStaminaFriendIds" })
                    Drop(user[list], Str("userId"));
                user["ingameFriendNumber"] = (int)user["ingameFriendNumber"] - 1;
                // As the client counts it: one more to invite, unless he is the player's friend on
                // the player's service platform.
                if ((string)friend["servicePlatformKind"] != (string)user["servicePlatformKind"] || !Ids(user["appFriendIds"]).Contains((string)friend["servicePlatformId"]))
                    user["invitableFriendNumber"] = (int)user["invitableFriendNumber"] + 1;
                return null;
            }
            case FUNC_ID.FN_ID_INVITE_FRIEND:
                Mail(Str("userId"), MailData.MailType.REQUEST_FRIEND);
                return null;
            case FUNC_ID.FN_ID_REQUEST_TOFRIEND:
                // GIVE_STAMINA, the one request: no more stamina to them until the next day.
                foreach (string id in Strs("userId"))
                {
                    Drop(user["okToStaminaFriendIds"], id);
                    Mail(id, MailData.MailType.ReceivedStamina);
                }
                return null;
            case FUNC_ID.FN_ID_SET_FAVORITEFRIEND:
                return new JsonObject { ["userId"] = Str("userId") };
            case FUNC_ID.FN_ID_SEARCH_USER:
                return new JsonArray(Rows("FRIEND").Concat(Rows("RANDOMUSER"))
                    .Where(f => ((string)f["name"]).Contains(Str("name"), StringComparison.OrdinalIgnoreCase))
                    .Select(f => (JsonNode)new JsonObject
                    {
                        ["userId"] = (string)f["userId"], ["name"] = (string)f["name"], ["profileImage"] = (string)f["profileImage"],
                        ["henchId"] = (string)f["henchs"][0]["henchId"], ["level"] = (int)f["level"], ["lastPlayedTime"] = (string)f["lastPlayedTime"], ["guild"] = (string)f["guild"]
                    }).ToArray());
            case FUNC_ID.FN_ID_CONFIRM_MAIL:
                Rows("MAIL").Remove(Find("MAIL", "customId", Str("customId")));
                return new JsonObject { ["customId"] = Str("customId") };
            case FUNC_ID.FN_ID_CONFIRM_NOTIFICATION:
            {
                // Each notice must be one the server still holds, and leaves it, accepted or
                // dismissed. An accepted one gives its coins, gems and, for a rewardHenchBox
                // naming a store item, a hench of that box's range, as a box bought does.
                if (Strs("customId").Any(id => Find("NOTIFICATION", "customId", id) == null)) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                int coin = 0, gem = 0;
                JsonArray henches = new JsonArray();
                foreach (string id in Strs("customId"))
                {
                    JsonObject notice = Find("NOTIFICATION", "customId", id);
                    Rows("NOTIFICATION").Remove(notice);
                    if (!Bool("accepted")) continue;
                    coin += (int)notice["rewardCoin"];
                    gem += (int)notice["rewardGem"];
                    JsonObject box = Find("ITEM", "productId", (string)notice["rewardHenchBox"]);
                    if (box != null) foreach (JsonNode hench in AddHenches((string)box["rewardHench"], 1)) henches.Add(hench.DeepClone());
                }
                user["coin"] = (int)user["coin"] + coin;
                user["gem"] = (int)user["gem"] + gem;
                return new JsonObject
                {
                    ["customId"] = Request["customId"].DeepClone(), ["coin"] = (int)user["coin"], ["gem"] = (int)user["gem"],
                    ["rewardCoin"] = coin, ["rewardGem"] = gem, ["rewardHenchNumber"] = henches.Count, ["rewardHench"] = henches
                };
            }
            case FUNC_ID.FN_ID_GET_SOCIAL_REWARD:
            {
                // The reward of the kind the client names is the data's; one while okToSocialReward.
                JsonObject reward = Data["socialRewards"][Str("rewardType")] as JsonObject;
                if (reward == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if (!(bool)user["okToSocialReward"]) return Fail(RESULT_CODE.FAIL_ALREADY_HANDLED);
                user["okToSocialReward"] = false;
                user["coin"] = (int)user["coin"] + (int)reward["rewardCoin"];
                user["gem"] = (int)user["gem"] + (int)reward["rewardGem"];
                user["socialPoint"] = (int)user["socialPoint"] + (int)reward["rewardSocialPoint"];
                return reward.DeepClone();
            }

            // World bosses: the boss's WORLDBOSS row keeps its hp; a win gives its rewards.
            case FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE:
            {
                JsonObject boss = Find("WORLDBOSS", "customId", Str("customId"));
                if (boss == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                if ((int)user["stamina"] < (int)boss["costStamina"]) return Fail(RESULT_CODE.FAIL_NOTENOUGH_STAMINA);
                user["stamina"] = (int)user["stamina"] - (int)boss["costStamina"];
                return new JsonObject { ["customId"] = Str("customId"), ["stamina"] = (int)user["stamina"] };
            }
            case FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT:
            case FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE:
            {
                JsonObject boss = Find("WORLDBOSS", "customId", Str("customId"));
                if (boss == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                boss["hp"] = Math.Max(0, (int)boss["hp"] - Int("damage"));
                boss["isCleared"] = (int)boss["hp"] == 0;
                return new JsonObject { ["customId"] = Str("customId"), ["isCleared"] = (int)boss["hp"] == 0, ["hp"] = (int)boss["hp"], ["stamina"] = (int)user["stamina"] };
            }
            case FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD:
            case FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD:
            {
                JsonObject boss = Find("WORLDBOSS", "customId", Str("customId"));
                if (boss == null) return Fail(RESULT_CODE.FAIL_NOTEXISTED_ID);
                bool win = funcID == FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD;
                boss[win ? "getReward" : "getDiscoverReward"] = true;
                int coin = win ? (int)boss["rewardWinCoin"] : 0;
                int exp = win ? (int)boss["rewardWinExp"] : 0;
                user["coin"] = (int)user["coin"] + coin;
                JsonObject reply = new JsonObject { ["customId"] = Str("customId"), ["rewardExp"] = exp, ["rewardCoin"] = coin };
                if (win) reply["winRewardHench"] = new JsonArray();
                reply["rewardHenchBox"] = win ? new JsonArray() : (JsonNode)"";
                return Level(reply, exp);
            }

            case FUNC_ID.FN_ID_LOGOUT_USER:
            case FUNC_ID.FN_ID_SET_SYSTEMINFO:
                return null;
        }
        return Fail(RESULT_CODE.FAIL);
    }

    static JsonObject Fail(RESULT_CODE result)
    {
        Result = result;
        return null;
    }

    // The request's values.
    static string Str(string name) { return Request[name] == null ? "" : (string)Request[name]; }
    static int Int(string name) { return Request[name] == null ? 0 : (int)Request[name]; }
    static bool Bool(string name) { return Request[name] != null && (bool)Request[name]; }
    static string[] Strs(string name) { return Request[name] == null ? new string[0] : Ids(Request[name]); }

    // The data's rows of a kind, and one of the player's by a field's value.
    static JsonArray Rows(string kind)
    {
        return Data["rows"][kind] as JsonArray ?? new JsonArray();
    }

    static JsonObject Find(string kind, string field, string value)
    {
        return Mine(kind).FirstOrDefault(r => r[field] != null && r[field].ToString() == value);
    }

    // The kinds of rows each player has his own of.
    static readonly string[] Owned = { "HENCHUSER", "HENCHTEAM", "MAIL" };

    // The rows of a kind the player has: his user row, his friends, his own henches, teams and
    // mail, and the rows of the other kinds, which all players share.
    static IEnumerable<JsonObject> Mine(string kind)
    {
        string me = (string)User["userId"];
        return Rows(kind).Select(r => r.AsObject()).Where(r => kind == "USER" ? (string)r["userId"] == me
            : kind == "FRIEND" ? Ids(User["friendIds"]).Contains((string)r["userId"])
            : !Owned.Contains(kind) || (string)r["userId"] == me);
    }

    // The player logged in (before any login, the first stored one), and a stored player by a field.
    static JsonObject User { get { return FindUser("userId", PlayerId) ?? Rows("USER")[0].AsObject(); } }

    static JsonObject FindUser(string field, string value)
    {
        return Rows("USER").FirstOrDefault(u => (string)u[field] == value) as JsonObject;
    }

    static JsonObject NewPlayer()
    {
        JsonObject player = Data["newPlayer"].DeepClone().AsObject();
        player["userId"] = (++LastId).ToString();
        Rows("USER").Add(player);
        return player;
    }

    static bool HasHench(JsonObject player)
    {
        return Rows("HENCHUSER").Any(h => (string)h["userId"] == (string)player["userId"]);
    }

    // The player's account carries the request's service platform id.
    static void Link(JsonObject player)
    {
        player["servicePlatformId"] = Str("servicePlatformId");
        player["servicePlatformKind"] = ((ServicePlatform)Int("servicePlatform")).ToString();
    }

    // The first login of a day moves the login day on to the next day of the DAILYREWARD rows
    // (after the last, the first again): that is the player's loginDay, its reward is due, and the
    // social reward and stamina gifts can be had again. A later login that day has no loginDay.
    static void NewDay(JsonObject player)
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        player["loginDay"] = 0;
        if ((string)player["lastLoginDate"] == today) return;
        player["lastLoginDate"] = today;
        player["rewardDay"] = (int)player["rewardDay"] % Rows("DAILYREWARD").Max(r => (int)r["loginDay"]) + 1;
        player["loginDay"] = (int)player["rewardDay"];
        player["dailyRewardDue"] = true;
        player["okToSocialReward"] = true;
        player["okToStaminaFriendIds"] = player["friendIds"].DeepClone();
    }

    // The ids a list holds, and a list without an id.
    static string[] Ids(JsonNode list) { return list.AsArray().Select(n => (string)n).ToArray(); }

    static void Drop(JsonNode list, string id)
    {
        list.AsArray().Remove(list.AsArray().FirstOrDefault(n => (string)n == id));
    }

    // A mail from the player to another player.
    static void Mail(string to, MailData.MailType type)
    {
        Rows("MAIL").Add(new JsonObject
        {
            ["customId"] = (++LastId).ToString(), ["mailType"] = type.ToString(), ["friendId"] = (string)User["userId"], ["friendName"] = (string)User["name"],
            ["friendLevel"] = (int)User["level"], ["invitedGuild"] = "", ["userId"] = to
        });
    }

    // A row as sent: a notification's image is named by its address on this server.
    static JsonNode Sent(JsonObject row)
    {
        JsonObject sent = row.DeepClone().AsObject();
        if (sent["hasImage"] != null && (bool)sent["hasImage"]) sent["description"] = "http://" + Host + "/images/" + (string)sent["description"];
        return sent;
    }

    // The file a GET asks for: zeros of an ASSETVERSION row's size, or an empty image; null for
    // what the data doesn't name.
    static byte[] Placeholder(string path)
    {
        JsonNode bundle = Rows("ASSETVERSION").FirstOrDefault(r => path == "/bundles/" + (string)r["filename"] + ".nta");
        if (bundle != null) return new byte[(int)bundle["size"]];
        return Rows("NOTIFICATION").Any(n => (bool)n["hasImage"] && path == "/images/" + (string)n["description"]) ? new byte[0] : null;
    }

    // Takes a price from the player's coins and gems; the reply carries the new totals, or null
    // with the result set when the player can't pay.
    static JsonObject Pay(int coin, int gem)
    {
        JsonObject user = User;
        if ((int)user["coin"] < coin) return Fail(RESULT_CODE.FAIL_NOTENOUGH_COIN);
        if ((int)user["gem"] < gem) return Fail(RESULT_CODE.FAIL_NOTENOUGH_GEM);
        user["coin"] = (int)user["coin"] - coin;
        user["gem"] = (int)user["gem"] - gem;
        return new JsonObject { ["coin"] = (int)user["coin"], ["gem"] = (int)user["gem"] };
    }

    // The aid the request names is used up; the reply says which.
    static JsonObject UseAid(JsonObject reply)
    {
        if (reply == null) return null;
        JsonArray owned = User["aid"].AsArray();
        owned.Remove(owned.FirstOrDefault(a => (string)a["aidKind"] == Str("aidKind")));
        reply["usedAidKind"] = Str("aidKind");
        return reply;
    }

    // The HENCH row of a HENCHUSER row.
    static JsonObject Kind(JsonObject hench)
    {
        return hench == null ? null : Find("HENCH", "id", (string)hench["henchId"]);
    }

    // A new hench of the kind given, at its start level, as HENCHUSER row.
    static JsonObject NewHench(string henchId)
    {
        JsonObject kind = Find("HENCH", "id", henchId);
        return new JsonObject
        {
            ["customId"] = (++LastId).ToString(), ["henchId"] = henchId, ["level"] = (int)kind["startLevel"], ["xp"] = 0, ["xpStart"] = 0, ["xpEnd"] = (int)Data["xpPerLevel"],
            ["hp"] = (int)kind["baseHp"], ["att"] = (int)kind["baseAtt"], ["speed"] = (int)kind["baseSpeed"], ["special"] = (int)kind["baseSpecial"], ["isFavorite"] = false,
            ["userId"] = (string)User["userId"]
        };
    }

    static JsonObject AddHench(string henchId)
    {
        JsonObject hench = NewHench(henchId);
        Rows("HENCHUSER").Add(hench);
        return hench.DeepClone().AsObject();
    }

    // New henches, as many as given, each of a kind drawn from a range of hench ids.
    static JsonArray AddHenches(string range, int number)
    {
        string[] kinds = Rows("HENCH").Select(h => (string)h["id"]).Where(id => InRange(id, range)).ToArray();
        return new JsonArray(Enumerable.Range(0, kinds.Length == 0 ? 0 : number).Select(i => (JsonNode)AddHench(kinds[Random.Shared.Next(kinds.Length)])).ToArray());
    }

    // Whether an id is in a range of ids "first~last" (or one id), the ids read as numbers.
    static bool InRange(string id, string range)
    {
        string[] ends = (range + "~" + range).Split('~');
        long value, first, last;
        return long.TryParse(id, out value) && long.TryParse(ends[0], out first) && long.TryParse(ends[1], out last) && value >= first && value <= last;
    }

    // The henches used go; the new one comes in their place.
    static JsonObject Replace(string[] used, string henchId)
    {
        Rows("HENCHUSER").Where(h => used.Contains((string)h["customId"])).ToList().ForEach(h => Rows("HENCHUSER").Remove(h));
        return AddHench(henchId);
    }

    // A stage's row of the kind given, by the encounter id "DZZSS" (dungeon, zone, stage), the ids
    // read as numbers: a tutorial's goes out without its leading zeros ("1" for "00001").
    static JsonObject Stage(string kind, string encounterId)
    {
        return Rows(kind).FirstOrDefault(r =>
            InRange(string.Format("{0}{1:D2}{2:D2}", (int)r["dungeon"], (int)r["zone"], (int)r["stage"]), encounterId)) as JsonObject;
    }

    // The player gains experience, levelling up each xpPerLevel × level; the reply carries the
    // new level and experience.
    static JsonObject Level(JsonObject reply, int exp)
    {
        JsonObject user = User;
        user["xp"] = (int)user["xp"] + exp;
        while ((int)user["xp"] >= (int)user["xpEnd"])
        {
            user["level"] = (int)user["level"] + 1;
            user["xpStart"] = (int)user["xpEnd"];
            user["xpEnd"] = (int)user["xpEnd"] + (int)Data["xpPerLevel"] * (int)user["level"];
        }
        foreach (string field in new[] { "level", "xp", "xpStart", "xpEnd" }) reply[field] = (int)user[field];
        return reply;
    }
}
