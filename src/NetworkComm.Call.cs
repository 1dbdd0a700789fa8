/*
 * Turns a server function ID and its NCaller input into a queued web request on the single
 * NetworkComm instance. Call first checks for the singleton and for a server connection. When the
 * server is unreachable, it records the request in myReservedNetworkCall and starts the Connecting
 * coroutine instead of sending. When connected, it pairs the ID with one Receive handler and, for
 * requests that send a body, one MakeJsonDataFor builder, wraps them in a WWWCallInstance and adds
 * the result of StartCallR or StartCallCUD to CallQueue. PutCommonObject writes the shared
 * "common" header carrying the function name into a JSON builder.
 */
using JaltaTo;
using UnityEngine;

public partial class NetworkComm : MonoBehaviour, JaltaTo.NetworkCaller {
    /// <summary>
    /// Returns true only when a request was added to CallQueue. It returns false when there is no
    /// Singleton, when the server is unreachable and a reconnect is started, or when the ID is not
    /// wired. A false result does not always mean the request is lost: in the reconnect case a
    /// non-version request is still held as the reserved call. The callRightNow flag is only stored
    /// with a reserved call; the dispatch below never reads it.
    /// </summary>
    public static bool Call(JaltaTo.FUNC_ID funcID, JaltaTo.NCaller input, bool callRightNow = true) {
        // Assigned in each branch that uses it before StartCallR or StartCallCUD is called on it.
        // The CUD branch of FN_ID_GET_ALLDATA builds its instance inline instead and never touches
        // this variable.
        NetworkComm.WWWCallInstance instance;
        // All the state used below lives on the Singleton, so without it nothing can be queued or
        // reserved, and the call fails at once with false.
        if(NetworkComm.Singleton == null) {
            return false;
        }
        // Any new request other than the version check drops a previously reserved call, so at
        // most one reserved request is held and the most recent one wins. A version check leaves
        // an earlier reserved request in place, so probing the version while reconnecting does not
        // discard it.
        if(funcID != JaltaTo.FUNC_ID.FN_ID_VERSION) {
            NetworkComm.Singleton.myReservedNetworkCall = null;
        }
        // Resets the retry budget for every call. Without this, a count left over from an earlier
        // reconnect attempt would decide whether Connecting is started below.
        NetworkComm.Singleton.TryNumberToConnect = NetworkComm.Singleton.InitialTryNumberToConnect;
        // The request is reserved before any reconnect begins, so it is already stored by the time
        // StartCoroutine runs Connecting.
        if(NetworkComm.Singleton.CheckServerConnection() == false) {
            // The version request is never reserved, so if the connection check fails it is not
            // kept anywhere for later.
            if(funcID != JaltaTo.FUNC_ID.FN_ID_VERSION) {
                // A fresh object is created on each failed check. It holds the ID, the input and
                // the callRightNow flag exactly as passed, replacing whatever was cleared above.
                NetworkComm.Singleton.myReservedNetworkCall = new NetworkComm.ReservedNetworkCall();
                NetworkComm.Singleton.myReservedNetworkCall.FuncID = funcID;
                NetworkComm.Singleton.myReservedNetworkCall.Input = (JaltaTo.NCaller)input;
                NetworkComm.Singleton.myReservedNetworkCall.CallRightNow = callRightNow;
            }
            // TryNumberToConnect was just set from InitialTryNumberToConnect, so this test
            // effectively checks the initial value. With 3, the coroutine starts and Call returns
            // false. With 0 or less, no reconnect is started and control falls through to dispatch
            // the request despite the failed check, while a reserved copy is still kept for
            // non-version IDs.
            if(NetworkComm.Singleton.TryNumberToConnect > 0) {
                // Connecting runs as a coroutine owned by the Singleton, so Unity stops it if that
                // GameObject is deactivated or destroyed.
                NetworkComm.Singleton.StartCoroutine(NetworkComm.Singleton.Connecting());
                // Returns without queuing anything; the request survives only as the reserved
                // call, and for the version ID not at all.
                return false;
            }
        }
        // Every branch below follows the same dispatch pattern, checked case by case. Requests
        // without a body pass a null GetJsonData and go through StartCallR. Requests that send
        // data pass a MakeJsonDataFor delegate and go through StartCallCUD. The handler is a
        // method of the Singleton, mostly named after the ID, and each branch adds exactly one
        // entry to CallQueue.
        if(funcID == JaltaTo.FUNC_ID.FN_ID_VERSION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGameVersion), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_LOGIN_USER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveLoginUser), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForLogin));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_LOGOUT_USER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveLogoutUser), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CHANGE_NAME) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveChangeUserName), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForChangeUserName));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_TRY_CONVERSION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveTryConversion), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForTryConversion));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SELECT_DEFAULTHENCH) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSelectDefaultHench), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSelectDefaultHench));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SET_SYSTEMINFO) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSetSystemInfo), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSetSystemInfo));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_ALLDATA) {
            // A null result selects the bodyless read path below. A non-null reason selects the
            // CUD path, whose body is built by MakeJsonDataForAllData.
            JaltaTo.ReloadGameReason paramAs = input.GetParam<JaltaTo.ReloadGameReason>("reloadGameReason");
            // Progress is reset to 0 before either request is queued, whichever path is taken, so
            // progress from an earlier load does not carry into this one.
            NetworkComm.Singleton.LoadProgress = 0f;
            if(paramAs != null) {
                // Uses the same handler, ReceiveAllData, as the read path; only the request style
                // and the body differ.
                NetworkComm.Singleton.CallQueue.Add(new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveAllData), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForAllData)).StartCallCUD(true));
            } else {
                instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveAllData), (NetworkComm.GetJsonData)null);
                NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
            }
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_USER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveUser), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_FRIEND) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveFriend), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_SKILL) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSkill), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_EVOLVE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveEvolve), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_MIX) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveMixFrom), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_MIXINGRATE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveMixingRate), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_USERHENCH) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveUserHench), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_TEAM) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveTeam), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_ENCOUNTER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveEncounter), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUEST) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveQuest), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_ENCOUNTERQUEST) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveEQuest), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_RANDOMUSER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRandomUser), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetRandomUser));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_ITEM) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStoreItem), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_MAIL) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveMail), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_NOTIFICATION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveNotification), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_RETRYPUZZLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRetryPuzzle), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_PVPRANKING) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePVPRanking), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_USREWORLDBOSS) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveWorldBoss), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_SPECIALENCOUNTER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSpecialEncounter), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_DAILYMISSION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveDailyMission), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_EDIT_TEAM) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveEditTeam), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForEditTeam));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SELECT_TEAM) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSelectTeam), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSelectTeam));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_RANDOMMIX) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartRandomMix), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartRandomMix));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestRandomMixResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestRandomMixResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_FORMULAMIX) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartFormulaMix), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartFormulaMix));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestFormulaMixResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestFormulaMixResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_FORMULAMIX) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRetryFormulaMix), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRetryFormulaMix));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_EVOLVE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartEvolve), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartEvolve));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_EVOLVERESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestEvolveResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestEvolveResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_EVOLVE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRetryEvolve), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRetryEvolve));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_FUSERESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestFuseResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestFuseResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_BATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_BATTLERESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestBattleResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestBattleResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_BATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRetryBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRetryBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_QUEST) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveCheckQuest), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForCheckQuest));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_QUESTREWARD) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetQuestReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetQuestReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_TUTORIAL) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveCheckTutorial), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForCheckTutorial));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_UPDATE_STAMINA) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveUpdateStamina), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForUpdateStamina));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_UPDATE_PVPSTAMINA) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveUpdatePVPStamina), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForUpdatePVPStamina));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_PVPOPPONENT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePVPOpponent), (NetworkComm.GetJsonData)null);
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallR(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_PVP) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartPVP), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartPVP));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_PVPRESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestPVPResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestPVPResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePurchaseItem), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForPurchaseItem));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SELL_HENCH) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSellHench), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSellHench));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_AID) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePurchaseAid), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForPurchaseAid));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_STAMINA) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePurchaseStamina), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForPurchaseStamina));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePurchasePVPStamina), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForPurchasePVPStamina));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_HENCHSLOT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceivePurchaseHenchSlot), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForPurchaseHenchSlot));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_INVITE_FRIEND) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveInviteFriend), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForInviteFriend));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_DELETE_FRIEND) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveDeleteFriend), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForDeleteFriend));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SET_FAVORITEFRIEND) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSetFavoriteFriend), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSetFavoriteFriend));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_TOFRIEND) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestToFriend), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestToFriend));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_SEARCH_USER) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveSearchUser), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForSearchUser));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CONFIRM_MAIL) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveConfirmMail), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForConfirmMail));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CONFIRM_NOTIFICATION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveConfirmNotification), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForConfirmNotification));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_SOCIAL_REWARD) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetSocialReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetSocialReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartWorldBossBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartWorldBossBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestWorldBossBattleResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestWorldBossBattleResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetWorldBossReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetWorldBossReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetWorldBossDiscoverReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetWorldBossDiscoverReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRetryWorldBossBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRetryWorldBossBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_START_SPECIALBATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveStartSpecialBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForStartSpecialBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveRequestSpecialBattleResult), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForRequestSpecialBattleResult));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveContinueSpecialBattle), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForContinueSpecialBattle));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_CHECK_DAILYMISSION) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveCheckDailyMission), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForCheckDailyMission));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else if(funcID == JaltaTo.FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD) {
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetDailyMissionReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetDailyMissionReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        } else {
            // FN_ID_GET_BONUS_REWARD is matched here rather than by its own else-if. Any other ID
            // reaching this point has no wiring: it is logged as an error with the enum value in
            // the message, and Call returns false without queuing. A new ID needs its own branch
            // above this else, or it will land here.
            if(funcID != JaltaTo.FUNC_ID.FN_ID_GET_BONUS_REWARD) {
                ZENTATROLogger.Log("ServerFunctionID: " + funcID + " hasn't been wired", ZENTATROLogger.LEVEL.ERROR);
                return false;
            }
            // Bonus reward collection follows the CUD pattern with its own handler and builder,
            // like the reward requests above.
            instance = new NetworkComm.WWWCallInstance(funcID, (JaltaTo.NCaller)input, new NetworkComm.OnReceiveFromServer(NetworkComm.Singleton.ReceiveGetBonusReward), new NetworkComm.GetJsonData(NetworkComm.Singleton.MakeJsonDataForGetBonusReward));
            NetworkComm.Singleton.CallQueue.Add(instance.StartCallCUD(true));
        }
        // Reached only after exactly one entry was added to CallQueue. That happens whether or not
        // the connection check passed, as in the zero-retry case described above.
        return true;
    }

    protected JaltaTo.NetworkCaller PopNetworkCaller(JaltaTo.FUNC_ID forFuncID) {
        return null;
    }

    /// <summary>
    /// Opens an object named "common" on the given builder and sets its "function" field to the
    /// wire string that ClientNetwork.FuncIDToWWWString returns for funcID. It returns the builder
    /// from SetString so the caller can keep chaining fields. It is static and reads no NetworkComm
    /// state, so it can be called without the Singleton. target is dereferenced at once, so it must
    /// not be null.
    /// </summary>
    public static JaltaTo.JsonStrBuilder PutCommonObject(JaltaTo.JsonStrBuilder target, JaltaTo.FUNC_ID funcID) {
        return target.StartObject("common").SetString("function", JaltaTo.ClientNetwork.FuncIDToWWWString(funcID), true);
    }
}
