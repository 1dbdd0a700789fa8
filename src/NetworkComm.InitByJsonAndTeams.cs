/*
 * Turns server JSON into the client's data tables, and builds and checks team requests.
 * LoadEachTable and its coroutine twin LoadingEachTable walk an array of rows. Each row's table
 * comes from its dataKind field unless a table is given. Quest, encounter quest, encounter, mail,
 * notification, world boss and special encounter rows are first paired with a cached copy parsed
 * from PlayerPrefs, and both go to LoadData. LoadingEachTable also clears and pre-creates table
 * singletons, spreads rows over frames while raising LoadProgress, then starts the asset version
 * fetch. The static Parse helpers pull the common or response part from a raw reply by scanning
 * tokens, and the team methods build request JSON and check the server's echo before updating the
 * stored team.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JaltaTo;
using LitJson;

    public partial class NetworkComm : MonoBehaviour, NetworkCaller
    {
        #region INIT_BY_JSON
        /* Initializing a GameData with only correspondent data received from the server by ID */
        protected void LoadEachTable(JsonData jsonData, ILoadDataForJson table, string storedDataString = null)
        {
            int i = 0;
            // The first branch loads rows as they come, choosing the table for each row when table
            // is null. The second branch is taken whenever a stored string is passed; it matches
            // every row against that one cached array instead of the per-kind PlayerPrefs caches.
            if (string.IsNullOrEmpty(storedDataString))
            {
                // When table is null this starts null and is set for each row below; when table is
                // given, the loop overwrites it with table on every pass anyway.
                ILoadDataForJson tableToLoad = table;

                // Locally stored
                JsonData storedQuest = null;
                JsonData storedEQuest = null;
                JsonData storedEncounter = null;
                JsonData storedMail = null;
                JsonData storedNotification = null;
                JsonData storedWorldboss = null;
                JsonData storedSpecialEncounter = null;
                // Each cache below is read and parsed once, before the loop. A missing key or an
                // empty string leaves its cache null, so FindMatchedStoredData returns null and
                // the row loads with no stored counterpart. locallyStoredData is reused for each
                // key.
                string locallyStoredData = null;

                // Stuffs for Client-Server Quest Version Control system
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        // A cached string that is not valid JSON makes this parse throw, and the
                        // exception leaves the method before any row is loaded.
                        storedQuest = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedEQuest = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedEncounter = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedMail = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedNotification = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedWorldboss = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }
                if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE)))
                {
                    locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE));
                    if (!string.IsNullOrEmpty(locallyStoredData))
                    {
                        storedSpecialEncounter = JsonMapper.ToObject<JsonData>(locallyStoredData);
                    }
                }

                // Holds the cached row matched to the current server row. It is set only in the
                // seven cached kinds and cleared after each row, so every other kind loads with
                // null.
                JsonData storedData = null;
                for (; i < jsonData.Count; ++i)
                {
                    // With no table given, the row's dataKind chooses the target table. Each
                    // branch reuses the table's Singleton and constructs a new instance only when
                    // none exists; that instance is used for this row.
                    if (table == null)
                    {
                        // dataKind is read as an integer and cast to DATA_KIND; a value of another
                        // JSON type makes LitJson's conversion throw, which stops the load at that
                        // row.
                        DATA_KIND kind = (DATA_KIND)(int)jsonData[i]["dataKind"];
                        if (kind == DATA_KIND.USER)
                        {
                            tableToLoad = (UserDataTable.Singleton != null) ? UserDataTable.Singleton : new UserDataTable();
                        }
                        else if (kind == DATA_KIND.FRIEND)
                        {
                            tableToLoad = (FriendDataTable.Singleton != null) ? FriendDataTable.Singleton : new FriendDataTable();
                        }
                        else if (kind == DATA_KIND.HENCH)
                        {
                            tableToLoad = (HenchDataTable.Singleton != null) ? HenchDataTable.Singleton : new HenchDataTable();
                        }
                        else if (kind == DATA_KIND.SKILL)
                        {
                            tableToLoad = (SkillDataTable.Singleton != null) ? SkillDataTable.Singleton : new SkillDataTable();
                        }
                        else if (kind == DATA_KIND.EVOLUTION)
                        {
                            tableToLoad = (HenchEvolutionDataTable.Singleton != null) ? HenchEvolutionDataTable.Singleton : new HenchEvolutionDataTable();
                        }
                        else if (kind == DATA_KIND.MIXING)
                        {
                            tableToLoad = (HenchMixingDataTable.Singleton != null) ? HenchMixingDataTable.Singleton : new HenchMixingDataTable();
                        }
                        else if (kind == DATA_KIND.MIXINGRATE)
                        {
                            tableToLoad = (HenchMixingRateDataTable.Singleton != null) ? HenchMixingRateDataTable.Singleton : new HenchMixingRateDataTable();
                        }
                        else if (kind == DATA_KIND.HENCHUSER)
                        {
                            tableToLoad = (HenchUserDataTable.Singleton != null) ? HenchUserDataTable.Singleton : new HenchUserDataTable();
                        }
                        else if (kind == DATA_KIND.HENCHTEAM)
                        {
                            tableToLoad = (HenchTeamDataTable.Singleton != null) ? HenchTeamDataTable.Singleton : new HenchTeamDataTable();
                        }
                        else if (kind == DATA_KIND.ENCOUNTERREWARD)
                        {
                            tableToLoad = (SubZoneRewardDataTable.Singleton != null) ? SubZoneRewardDataTable.Singleton : new SubZoneRewardDataTable();
                        }
                        else if (kind == DATA_KIND.QUEST)
                        {
                            tableToLoad = (QuestDataTable.Singleton != null) ? QuestDataTable.Singleton : new QuestDataTable();
                            // Quest rows are paired with the first cached quest entry that the
                            // table's IsForSameData accepts, or with null when the cache is
                            // missing or holds no match.
                            storedData = FindMatchedStoredData(storedQuest, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.ENCOUNTER)
                        {
                            tableToLoad = (EncounterDataTable.Singleton != null) ? EncounterDataTable.Singleton : new EncounterDataTable();
                            storedData = FindMatchedStoredData(storedEncounter, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.RANDOMUSER)
                        {
                            // RANDOMUSER rows share FriendDataTable but go through
                            // LoadRandomUserData instead of LoadData. storedData is null here
                            // because no branch set it for this row and the previous pass cleared
                            // it.
                            tableToLoad = (FriendDataTable.Singleton != null) ? FriendDataTable.Singleton : new FriendDataTable();
                            if (tableToLoad != null)
                            {
                                ((FriendDataTable)tableToLoad).LoadRandomUserData(jsonData[i], storedData);
                            }
                            tableToLoad = null;
                            // continue skips the shared LoadData call below, so the row is loaded
                            // only once. The reset at the loop end is skipped too, which leaves
                            // nothing behind because storedData was never set for this row.
                            continue;
                        }
                        else if (kind == DATA_KIND.ENCOUNTERQUEST)
                        {
                            tableToLoad = (EncounterQuestDataTable.Singleton != null) ? EncounterQuestDataTable.Singleton : new EncounterQuestDataTable();
                            storedData = FindMatchedStoredData(storedEQuest, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.ITEM)
                        {
                            tableToLoad = (StoreDataTable.Singleton != null) ? StoreDataTable.Singleton : new StoreDataTable();
                        }
                        else if (kind == DATA_KIND.MAIL)
                        {
                            tableToLoad = (MailDataTable.Singleton != null) ? MailDataTable.Singleton : new MailDataTable();
                            storedData = FindMatchedStoredData(storedMail, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.NOTIFICATION)
                        {
                            tableToLoad = (NotificationDataTable.Singleton != null) ? NotificationDataTable.Singleton : new NotificationDataTable();
                            storedData = FindMatchedStoredData(storedNotification, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.RETRYPUZZLE)
                        {
                            tableToLoad = (RetryDataTable.Singleton != null) ? RetryDataTable.Singleton : new RetryDataTable();
                        }
                        else if (kind == DATA_KIND.HENCHPRICE)
                        {
                            tableToLoad = (HenchPriceDataTable.Singleton != null) ? HenchPriceDataTable.Singleton : new HenchPriceDataTable();
                        }
                        else if (kind == DATA_KIND.SNINVITEREWARD)
                        {
                            tableToLoad = (SocialInviteRewardDataTable.Singleton != null) ? SocialInviteRewardDataTable.Singleton : new SocialInviteRewardDataTable();
                        }
                        else if (kind == DATA_KIND.PVPRANKINGREWARD)
                        {
                            tableToLoad = (PVPRankingRewardDataTable.Singleton != null) ? PVPRankingRewardDataTable.Singleton : new PVPRankingRewardDataTable();
                        }
                        else if (kind == DATA_KIND.WORLDBOSS)
                        {
                            tableToLoad = (WorldBossDataTable.Singleton != null) ? WorldBossDataTable.Singleton : new WorldBossDataTable();
                            storedData = FindMatchedStoredData(storedWorldboss, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.DAILYREWARD)
                        {
                            tableToLoad = (DailyRewardDataTable.Singleton != null) ? DailyRewardDataTable.Singleton : new DailyRewardDataTable();
                        }
                        else if (kind == DATA_KIND.SPECIALENCOUNTER)
                        {
                            tableToLoad = (SpecialEncounterDataTable.Singleton != null) ? SpecialEncounterDataTable.Singleton : new SpecialEncounterDataTable();
                            storedData = FindMatchedStoredData(storedSpecialEncounter, jsonData[i], tableToLoad);
                        }
                        else if (kind == DATA_KIND.DAILYMISSION)
                        {
                            tableToLoad = (DailyMissionDataTable.Singleton != null) ? DailyMissionDataTable.Singleton : new DailyMissionDataTable();
                        }
                        else if (kind == DATA_KIND.ASSETVERSION)
                        {
                            // A dataKind that matches none of these branches leaves tableToLoad
                            // null, so that row is skipped without error.
                            tableToLoad = (AssetVersionDataTable.Singleton != null) ? AssetVersionDataTable.Singleton : new AssetVersionDataTable();
                        }
                    }
                    else
                    {
                        // With an explicit table, every row goes into it whatever its dataKind.
                        // storedData stays null, because cache matching happens only in the kind
                        // branches above.
                        tableToLoad = table;
                    }

                    if (tableToLoad != null)
                    {
                        // LoadData receives the server row together with its matched cached row,
                        // or null when there is none.
                        tableToLoad.LoadData(jsonData[i], storedData);
                    }

                    // Both are reset so that a table or cached row chosen for this row cannot
                    // carry over into the next one, in particular into a row of an unknown kind.
                    tableToLoad = null;
                    storedData = null;
                }
            }
            else
            {
                // With a stored string, each server row is matched with a cached row through
                // IsForSameData; a row with no match loads with null. table must be non-null here,
                // since dataKind is not used on this path.
                JsonData stored = JsonMapper.ToObject<JsonData>(storedDataString);
                for (; i < jsonData.Count; ++i)
                {
                    // Example: with three cached entries and five server rows, IsForSameData is
                    // called up to fifteen times. Any row without a match loads with null.
                    table.LoadData(jsonData[i], FindMatchedStoredData(stored, jsonData[i], table));
                }
            }
        }
        /* Initializing a GameData with only correspondent data received from the server by ID */
        protected IEnumerator LoadingEachTable(NCaller input, JsonData jsonData, ILoadDataForJson table)
        {
            // Table clear first
            if (UserDataTable.Singleton != null) UserDataTable.Singleton.Clear();
            // Clearing happens before any LoadData call below; done after the loop, it would act
            // on the freshly loaded rows instead.
            if (FriendDataTable.Singleton != null) FriendDataTable.Singleton.Clear();
            if (HenchEvolutionDataTable.Singleton != null) HenchEvolutionDataTable.Singleton.Clear();
            if (HenchMixingDataTable.Singleton != null) HenchMixingDataTable.Singleton.Clear();
            if (HenchUserDataTable.Singleton != null) HenchUserDataTable.Singleton.Clear();
            if (HenchTeamDataTable.Singleton != null) HenchTeamDataTable.Singleton.Clear();
            if (SubZoneRewardDataTable.Singleton != null) SubZoneRewardDataTable.Singleton.Clear();
            if (QuestDataTable.Singleton != null) QuestDataTable.Singleton.Clear();
            if (EncounterDataTable.Singleton != null) EncounterDataTable.Singleton.Clear();
            if (FriendDataTable.Singleton != null) FriendDataTable.Singleton.Clear();
            if (EncounterQuestDataTable.Singleton != null) EncounterQuestDataTable.Singleton.Clear();
            if (MailDataTable.Singleton != null) MailDataTable.Singleton.Clear();
            if (NotificationDataTable.Singleton != null) NotificationDataTable.Singleton.Clear();
            if (WorldBossDataTable.Singleton != null) WorldBossDataTable.Singleton.Clear();
            if (DailyRewardDataTable.Singleton != null) DailyRewardDataTable.Singleton.Clear();
            if (SpecialEncounterDataTable.Singleton != null) SpecialEncounterDataTable.Singleton.Clear();
            if (DailyMissionDataTable.Singleton != null) DailyMissionDataTable.Singleton.Clear();
            if (StoreDataTable.Singleton != null) StoreDataTable.Singleton.Clear();
            // The tables the game reads without a check once the data is in are made even when
            // no row of their kind comes (an empty mailbox, no friends, no world boss...).
            if (FriendDataTable.Singleton == null) new FriendDataTable();
            if (SkillDataTable.Singleton == null) new SkillDataTable();
            if (HenchMixingRateDataTable.Singleton == null) new HenchMixingRateDataTable();
            if (HenchUserDataTable.Singleton == null) new HenchUserDataTable();
            if (HenchTeamDataTable.Singleton == null) new HenchTeamDataTable();
            if (QuestDataTable.Singleton == null) new QuestDataTable();
            if (EncounterDataTable.Singleton == null) new EncounterDataTable();
            if (EncounterQuestDataTable.Singleton == null) new EncounterQuestDataTable();
            if (MailDataTable.Singleton == null) new MailDataTable();
            if (NotificationDataTable.Singleton == null) new NotificationDataTable();
            if (RetryDataTable.Singleton == null) new RetryDataTable();
            if (HenchPriceDataTable.Singleton == null) new HenchPriceDataTable();
            if (PVPRankingRewardDataTable.Singleton == null) new PVPRankingRewardDataTable();
            if (WorldBossDataTable.Singleton == null) new WorldBossDataTable();
            if (DailyRewardDataTable.Singleton == null) new DailyRewardDataTable();
            if (SpecialEncounterDataTable.Singleton == null) new SpecialEncounterDataTable();
            if (DailyMissionDataTable.Singleton == null) new DailyMissionDataTable();

            // From here the row loop mirrors the first branch of LoadEachTable, with the same
            // per-kind caches and dispatch. The difference is that this is a coroutine and gives
            // up the frame every ten rows.
            ILoadDataForJson tableToLoad = table;

            // Locally stored
            JsonData storedQuest = null;
            JsonData storedEQuest = null;
            JsonData storedEncounter = null;
            JsonData storedMail = null;
            JsonData storedNotification = null;
            JsonData storedWorldboss = null;
            JsonData storedSpecialEncounter = null;
            // The seven caches are read from PlayerPrefs exactly as in LoadEachTable. A malformed
            // cached string throws here and ends the coroutine after the tables were cleared but
            // before any row loads.
            string locallyStoredData = null;

            // Stuffs for Client-Server Quest Version Control system
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_QUEST));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedQuest = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_EQUEST));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedEQuest = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SUBZONE));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedEncounter = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_MAIL));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedMail = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_NOTIFICATION));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedNotification = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_WORLDBOSS));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedWorldboss = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }
            if (PlayerPrefs.HasKey(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE)))
            {
                locallyStoredData = PlayerPrefs.GetString(SystemConfig.GetParamName(SystemConfig.ParamID.DATA_SPECIAL_SUBZONE));
                if (!string.IsNullOrEmpty(locallyStoredData))
                {
                    storedSpecialEncounter = JsonMapper.ToObject<JsonData>(locallyStoredData);
                }
            }

            JsonData storedData = null;
            // This path has no stored-string variant; passing a table only routes every row into
            // it with null stored data.
            for (int i = 0; i < jsonData.Count; ++i)
            {
                if (table == null)
                {
                    DATA_KIND kind = (DATA_KIND)(int)jsonData[i]["dataKind"];
                    if (kind == DATA_KIND.USER)
                    {
                        tableToLoad = (UserDataTable.Singleton != null) ? UserDataTable.Singleton : new UserDataTable();
                    }
                    else if (kind == DATA_KIND.FRIEND)
                    {
                        tableToLoad = (FriendDataTable.Singleton != null) ? FriendDataTable.Singleton : new FriendDataTable();
                    }
                    else if (kind == DATA_KIND.HENCH)
                    {
                        tableToLoad = (HenchDataTable.Singleton != null) ? HenchDataTable.Singleton : new HenchDataTable();
                    }
                    else if (kind == DATA_KIND.SKILL)
                    {
                        tableToLoad = (SkillDataTable.Singleton != null) ? SkillDataTable.Singleton : new SkillDataTable();
                    }
                    else if (kind == DATA_KIND.EVOLUTION)
                    {
                        tableToLoad = (HenchEvolutionDataTable.Singleton != null) ? HenchEvolutionDataTable.Singleton : new HenchEvolutionDataTable();
                    }
                    else if (kind == DATA_KIND.MIXING)
                    {
                        tableToLoad = (HenchMixingDataTable.Singleton != null) ? HenchMixingDataTable.Singleton : new HenchMixingDataTable();
                    }
                    else if (kind == DATA_KIND.MIXINGRATE)
                    {
                        tableToLoad = (HenchMixingRateDataTable.Singleton != null) ? HenchMixingRateDataTable.Singleton : new HenchMixingRateDataTable();
                    }
                    else if (kind == DATA_KIND.HENCHUSER)
                    {
                        tableToLoad = (HenchUserDataTable.Singleton != null) ? HenchUserDataTable.Singleton : new HenchUserDataTable();
                    }
                    else if (kind == DATA_KIND.HENCHTEAM)
                    {
                        tableToLoad = (HenchTeamDataTable.Singleton != null) ? HenchTeamDataTable.Singleton : new HenchTeamDataTable();
                    }
                    else if (kind == DATA_KIND.ENCOUNTERREWARD)
                    {
                        tableToLoad = (SubZoneRewardDataTable.Singleton != null) ? SubZoneRewardDataTable.Singleton : new SubZoneRewardDataTable();
                    }
                    else if (kind == DATA_KIND.QUEST)
                    {
                        tableToLoad = (QuestDataTable.Singleton != null) ? QuestDataTable.Singleton : new QuestDataTable();
                        storedData = FindMatchedStoredData(storedQuest, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.ENCOUNTER)
                    {
                        tableToLoad = (EncounterDataTable.Singleton != null) ? EncounterDataTable.Singleton : new EncounterDataTable();
                        storedData = FindMatchedStoredData(storedEncounter, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.RANDOMUSER)
                    {
                        // RANDOMUSER rows again bypass LoadData. Through continue they also skip
                        // the progress step below for their index, so a RANDOMUSER row at index 10
                        // brings no yield there.
                        tableToLoad = (FriendDataTable.Singleton != null) ? FriendDataTable.Singleton : new FriendDataTable();
                        if (tableToLoad != null)
                        {
                            ((FriendDataTable)tableToLoad).LoadRandomUserData(jsonData[i], storedData);
                        }
                        tableToLoad = null;
                        continue;
                    }
                    else if (kind == DATA_KIND.ENCOUNTERQUEST)
                    {
                        tableToLoad = (EncounterQuestDataTable.Singleton != null) ? EncounterQuestDataTable.Singleton : new EncounterQuestDataTable();
                        storedData = FindMatchedStoredData(storedEQuest, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.ITEM)
                    {
                        tableToLoad = (StoreDataTable.Singleton != null) ? StoreDataTable.Singleton : new StoreDataTable();
                    }
                    else if (kind == DATA_KIND.MAIL)
                    {
                        tableToLoad = (MailDataTable.Singleton != null) ? MailDataTable.Singleton : new MailDataTable();
                        storedData = FindMatchedStoredData(storedMail, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.NOTIFICATION)
                    {
                        tableToLoad = (NotificationDataTable.Singleton != null) ? NotificationDataTable.Singleton : new NotificationDataTable();
                        storedData = FindMatchedStoredData(storedNotification, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.RETRYPUZZLE)
                    {
                        tableToLoad = (RetryDataTable.Singleton != null) ? RetryDataTable.Singleton : new RetryDataTable();
                    }
                    else if (kind == DATA_KIND.HENCHPRICE)
                    {
                        tableToLoad = (HenchPriceDataTable.Singleton != null) ? HenchPriceDataTable.Singleton : new HenchPriceDataTable();
                    }
                    else if (kind == DATA_KIND.SNINVITEREWARD)
                    {
                        tableToLoad = (SocialInviteRewardDataTable.Singleton != null) ? SocialInviteRewardDataTable.Singleton : new SocialInviteRewardDataTable();
                    }
                    else if (kind == DATA_KIND.PVPRANKINGREWARD)
                    {
                        tableToLoad = (PVPRankingRewardDataTable.Singleton != null) ? PVPRankingRewardDataTable.Singleton : new PVPRankingRewardDataTable();
                    }
                    else if (kind == DATA_KIND.WORLDBOSS)
                    {
                        tableToLoad = (WorldBossDataTable.Singleton != null) ? WorldBossDataTable.Singleton : new WorldBossDataTable();
                        storedData = FindMatchedStoredData(storedWorldboss, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.DAILYREWARD)
                    {
                        tableToLoad = (DailyRewardDataTable.Singleton != null) ? DailyRewardDataTable.Singleton : new DailyRewardDataTable();
                    }
                    else if (kind == DATA_KIND.SPECIALENCOUNTER)
                    {
                        tableToLoad = (SpecialEncounterDataTable.Singleton != null) ? SpecialEncounterDataTable.Singleton : new SpecialEncounterDataTable();
                        storedData = FindMatchedStoredData(storedSpecialEncounter, jsonData[i], tableToLoad);
                    }
                    else if (kind == DATA_KIND.DAILYMISSION)
                    {
                        tableToLoad = (DailyMissionDataTable.Singleton != null) ? DailyMissionDataTable.Singleton : new DailyMissionDataTable();
                    }
                    else if (kind == DATA_KIND.ASSETVERSION)
                    {
                        tableToLoad = (AssetVersionDataTable.Singleton != null) ? AssetVersionDataTable.Singleton : new AssetVersionDataTable();
                    }
                }
                else
                {
                    // Every row goes to the given table with no cached counterpart, as in
                    // LoadEachTable.
                    tableToLoad = table;
                }

                if (tableToLoad != null)
                {
                    tableToLoad.LoadData(jsonData[i], storedData);
                }

                tableToLoad = null;
                storedData = null;
                // Progress and a frame yield happen at indexes 10, 20, 30 and so on. Index 0 is
                // excluded, so a list of ten rows or fewer never yields and finishes within one
                // frame.
                if ((i != 0) && ((i % 10) == 0))
                {
                    // Each step adds 0.3 times ten divided by the row count, so all the steps
                    // together add just under 0.3. Example: 100 rows give steps at indexes 10
                    // through 90, nine steps of 0.03, adding 0.27.
                    LoadProgress += 0.3f * (10f / jsonData.Count);
                    // The clamp keeps LoadProgress at no more than 1 even if earlier stages had
                    // already set it high.
                    if (LoadProgress > 1.0f) LoadProgress = 1.0f;
                    // Waiting for the end of the frame lets the current frame finish before the
                    // next ten rows are processed, so the new progress value can be drawn.
                    yield return new WaitForEndOfFrame();
                }
            }

            // After all rows the value is set to 0.8 whatever the steps reached. The asset version
            // fetch runs as its own coroutine, and this one ends without waiting for it.
            LoadProgress = 0.8f;
            // Getting asset version data for bundle download
            StartCoroutine(GettingAssetVersion(input));
        }

        /// <summary>
        /// Parses jsonString as an array and loads each element into the given table. table must be
        /// non-null, since it is used on every row with no dispatch by dataKind.
        /// </summary>
        protected void LoadEachTableFromJsonString(string jsonString, ILoadDataForJson table, string storedDataString = null)
        {
            // An empty array loads nothing, and a string that is not JSON makes this parse throw
            // before any row is loaded.
            JsonData jsonData = JsonMapper.ToObject<JsonData>(jsonString);
            int i = 0;
            if (string.IsNullOrEmpty(storedDataString))
            {
                for (; i < jsonData.Count; ++i)
                {
                    // Without a stored string, every row loads with no cached counterpart.
                    table.LoadData(jsonData[i], null);
                }
            }
            else
            {
                JsonData stored = JsonMapper.ToObject<JsonData>(storedDataString);
                JsonData data = null;
                for (; i < jsonData.Count; ++i)
                {
                    data = null;
                    // Same first-match search as FindMatchedStoredData, written inline. data is
                    // reset for each row, so a match from the previous row is never reused.
                    for (int j = 0; j < stored.Count; ++j)
                    {
                        if (!table.IsForSameData(jsonData[i], stored[j])) continue;
                        data = stored[j];
                        break;
                    }
                    // Example: for server rows A and B, with stored entries matching only B, the
                    // loads are (A, null) and (B, its stored entry).
                    table.LoadData(jsonData[i], data);
                }
            }
        }

        /// <summary>
        /// Scans the reply token by token and copies the value of the first property named common,
        /// at any depth, into a new object under the same key.
        /// </summary>
        protected static JsonData ParseAllDataCommon(string jsonString)
        {
            JsonData recvData = new JsonData();
            JsonReader reader = new JsonReader(jsonString);

            while (reader.Read())
            {
                // reader.Value holds the name on PropertyName tokens; the null check skips tokens
                // that carry no value.
                if (reader.Token == JsonToken.PropertyName && reader.Value != null && ((string)reader.Value).Equals("common"))
                {
                    // ToObject reads the whole value that follows the name from the same reader,
                    // and break ends the scan there, so any later common property is ignored.
                    recvData["common"] = JsonMapper.ToObject<JsonData>(reader);
                    break;
                }
            }

            // When there is no common property, the loop runs to the end of the text and the
            // result is a JsonData with no keys set.
            return recvData;
        }

        /// <summary>
        /// Returns an object whose response array gathers, in order, the elements of arrays met
        /// inside the reply's response array. Returns null when the response name is not followed
        /// by an array.
        /// </summary>
        protected static JsonData ParseAllDataResponse(string jsonString)
        {
            JsonData recvData = new JsonData();
            JsonReader reader = new JsonReader(jsonString);

            while (reader.Read())
            {
                if (reader.Token == JsonToken.PropertyName && reader.Value != null && ((string)reader.Value).Equals("response"))
                {
                    // Moves past the property name so that Token shows the kind of value the name
                    // introduces.
                    reader.Read();
                    if (reader.Token != JsonToken.ArrayStart)
                    {
                        ZENTATROLogger.Log("An array doesn't appear after following response", ZENTATROLogger.LEVEL.ERROR);
                        // The null return tells the caller the reply is not shaped as expected;
                        // the error is logged first.
                        return null;
                    }
                    // This leaves the reader on the start token of the response array, so the next
                    // scan begins at its first element.
                    break; // Normal case
                }
            }
            // The result starts as an object holding only an empty response array, so the Add
            // calls below append to an array. If no response property was found, the reader is
            // already at the end and this empty array is returned.
            JsonStrBuilder builder = new JsonStrBuilder();
            builder.StartObject(string.Empty).StartArray("response").EndArray().EndObject();

            recvData = JsonMapper.ToObject<JsonData>(builder.ToString());

            while (reader.Read())
            {
                // Only array start tokens trigger a copy. For response [[a,b],[c]], the scan meets
                // the two inner array starts and the result is {"response":[a,b,c]}. Tokens of
                // other elements are read past one at a time, and an array met inside them also
                // has its elements copied.
                if (reader.Token == JsonToken.ArrayStart)
                {
                    // After an array start, each ToObject call reads one whole element, nested
                    // arrays included. Arrays inside a copied element are therefore not visited
                    // again by the outer scan.
                    JsonData jsonData = JsonMapper.ToObject<JsonData>(reader);
                    // LitJson returns null when the next token closes the array, which ends this
                    // inner loop after the last element.
                    while (jsonData != null)
                    {
                        recvData["response"].Add(jsonData);
                        jsonData = JsonMapper.ToObject<JsonData>(reader);
                    }
                }
            }

            return recvData;
        }

        /// <summary>
        /// Copies the value of the first property named response, found at any depth, into a new
        /// object. Unlike ParseAllDataResponse, it keeps the value's own shape and does not check
        /// that it is an array.
        /// </summary>
        protected static JsonData ParseDataResponse(string jsonString)
        {
            JsonData recvData = new JsonData();
            JsonReader reader = new JsonReader(jsonString);

            while (reader.Read())
            {
                if (reader.Token == JsonToken.PropertyName && reader.Value != null && ((string)reader.Value).Equals("response"))
                {
                    recvData["response"] = JsonMapper.ToObject<JsonData>(reader);
                    break;
                }
            }

            // Without a response property, the returned object has no keys.
            return recvData;
        }

        /// <summary>
        /// Linear search returning the first cached entry that jsonLoaderTable.IsForSameData pairs
        /// with currentData; later entries that would also match are never returned.
        /// </summary>
        private JsonData FindMatchedStoredData(JsonData storedDataList, JsonData currentData, ILoadDataForJson jsonLoaderTable)
        {
            // A null list means the cache key was absent or held an empty string, which is treated
            // the same as no match.
            if (storedDataList == null) return null;
            for (int i = 0; i < storedDataList.Count; ++i)
            {
                if (!jsonLoaderTable.IsForSameData(currentData, storedDataList[i])) continue;
                return storedDataList[i];
            }
            // No match yields null, and LoadData then gets the server row with no stored
            // counterpart.
            return null;
        }
        #endregion

        #region COMM_FUNCTIONS
        /// <summary>
        /// Builds the edit-team request from the editedTeam parameter: the team ID and the IDs of
        /// its first two members, with an empty string for an empty slot.
        /// </summary>
        protected virtual string MakeJsonDataForEditTeam(NCaller input) 
        {
            // editedTeam must be set on input; ReceiveEditTeam reads the same parameter to check
            // the server's reply.
            HenchTeamData editTeam = input.GetParam<HenchTeamData>("editedTeam");

            // PutCommonObject receives the open outer object and FN_ID_EDIT_TEAM. The request
            // object is chained onto what it returns, then both objects are closed.
            JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_EDIT_TEAM).StartObject("request")
                                                   .SetString("id", editTeam.ID, false)
                                                   .SetString("member1Id", editTeam.GetMember(0) == null ? string.Empty : editTeam.GetMember(0).ID, false)
                                                   .SetString("member2Id", editTeam.GetMember(1) == null ? string.Empty : editTeam.GetMember(1).ID, false)
                                                .EndObject().EndObject();

            return builder.ToString();
        }
        /// <summary>
        /// Checks that the server echoes the team ID and both member IDs sent by
        /// MakeJsonDataForEditTeam. It then applies the members to the stored team and reports the
        /// outcome to input.Caller.
        /// </summary>
        protected virtual void ReceiveEditTeam(RESULT_CODE result, NCaller input, JsonData jsonData) 
        {
            if (result == RESULT_CODE.SUCCESS)
            {
                HenchTeamData editedTeam = input.GetParam<HenchTeamData>("editedTeam");
                // A mismatch in the ID or either member is logged with the client's team and
                // reported as FAIL, and no team is changed.
                if (!editedTeam.ID.Equals((string)jsonData["id"])) 
                {
                    ZENTATROLogger.Log("Server response doesn't match with the client side edited team data\n" + editedTeam.ToString(), ZENTATROLogger.LEVEL.ERROR);
                    input.Caller.OnFailedCall(FUNC_ID.FN_ID_EDIT_TEAM, RESULT_CODE.FAIL);
                    return;
                }
                string str = (string)jsonData["member1Id"];
                // An empty client slot is compared as an empty string, so the server must echo an
                // empty member1Id for it; the same rule holds for member2Id below.
                string member1ID = editedTeam.GetMember(0) != null ? editedTeam.GetMember(0).ID : string.Empty;
                if (!str.Equals(member1ID)) 
                {
                    ZENTATROLogger.Log("Server response doesn't match with the client side edited team data\n" + editedTeam.ToString(), ZENTATROLogger.LEVEL.ERROR);
                    input.Caller.OnFailedCall(FUNC_ID.FN_ID_EDIT_TEAM, RESULT_CODE.FAIL);
                    return;
                }
                str = (string)jsonData["member2Id"];
                string member2ID = editedTeam.GetMember(1) != null ? editedTeam.GetMember(1).ID : string.Empty;
                if (!str.Equals(member2ID)) 
                {
                    ZENTATROLogger.Log("Server response doesn't match with the client side edited team data\n" + editedTeam.ToString(), ZENTATROLogger.LEVEL.ERROR);
                    input.Caller.OnFailedCall(FUNC_ID.FN_ID_EDIT_TEAM, RESULT_CODE.FAIL);
                    return;
                }

                // Members are set on the team that HenchTeamDataTable finds under the echoed ID.
                HenchTeamData theTeam = HenchTeamDataTable.Singleton.Find((string)jsonData["id"]);
                string invenID = (string)jsonData["member1Id"];
                // Each member is looked up in HenchUserDataTable by its echoed ID; a null or empty
                // ID is passed to Find as an empty string.
                theTeam.SetMember(0, HenchUserDataTable.Singleton.Find(string.IsNullOrEmpty(invenID) ? string.Empty : invenID));
                invenID = (string)jsonData["member2Id"];
                theTeam.SetMember(1, HenchUserDataTable.Singleton.Find(string.IsNullOrEmpty(invenID) ? string.Empty : invenID));
                // Only the team whose ID equals HenchTeamData.PVPTeamID updates the player's
                // PowerRate, copied from the team after its new members are set.
                if (theTeam.ID.Equals(HenchTeamData.PVPTeamID)) 
                {
                    UserDataTable.Singleton.Player.PowerRate = theTeam.PowerRate;
                }
                // When set, the player's OnUpateUserData callback fires on every successful edit,
                // not only for the PVP team, and it runs before OnSuccessfulCall.
                if (UserDataTable.Singleton.Player.OnUpateUserData != null) UserDataTable.Singleton.Player.OnUpateUserData(UserDataTable.Singleton.Player);
                ZENTATROLogger.Log("Success to edit team with TeamID:" + theTeam.ID);
                // On success the caller receives the team ID.
                input.Caller.OnSuccessfulCall(FUNC_ID.FN_ID_EDIT_TEAM, theTeam.ID);
            } 
            else 
                input.Caller.OnFailedCall(FUNC_ID.FN_ID_EDIT_TEAM, result);
        }

        /// <summary>
        /// Builds the select-team request, holding only the id parameter from input, under the
        /// common object for FN_ID_SELECT_TEAM.
        /// </summary>
        protected virtual string MakeJsonDataForSelectTeam(NCaller input) 
        {
            JsonStrBuilder builder = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FUNC_ID.FN_ID_SELECT_TEAM).StartObject("request")
                                                    .SetString("id", input.GetParam<string>("id"), false)
                                                 .EndObject().EndObject();
            return builder.ToString();
        }
        #endregion
    }
