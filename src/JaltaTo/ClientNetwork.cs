/*
 * Turns game actions into server requests and defines the small objects that carry them. Most
 * request methods pack their arguments as alternating name/value pairs into an NCaller together
 * with the NetworkCaller, hand it to NetworkComm.Call with one FUNC_ID, and return that call's
 * bool unchanged. The key strings written in those pairs are the contract: GetParam fetches values
 * by exactly the same strings, so a renamed key silently splits sender and reader. Static helpers
 * convert FUNC_ID values into zero-padded numeric strings and CS_/SC_ packet names. NResponse
 * pairs a caller with a FUNC_ID, and ReloadGameReason is the value sent as "reloadGameReason" by
 * UPDATE_ALLDATA.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;

namespace JaltaTo
{
    /// <summary>
    /// Pairs a FUNC_ID with an optional text; UPDATE_ALLDATA places an instance, or null, under the
    /// "reloadGameReason" key.
    /// </summary>
    public class ReloadGameReason {
        public FUNC_ID   FuncID;
        public string    Message;
        /// <summary>
        /// Message defaults to an empty string, so an instance built with only a FUNC_ID carries ""
        /// rather than null.
        /// </summary>
        public ReloadGameReason(FUNC_ID funcID, string message = "") {
            FuncID  = funcID;
            Message = message;
        }
    }

    /// <summary>
    /// Stateless and fully static: no fields beyond constants, so the request methods can be called
    /// from anywhere without setup, each building a fresh NCaller per call.
    /// </summary>
    public class ClientNetwork
    {
        /// <summary>
        /// "d10" pads the decimal value with leading zeros to at least ten digits; an int never has
        /// more than ten digits, so a non-negative ID always gives exactly ten, e.g. 42 becomes
        /// "0000000042", while a negative value gets a minus sign in front of the ten digits.
        /// </summary>
        private const string    FunctIDFormatString                 = "d10";
        private const string    FunctIDPrefixStrign                 = "F";
        
        /// <summary>
        /// Its length, six characters, is what ToRequestPacketID and ToResponsePacketID cut off the
        /// front of an enum name.
        /// </summary>
        public  const string    FUNCID_PREFIX                       = "FN_ID_";
        public  const string    PACKET_PREFIX_REQUEST               = "CS_";
        public  const string    PACKET_PREFIX_RESPONSE              = "SC_";
        

        //---------------------------------------------------------------------------------------
        public static string FuncIDToWWWString(FUNC_ID funcID)
        {
            // Example: a FUNC_ID whose int value is 42 gives "F0000000042", eleven characters in
            // all.
            return FunctIDPrefixStrign + ((int)funcID).ToString(FunctIDFormatString);
        }
        
        //---------------------------------------------------------------------------------------
        public static string FuncIDToString(FUNC_ID funcID)
        {
            // Same digits as FuncIDToWWWString without the "F", so for any value
            // FuncIDToWWWString(x) equals "F" + FuncIDToString(x).
            return ((int)funcID).ToString(FunctIDFormatString);
        }

        //---------------------------------------------------------------------------------------
        public static FUNC_ID FuncStringToFuncID(string funcString)
        {
            // Enum.Parse is case-sensitive here; an unknown name throws ArgumentException and null
            // throws ArgumentNullException, while a purely numeric string such as "42" is accepted
            // and yields value 42 even when no member has that value.
            return (FUNC_ID)Enum.Parse(typeof(FUNC_ID), funcString);
        }

        //---------------------------------------------------------------------------------------
        public static RESULT_CODE ResultStringToResultCode(string resultString)
        {
            // Same parsing rules as FuncStringToFuncID, applied to RESULT_CODE: unknown names
            // throw, numeric strings are accepted.
            return (RESULT_CODE)Enum.Parse(typeof(RESULT_CODE), resultString);
        }

        //---------------------------------------------------------------------------------------
        public static string ToRequestPacketID(FUNC_ID funcID)
        {
            // Uses the enum member's name, so the result depends on FUNC_ID naming rather than its
            // numeric value.
            string function = funcID.ToString();
            // Cuts exactly six characters without checking that they are "FN_ID_":
            // FN_ID_LOGIN_USER becomes "CS_LOGIN_USER". A value with no member name prints as
            // digits, and if that text is shorter than six characters Substring throws
            // ArgumentOutOfRangeException.
            return PACKET_PREFIX_REQUEST + (function.Substring(FUNCID_PREFIX.Length));
        }

        //---------------------------------------------------------------------------------------
        public static string ToResponsePacketID(FUNC_ID funcID)
        {
            string function = funcID.ToString();
            // Response form of the same name, e.g. FN_ID_LOGIN_USER becomes "SC_LOGIN_USER";
            // request and response IDs for one FUNC_ID differ only in their first three
            // characters.
            return PACKET_PREFIX_RESPONSE + (function.Substring(FUNCID_PREFIX.Length));
        }
        
        
        //=======================================================================================
        //	Packet Request 실제 구현
        //---------------------------------------------------------------------------------------
        //-- 버전체크 ---------------------------------------------------------
        public static bool CHECK_VERSION(NetworkCaller      caller) {
            // Passing no pairs gives an empty params array rather than null, so this NCaller gets
            // an empty Param dictionary and GetParam on it throws KeyNotFoundException for any
            // key.
            NCaller ncallerVersion = new NCaller(caller);
            // The method returns NetworkComm.Call's result as is; the same shape (build an
            // NCaller, call with one FUNC_ID, return the bool) repeats through the request methods
            // below, which differ only in FUNC_ID and in the pairs they pack.
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_VERSION, ncallerVersion, true);
            
            return ret;
        }
        
        public static bool LOGIN(NetworkCaller       caller,
                                 string userID, string servicePlatfromId = "", ServicePlatform servicePlatform = ServicePlatform.NONE,
                                 string[] appFriendIDs = null 
                                 ) 
        {
            // Arguments alternate name then value, so every name must be followed by exactly one
            // value or NCaller drops all pairs. servicePlatform is cast and stored as a boxed int,
            // while devicePlatform is stored as the enum value DevicePlatform.ANDROID on every
            // call; deviceModel comes from Unity's SystemInfo. A null appFriendIDs is still stored
            // under its key.
            NCaller ncallerLogin = new NCaller(caller,
                                               "userId"             , userID,
                                               "servicePlatformId"  , servicePlatfromId,
                                               "servicePlatform"    , (int)servicePlatform,
                                               "appFriendId"        , appFriendIDs,
                                               "devicePlatform"     , DevicePlatform.ANDROID,
                                               "deviceModel"        , SystemInfo.deviceModel,
                                               "deviceToken"        , GameServiceManager.Singleton.DeviceTokenForPushNotification
                                              );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_LOGIN_USER, ncallerLogin, true);
            
            return ret;    
        }
        
        public static bool LOGOUT(NetworkCaller       caller)
        {
            // No parameters: only the FUNC_ID tells this request apart, and Param is an empty
            // dictionary.
            NCaller ncallerlogout = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_LOGOUT_USER, ncallerlogout, true);
            return ret;    
        }
        
        
        //---------------------------------------------------------------------------------------
        public static bool CHANGE_USERNAME(NetworkCaller       caller, 
                                           string userID, string userName)
        {
            // Both strings are stored as given; null or empty names are not checked here and go
            // into the dictionary unchanged.
            NCaller ncallerLogin = new NCaller(caller,
                                               "userId"             , userID,
                                               "userName"           , userName);

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_CHANGE_NAME, ncallerLogin, true);
            
            return ret;    
        }
        
        //---------------------------------------------------------------------------------------
        public static bool TRY_CONVERSION(NetworkCaller caller,
                                          string userID, string userName, string servicePlatfromId = "", ServicePlatform servicePlatform = ServicePlatform.NONE,
                                          string[] appFriendIDs = null)
        {
            // Sends the same identity keys as LOGIN plus "userName", but without the device
            // fields, so any reader of this request finds no devicePlatform, deviceModel or
            // deviceToken keys.
            NCaller ncallerTryConversion = new NCaller(caller,
                                                       "userId"             , userID,
                                                       "userName"           , userName,
                                                       "servicePlatformId"  , servicePlatfromId,
                                                       "servicePlatform"    , (int)servicePlatform,
                                                       "appFriendId"        , appFriendIDs
                                                      );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_TRY_CONVERSION, ncallerTryConversion, true);
            
            return ret;    
        }        
        
        public static bool SELECT_DEFAULTHENCH(NetworkCaller caller, string henchID)
        {
            // The hench ID goes under "henchId", lower-case d, unlike the parameter name.
            NCaller ncallerTryConversion = new NCaller(caller,
                                                       "henchId"             , henchID
                                                      );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SELECT_DEFAULTHENCH, ncallerTryConversion, true);
            
            return ret;    
        }  
        
        public static bool SET_SYSTEM_INFO(NetworkCaller caller, bool usePush)
        {
            // Guard runs before any request is built: with no GameServiceManager or a null or
            // empty push token the method returns false without calling NetworkComm, so false here
            // can mean nothing was sent at all.
            if(GameServiceManager.Singleton == null || string.IsNullOrEmpty(GameServiceManager.Singleton.DeviceTokenForPushNotification))
            {
                return false;
            }

            // The token is read again after the guard has confirmed it is non-empty, and usePush
            // is stored as a boxed bool.
            NCaller ncallerSetSystemInfo = new NCaller(caller,
                                                       "deviceToken"    , GameServiceManager.Singleton.DeviceTokenForPushNotification,
                                                       "usePush"        , usePush
                                                      );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SET_SYSTEMINFO, ncallerSetSystemInfo, true);
            return ret;    
        }
        
        public static bool UPDATE_ALLDATA(NetworkCaller caller, ReloadGameReason reloadGameReason = null) {
            // A null reloadGameReason, the default, is still stored: Param holds the key with a
            // null value, so GetParam<ReloadGameReason>("reloadGameReason") returns null instead
            // of throwing KeyNotFoundException.
            NCaller ncallerAlldata = new NCaller(caller, 
                                                 "reloadGameReason" , reloadGameReason
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_ALLDATA, ncallerAlldata, true);
            return ret;    
        }
        
        public static bool UPDATE_USERINFO(NetworkCaller caller, bool forLevelup = false)
        {
            // The parameter forLevelup travels under the key "isForLevelup" as a boxed bool, false
            // unless the caller asks otherwise.
            NCaller ncallerUser = new NCaller(caller,
                                              "isForLevelup"    , forLevelup
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_USER, ncallerUser, true);
            return ret;
        }

        /// <summary>
        /// Reports success without building an NCaller or calling NetworkComm, so the NetworkCaller
        /// passed in is not handed on anywhere by this method.
        /// </summary>
        public static bool UPDATE_USERHENCH(NetworkCaller caller)
        {
            // full 서버에서 만들어진 데이터 기반으로 할것이므로 따로 HTTP Access 하지 않고,
            // UPDATE_ALLDATA()에서 처리토록 한다.
            return true;    
        }

        /// <summary>
        /// Same as UPDATE_USERHENCH: returns true at once with no request and no use of the caller
        /// argument.
        /// </summary>
        public static bool UPDATE_TEAM(NetworkCaller caller)
        {
            // full 서버에서 만들어진 데이터 기반으로 할것이므로 따로 HTTP Access 하지 않고,
            // UPDATE_ALLDATA()에서 처리토록 한다.
            return true;
        }
        
        public static bool UPDATE_FRIEND(NetworkCaller caller)
        {
            // Friend list request with no parameters, like the other parameterless getters through
            // GET_DAILYMISSION.
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_FRIEND, ncallerUsergroup, true);
            return ret;    
        }

        public static bool GET_RANDOMUSER(NetworkCaller caller, int userNumber)
        {
            // The requested count is stored as a boxed int under "userNumber"; zero or negative
            // values are not checked here.
            NCaller ncallerUsergroup = new NCaller(
                                                    caller,
                                                    "userNumber"       , userNumber
                                                  );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_RANDOMUSER, ncallerUsergroup, true);
            return ret;    
        }

        public static bool GET_MAIL(NetworkCaller caller)
        {
            // Only the FUNC_ID differs between GET_MAIL, GET_NOTIFICATION, GET_PVPRANKING,
            // GET_WORLDBOSS, GET_SPECIALENCOUNTER and GET_DAILYMISSION; each sends an empty Param.
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_MAIL, ncallerUsergroup, true);
            return ret;    
        }
        
        public static bool GET_NOTIFICATION(NetworkCaller caller)
        {
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_NOTIFICATION, ncallerUsergroup, true);
            return ret;    
        }
        
        public static bool GET_PVPRANKING(NetworkCaller caller)
        {
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_PVPRANKING, ncallerUsergroup, true);
            return ret;    
        }
        
        public static bool GET_WORLDBOSS(NetworkCaller caller)
        {
            NCaller ncallerUsergroup = new NCaller(caller);
            // The FUNC_ID member name is FN_ID_GET_USREWORLDBOSS, so its request packet ID comes
            // out as "CS_GET_USREWORLDBOSS", spelled the same way.
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_USREWORLDBOSS, ncallerUsergroup, true);
            return ret;    
        }

        public static bool GET_SPECIALENCOUNTER(NetworkCaller caller)
        {
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_SPECIALENCOUNTER, ncallerUsergroup, true);
            return ret;    
        }

        public static bool GET_DAILYMISSION(NetworkCaller caller)
        {
            NCaller ncallerUsergroup = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_DAILYMISSION, ncallerUsergroup, true);
            return ret;    
        }
        
        //---------------------------------------------------------------------------------------
        public static bool EDIT_TEAM(NetworkCaller caller, HenchTeamData editedTeam) {
            // Sends the whole HenchTeamData object, not an ID, under "editedTeam"; what is
            // transmitted from it depends on how NetworkComm serialises the value.
            NCaller ncallerTeam = new NCaller(caller,
                                              "editedTeam"      , editedTeam
                                             );
           
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_EDIT_TEAM, ncallerTeam, true);
            
            return ret;    
        }
        
        public static bool SELECT_TEAM(NetworkCaller caller, string selectedTeamID) {
            // The team ID goes under the generic key "id"; START_BATTLE also uses "id" for an
            // encounter, which does not clash because each request has its own dictionary.
            NCaller ncallerTeam = new NCaller(caller,
                                              "id"        , selectedTeamID
                                             );
           
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SELECT_TEAM, ncallerTeam, true);
            
            return ret;    
        }

        //-- 랜덤 믹스 --------------------------------------------------------
        public static bool START_RANDMIX(NetworkCaller      caller,
                                         HenchUserData hench1, HenchUserData hench2) 
        {
            // Object overload reduces both henches to their ID strings and forwards; a null hench
            // throws NullReferenceException before any request is built.
            return START_RANDMIX(caller, hench1.ID, hench2.ID);
        }
        
        public static bool START_RANDMIX(NetworkCaller      caller,
                                         string hench1CustomId, string hench2CustomId) 
        {
            // Both IDs are stored as strings under hench1CustomId and hench2CustomId; the same two
            // keys recur in REQUEST_RANDMIXRESULT and the formula-mix requests.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "hench1CustomId"       , hench1CustomId,
                                                 "hench2CustomId"       , hench2CustomId
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_RANDOMMIX, ncallerUpgrade, true);
            return ret;
        }
        
        public static bool REQUEST_RANDMIXRESULT(NetworkCaller  caller,
                                                 HenchUserData hench1, HenchUserData hench2, int brokenRuneNum) 
        {
            // Same reduction to IDs as START_RANDMIX's object overload, passing brokenRuneNum
            // through unchanged.
            return REQUEST_RANDMIXRESULT(caller, hench1.ID, hench2.ID, brokenRuneNum);
        }
         
        public static bool REQUEST_RANDMIXRESULT(NetworkCaller      caller,
                                                 string hench1CustomId, string hench2CustomId, int brokenRuneNum) 
        {
            // The parameter brokenRuneNum is stored under the key "breakRuneNum", so a reader must
            // use that spelling.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                "hench1CustomId"            , hench1CustomId,
                                                "hench2CustomId"            , hench2CustomId,
                                                "breakRuneNum"              , brokenRuneNum
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT, ncallerUpgrade, true);
            return ret;
        }

        //-- 조합 믹스 --------------------------------------------------------
        public static bool START_FORMMIX(NetworkCaller      caller,
                                          HenchMixingData formula, 
                                          HenchUserData hench1, HenchUserData hench2) 
        {
            // Uses formula.ID as formulaId and both hench IDs; any null argument throws
            // NullReferenceException here, before the string overload runs.
            return START_FORMMIX(caller, formula.ID, hench1.ID, hench2.ID);
        }

        public static bool START_FORMMIX(NetworkCaller      caller,
                                          string formulaId,
                                          string hench1CustomId, string hench2CustomId) 
        {
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "formulaId"            , formulaId,
                                                 "hench1CustomId"       , hench1CustomId,
                                                 "hench2CustomId"       , hench2CustomId
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_FORMULAMIX, ncallerUpgrade, true);
            return ret;
        }
        
        public static bool RETRY_FORMMIX(NetworkCaller      caller) {
            // A retry carries only the retry kind, here RetryData.RetryKind.RETRY_MIX stored as an
            // enum value; RETRY_EVOLVE and RETRY_BATTLE differ only in this value and the FUNC_ID.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "retryKind"            , RetryData.RetryKind.RETRY_MIX
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_RETRY_FORMULAMIX, ncallerUpgrade, true);
            return ret;
        }

        public static bool REQUEST_FORMMIXRESULT(NetworkCaller      caller,
                                                 HenchMixingData formula,
                                                 HenchUserData hench1,
                                                 HenchUserData hench2, 
                                                 int leftTurn,
                                                 bool madeOneRow) 
        {
            // Forwards leftTurn and madeOneRow unchanged after reducing the formula and both
            // henches to their IDs.
            return REQUEST_FORMMIXRESULT(caller, formula.ID, hench1.ID, hench2.ID,
                                        leftTurn, madeOneRow);
        }
        
        public static bool REQUEST_FORMMIXRESULT(NetworkCaller      caller,
                                                 string formulaId, 
                                                 string hench1CustomId, string hench2CustomId, 
                                                 int leftTurn,
                                                 bool madeOneRow) 
        {
            // The parameter leftTurn is stored under the plural key "leftTurns", the same key
            // REQUEST_EVOLVERESULT uses.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "formulaId"                    , formulaId, 
                                                 "hench1CustomId"               , hench1CustomId, 
                                                 "hench2CustomId"               , hench2CustomId,
                                                 "leftTurns"                    , leftTurn,
                                                 "madeOneRow"                   , madeOneRow
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT, ncallerUpgrade, true);
            return ret;
        }

        //-- 특성 진화 --------------------------------------------------------
        public static bool START_EVOLVE(NetworkCaller      caller,
                                        HenchEvolutionData formula, 
                                        HenchUserData baseHench, HenchUserData[] matHenchs) 
        {
            // Builds an ID array of the same length and order as the materials, index i to index
            // i: an empty array gives an empty ID array, a null array throws at Length, and a null
            // element throws when its ID is read.
            string[] matHenchIds = new string[matHenchs.Length];
            for (int i = 0; i < matHenchs.Length; i++) {
                matHenchIds[i] = matHenchs[i].ID;
            }
            return START_EVOLVE(caller, formula.ID, baseHench.ID, matHenchIds);
        }

        public static bool START_EVOLVE(NetworkCaller       caller,
                                        string formulaId, 
                                        string baseHenchCustomId, string[] matHenchCustomIds)
        {
            // Materials travel as one string[] under "material" and the base hench under
            // "baseCustomId", not under the parameter names.
            NCaller ncallerRuneExchange = new NCaller(caller,
                                                      "formulaId"        , formulaId,
                                                      "baseCustomId"     , baseHenchCustomId,
                                                      "material"         , matHenchCustomIds   
                                                     );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_EVOLVE, ncallerRuneExchange, true);
            
            return ret;
        }

        public static bool RETRY_EVOLVE(NetworkCaller      caller) {
            // Same retry shape as RETRY_FORMMIX, with RETRY_EVOLVE as the kind.
            NCaller ncallerRuneExchange = new NCaller( caller,
                                                 "retryKind"            , RetryData.RetryKind.RETRY_EVOLVE
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_RETRY_EVOLVE, ncallerRuneExchange, true);
            return ret;
        }

        public static bool REQUEST_EVOLVERESULT(NetworkCaller      caller,
                                                HenchEvolutionData formula,
                                                HenchUserData baseHench, HenchUserData[] matHenchs,
                                                int leftTurns,
                                                bool madeOneRow)
        {
            // Same material-to-ID conversion as START_EVOLVE's object overload, with the same null
            // and empty behaviour.
            string[] matHenchIds = new string[matHenchs.Length];
            for (int i = 0; i < matHenchs.Length; i++) {
                matHenchIds[i] = matHenchs[i].ID;
            }

            return REQUEST_EVOLVERESULT(caller, formula.ID, baseHench.ID, matHenchIds,
                                        leftTurns, madeOneRow);
        }
        
        public static bool REQUEST_EVOLVERESULT(NetworkCaller      caller,
                                                string formulaId, 
                                                string baseHenchCustomId, string[] matHenchCustomIds, 
                                                int leftTurns,
                                                bool madeOneRow) 
        {
            // Combines START_EVOLVE's keys with the result fields leftTurns and madeOneRow under
            // the same names REQUEST_FORMMIXRESULT uses.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "formulaId"                    , formulaId, 
                                                 "baseCustomId"                 , baseHenchCustomId,
                                                 "material"                     , matHenchCustomIds,
                                                 "leftTurns"                    , leftTurns,
                                                 "madeOneRow"                   , madeOneRow
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_EVOLVERESULT, ncallerUpgrade, true);
            return ret;
        }
        

        public static bool REQUEST_FUSERESULT(NetworkCaller      caller,
                                              HenchUserData baseHench, HenchUserData[] matHenchs)
        {
            // Same order-preserving conversion as in START_EVOLVE; fusing takes no formula, only
            // the base hench and its materials.
            string[] matHenchIds = new string[matHenchs.Length];
            for (int i = 0; i < matHenchs.Length; i++) {
                matHenchIds[i] = matHenchs[i].ID;
            }

            return REQUEST_FUSERESULT(caller, baseHench.ID, matHenchIds);
        }
         
        public static bool REQUEST_FUSERESULT(NetworkCaller      caller,
                                              string baseHenchCustomId, string[] matHenchCustomIds)  
        {
            // Uses the same "baseCustomId" and "material" keys as the evolve requests, without
            // formulaId or turn data.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "baseCustomId"     , baseHenchCustomId,
                                                 "material"         , matHenchCustomIds
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_FUSERESULT, ncallerUpgrade, true);
            return ret;
        }


        //-- 조우전투 --------------------------------------------------------
        public static bool START_BATTLE(NetworkCaller caller, string encounterId, string friendId) 
        {
            // The friend whose hench is borrowed travels under "henchOwnerID"; encounterId goes
            // under "id".
            NCaller ncallerBoss= new NCaller(caller,
                                             "id"                   , encounterId,
                                             "henchOwnerID"         , friendId
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_BATTLE, ncallerBoss, true);
            return ret;    
        }

        public static bool REQUEST_BATTLERESULT(NetworkCaller  caller, 
                                                string encounterId, 
                                                bool isCleared, int bonusRune,
                                                int countCondition, bool boolCondition,
                                                bool isQuitGame)
        {
            // Besides the clear flag and bonus runes, sends two condition values under "countCond"
            // and "boolCond" and an isQuitGame flag, each as a boxed value.
            NCaller ncallerBossResult = new NCaller(caller,
                                                    "id"                        , encounterId,
                                                    "isCleared"                 , isCleared,
                                                    "runeForBonus"              , bonusRune,
                                                    "countCond"                 , countCondition,
                                                    "boolCond"                  , boolCondition,
                                                    "isQuitGame"                , isQuitGame
                                                   );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_BATTLERESULT, ncallerBossResult, true);
            return ret;    
        }

        public static bool RETRY_BATTLE(NetworkCaller      caller) {
            // Same retry shape as RETRY_FORMMIX, with RETRY_BATTLE as the kind.
            NCaller ncallerUpgrade = new NCaller(caller,
                                                 "retryKind"            , RetryData.RetryKind.RETRY_BATTLE
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_RETRY_BATTLE, ncallerUpgrade, true);
            return ret;
        }


        public static bool CHECK_QUEST(NetworkCaller    caller, QuestData targetQuest, 
                                       string dest, int count, bool boolValue, string clearedEQ = "")
        {
            // Builds the NCaller inline but follows the same pattern; the QuestData object itself,
            // not an ID, goes under "targetQuest", and clearedEQ defaults to "".
            return NetworkComm.Call(FUNC_ID.FN_ID_CHECK_QUEST, new NCaller(caller, 
                                                                              "targetQuest", targetQuest,
                                                                              "dest"       , dest,
                                                                              "count"      , count,
                                                                              "boolValue"  , boolValue,
                                                                              "clearedEQ"  , clearedEQ
                                                                              ), true);
        }
        
        public static bool GET_QUESTREWARD(NetworkCaller    caller, QuestData targetQuest)
        {
            // Only the quest object is sent, under the same "targetQuest" key that CHECK_QUEST
            // uses.
            return NetworkComm.Call(FUNC_ID.FN_ID_GET_QUESTREWARD, new NCaller(caller, 
                                                                               "targetQuest", targetQuest
                                                                                ), true);
        }
        
        public static bool READ_QUEST(NetworkCaller    caller, QuestData targetQuest)
        {
            // Same single-key shape as GET_QUESTREWARD with a different FUNC_ID.
            return NetworkComm.Call(FUNC_ID.FN_ID_READ_QUEST, new NCaller(caller, 
                                                                           "targetQuest", targetQuest
                                                                          ), true);
        }
        
        public static bool CHECK_TUTORIAL(NetworkCaller caller, QuestData targetQuest, int param)
        {
            // Reuses "targetQuest" for the tutorial quest and adds an int under "param".
            return NetworkComm.Call(FUNC_ID.FN_ID_CHECK_TUTORIAL, new NCaller(caller, 
                                                                           "targetQuest", targetQuest,
                                                                           "param"      , param
                                                                          ), true);
        }

        public static bool CHECK_EQUEST(NetworkCaller caller, EncounterQuestData targetQuest, int count, bool boolValue)
        {
            // An EncounterQuestData goes under "targetQuest", the key the other quest requests use
            // for QuestData, so the value's type under that key depends on the FUNC_ID.
            return NetworkComm.Call(FUNC_ID.FN_ID_CHECK_ENCOUNTERQUEST, new NCaller(caller, 
                                                                                    "targetQuest", targetQuest,
                                                                                    "count"      , count,
                                                                                    "boolValue"  , boolValue
                                                                                   ), true);
        }
        
        public static bool GET_PVPOPPONENT(NetworkCaller caller)
        {
            // Parameterless opponent request; the opponent's ID is then given to START_PVP and
            // REQUEST_PVPRESULT as "userId".
            return NetworkComm.Call(FUNC_ID.FN_ID_GET_PVPOPPONENT, new NCaller(caller), true);
        }
        
        public static bool START_PVP(NetworkCaller caller, string userId)
        {
            // The opponent goes under "userId", the same key LOGIN uses for the player's own ID.
            return NetworkComm.Call(FUNC_ID.FN_ID_START_PVP, new NCaller(caller, 
                                                                          "userId", userId
                                                                         ), true);
        }
        
        public static bool REQUEST_PVPRESULT(NetworkCaller caller, string userId, bool isCleared)
        {

            // Sends the opponent ID and a boxed bool clear flag, mirroring START_PVP's key.
            return NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_PVPRESULT, new NCaller(caller,
                                                                                 "userId"       , userId,
                                                                                 "isCleared"    , isCleared
                                                                                ), true);
        }
        
        // REQUEST --------------------------
        public static bool PURCHASE_ITEM(NetworkCaller caller, StoreData itemToBuy, int number, string recipeData = "") {
            // The StoreData object goes under "product" and the count under "numberToBuy";
            // recipeData defaults to "" and is stored even when empty. The FUNC_ID here makes the
            // request packet ID "CS_PURCHASE_ITEM_RELIANCE".
            NCaller ncallerLogout = new NCaller(    caller, 
                                                "product"        , itemToBuy,
                                                "numberToBuy"    , number,
                                                "recipeData"     , recipeData
                                            );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE, ncallerLogout, true);
            return ret;    
        }

        public static bool SELL_HENCH(NetworkCaller caller, HenchUserData henchToSell) {
            // The whole HenchUserData goes under "henchToSell", unlike the mix requests, which
            // send only hench IDs.
            NCaller ncallerSell= new NCaller(caller,
                                             "henchToSell"             , henchToSell
                                            );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SELL_HENCH, ncallerSell, true);
            return ret;    
        }

        public static bool PURCHASE_AID(NetworkCaller caller, AidData.AidFor aidFor) {
            // The AidFor enum value is stored as is under "aidKind", not converted to a string.
            NCaller ncallerLogout = new NCaller(    caller,
                                                "aidKind"    , aidFor
                                            );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_PURCHASE_AID, ncallerLogout, true);
            return ret;
        }

        public static bool PURCHASE_STAMINA(NetworkCaller caller) {
            // Parameterless purchase; PURCHASE_PVPSTAMINA and PURCHASE_HENCHSLOT below differ only
            // in the FUNC_ID.
            NCaller ncallerLogout = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_PURCHASE_STAMINA, ncallerLogout, true);
            return ret;
        }

        public static bool PURCHASE_PVPSTAMINA(NetworkCaller caller) {
            NCaller ncallerLogout = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_PURCHASE_PVPSTAMINA, ncallerLogout, true);
            return ret;
        }
        
        public static bool PURCHASE_HENCHSLOT(NetworkCaller caller) {
            NCaller ncallerLogout = new NCaller(caller);
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_PURCHASE_HENCHSLOT, ncallerLogout, true);
            return ret;
        }

        public static bool INVITE_FRIEND(NetworkCaller caller, FriendData userToInvite) {
            // Sends the FriendData object, not a user ID, under "userToInvite".
            NCaller ncallerLogout = new NCaller(caller, 
                                                "userToInvite"        , userToInvite
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_INVITE_FRIEND, ncallerLogout, true);
            return ret;
        }
        
        public static bool DELETE_FRIEND(NetworkCaller caller, FriendData friend) {

            // Same shape as INVITE_FRIEND with the key "friendToDelete".
            NCaller ncallerLogout = new NCaller(caller, 
                                                "friendToDelete"      , friend
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_DELETE_FRIEND, ncallerLogout, true);
            return ret;
        }

        public static bool SET_FAVORITE_FRIEND(NetworkCaller caller, FriendData friend) 
        {
            // Same shape with the key "favoriteFriend".
            NCaller ncallerLogout = new NCaller(caller, 
                                                "favoriteFriend"    , friend
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SET_FAVORITEFRIEND, ncallerLogout, true);
            return ret;    
        }
        
        public static bool REQUEST_TO_FRIEND(NetworkCaller caller, FriendData[] friend, FriendData.FriendRequestType requestType) 
        {
            // An array of FriendData goes under "friendsToRequest" with the request type enum
            // beside it, so one call covers several friends.
            NCaller ncallerLogout = new NCaller(caller, 
                                                "friendsToRequest"          , friend,
                                                "friendRequestType"         , requestType
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_TOFRIEND, ncallerLogout, true);
            return ret;    
        }

        // REQUEST --------------------------
        public static bool SEARCH_USER(NetworkCaller caller, string nameToSearch) {
            // The search text goes under "name" as given; empty strings are not filtered here.
            NCaller ncallerLogout = new NCaller(caller, 
                                                "name"      , nameToSearch
                                                );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_SEARCH_USER, ncallerLogout, true);
            return ret;
        }

        public static bool CONFIRM_MAIL(NetworkCaller caller, string mailCustomID, bool accepted) 
        {
            // A single mail ID string goes under "customId".
            NCaller ncallerUsergroup = new NCaller(caller, 
                                                    "customId"    , mailCustomID,
                                                    "accepted"    , accepted
                                                 );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_CONFIRM_MAIL, ncallerUsergroup, true);
            return ret;    
        }
        
        public static bool CONFIRM_NOTIFICATION(NetworkCaller caller, string[] notCustomID, bool accepted) 
        {
            // Reuses "customId" but stores a string[] here, so the value under that key is a
            // string for CONFIRM_MAIL and an array for CONFIRM_NOTIFICATION.
            NCaller ncallerUsergroup = new NCaller(caller, 
                                                    "customId"    , notCustomID,
                                                    "accepted"    , accepted
                                                 );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_CONFIRM_NOTIFICATION, ncallerUsergroup, true);
            return ret;    
        }        
        
        public static bool GET_SOCIAL_REWARD(NetworkCaller caller, 
                                             SocialRewardKind rewardKind, 
                                             double amount   = 0, string rewardName = "", string rewardID = "")    
        {
            // The reward kind is stored as its name string via ToString, unlike the other enum
            // arguments, which are stored as enum values; amount is a boxed double defaulting to
            // 0, so GetParam<int>("amount") would throw InvalidCastException.
            NCaller ncallerUsergroup = new NCaller(caller, 
                                                    "rewardType", rewardKind.ToString(),
                                                    "amount"    , amount,
                                                    "rewardName", rewardName,
                                                    "rewardID"  , rewardID
                                                 );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_SOCIAL_REWARD, ncallerUsergroup, true);
            return ret;    
        }


        public static bool START_WORLDBOSS_BATTLE(NetworkCaller caller, string customID)
        {
            // The boss instance ID goes under "customId", the key all the world-boss requests
            // share.
            NCaller ncallerBoss= new NCaller(caller,
                                             "customId", customID
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_WORLDBOSS_BATTLE, ncallerBoss, true);
            return ret;    
        }

        public static bool REQUEST_WORLDBOSS_BATTLERESULT(NetworkCaller caller, string customID, int damage, bool isCleared)
        {
            // Damage is stored as a boxed int alongside the clear flag; no range check is made on
            // it.
            NCaller ncallerBoss= new NCaller(caller,
                                             "customId"            , customID,
                                             "damage"              , damage,
                                             "isCleared"           , isCleared
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_WORLDBOSS_RESULT, ncallerBoss, true);
            return ret;    
        }

        public static bool GET_WORLDBOSS_REWARD(NetworkCaller caller, string customID)
        {
            // Same single "customId" shape as START_WORLDBOSS_BATTLE with the reward FUNC_ID.
            NCaller ncallerBoss= new NCaller(caller,
                                             "customId"            , customID
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_WORLDBOSS_REWARD, ncallerBoss, true);
            return ret;
        }
        
        public static bool GET_WORLDBOSS_DISCOVERREWARD(NetworkCaller caller, string customID)
        {
            // Same shape again, with the discovery-reward FUNC_ID.
            NCaller ncaller = new NCaller(caller,
                                          "customId"            , customID
                                         );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_WORLDBOSS_DISCOVERREWARD, ncaller, true);
            return ret;
        }

        public static bool RETRY_WORLDBOSS_BATTLE(NetworkCaller caller, string customID, int damage, bool isCleared)
        {
            // Sends the same three keys as REQUEST_WORLDBOSS_BATTLERESULT; only the FUNC_ID
            // differs.
            NCaller ncallerBoss= new NCaller(caller,
                                             "customId"            , customID,
                                             "damage"              , damage,
                                             "isCleared"           , isCleared
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_RETRY_WORLDBOSS_BATTLE, ncallerBoss, true);
            return ret;    
        }

        public static bool START_SPECIALBATTLE(NetworkCaller caller, string encounterId, string friendId, string teamId) 
        {
            // Like START_BATTLE but also sends the team under "teamId".
            NCaller ncallerBoss= new NCaller(caller,
                                             "id"                   , encounterId,
                                             "henchOwnerID"         , friendId,
                                             "teamId"               , teamId
                                             );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_START_SPECIALBATTLE, ncallerBoss, true);
            return ret;    
        }

        public static bool REQUEST_SPECIALBATTLE_RESULT(NetworkCaller  caller, 
                                                        string encounterId, 
                                                        bool isCleared, int bonusRune,
                                                        bool isQuitGame)
        {
            // Sends the same keys as REQUEST_BATTLERESULT except countCond and boolCond, which are
            // absent here.
            NCaller ncallerBossResult = new NCaller(caller,
                                                    "id"                        , encounterId,
                                                    "isCleared"                 , isCleared,
                                                    "runeForBonus"              , bonusRune,
                                                    "isQuitGame"                , isQuitGame
                                                   );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_REQUEST_SPECIALBATTLE_RESULT, ncallerBossResult, true);
            return ret;    
        }

        public static bool CONTINUE_SPECIALBATTLE(NetworkCaller  caller, 
                                                  string specialEncounterId, string teamId, int waveNumber)
        {
            // The wave to resume from goes under "waveNumber" as a boxed int, with the encounter
            // under "id" and the team under "teamId".
            NCaller ncallerBossResult = new NCaller(caller,
                                                    "id"                        , specialEncounterId,
                                                    "teamId"                    , teamId,
                                                    "waveNumber"                , waveNumber
                                                   );

            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_CONTINUE_SPECIALBATTLE, ncallerBossResult, true);
            return ret;    
        }
        
        public static bool CHECK_DAILYMISSION(NetworkCaller caller, DailyMissionData targetMission, int count) {
            // The DailyMissionData object goes under "targetMission" with an int progress count
            // under "count".
            NCaller ncallerDailymission = new NCaller(caller, 
                                                      "targetMission"   , targetMission,
                                                      "count"           , count
                                                      );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_CHECK_DAILYMISSION, ncallerDailymission, true);
            return ret;
        }

        public static bool GET_DAILYMISSION_REWARD(NetworkCaller caller, DailyMissionData targetMission) {
            // Same "targetMission" key as CHECK_DAILYMISSION, without a count.
            NCaller ncallerDailymission = new NCaller(caller, 
                                                      "targetMission", targetMission
                                                      );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_DAILYMISSION_REWARD, ncallerDailymission, true);
            return ret;
        }
        
        public static bool GET_BONUS_REWARD(NetworkCaller caller, int bonusID) {
            // Takes the first entry of the daily mission table and uses only its ValidDateString,
            // sent as "validDate" together with the bonus ID under "bonusId".
            DailyMissionData dailyMissionData = DailyMissionDataTable.Singleton.GetAll()[0];

            NCaller ncallerBonus = new NCaller(caller, 
                                               "validDate", dailyMissionData.ValidDateString,
                                               "bonusId"  , bonusID
                                              );
            bool ret = NetworkComm.Call(FUNC_ID.FN_ID_GET_BONUS_REWARD, ncallerBonus, true);
            return ret;
        }

    }
    

    /// <summary>
    /// One request's payload: the NetworkCaller plus a name-to-value dictionary built from
    /// alternating constructor arguments.
    /// </summary>
    public class NCaller
    {
        public NetworkCaller                    Caller                      = null;
        /// <summary>
        /// Stays null only when the constructor receives a null params array; in every other case
        /// it is a dictionary, possibly empty.
        /// </summary>
        public Dictionary<string, object>       Param                       = null;

        public NCaller(NetworkCaller caller, params object[] pairNameValue)
        {
            Caller = caller;

            // Only reached with an explicit null array, such as new NCaller(caller,
            // (object[])null); calling with no pairs passes an empty array instead. Param then
            // stays null and GetParam throws NullReferenceException.
            if ( pairNameValue == null )
                return;

            // The dictionary is created before the parity check, so an odd count leaves Param
            // empty rather than null.
            Param = new Dictionary<string, object>();
            // With an odd count the error is logged and no pair is stored, not even the complete
            // ones: ("a", 1, "b") yields an empty Param, yet the object is still constructed and
            // returned to the caller.
            if ( pairNameValue.Length % 2 == 1 ) {
                ZENTATROLogger.Log("Some name and value pair doesn't match", ZENTATROLogger.LEVEL.ERROR);
                return;
            }

            // Steps two at a time: ("userId", "u1", "count", 3) stores userId=u1 at i=0 and
            // count=3 at i=2. Indexer assignment means a repeated name keeps its last value; a
            // non-string name throws InvalidCastException and a null name throws
            // ArgumentNullException.
            for ( int i = 0; i < pairNameValue.Length; i+=2 ) {
                // 어차피 string타입이고, NCaller 사용자가 정확히 사용하고 있으니 Exception처리를 하지 않는다.
                Param[(string)pairNameValue[i]] = pairNameValue[i+1]; 
            }
        }

        /// <summary>
        /// Runs when the garbage collector finalises the object, not at any fixed point; it empties
        /// the dictionary and drops the caller reference.
        /// </summary>
        ~NCaller()
        {
            Caller = null;
            if ( Param != null )
                Param.Clear();
        }

        // 사용하기 쉽도록 generic type을 활용하도록 한다.
        public T GetParam<T>(string key)
        {
            // Direct cast of the stored object: a missing key throws KeyNotFoundException, a
            // mismatched boxed type throws InvalidCastException, a null value gives null for
            // reference types but throws NullReferenceException for non-nullable value types, and
            // a null Param throws NullReferenceException.
            return (T)Param[key];
        }
    }
    
    /// <summary>
    /// Pairs a NetworkCaller with the FUNC_ID of the request it belongs to; it carries no
    /// parameters or result data.
    /// </summary>
    public class NResponse
    {
        public NetworkCaller       Caller;
        public FUNC_ID               FuncID;

        public NResponse(NetworkCaller caller, FUNC_ID funcID)
        {
            Caller = caller;
            FuncID = funcID;
        }
    }

}
