/*
 * Numbers each server function the client can call, in blocks by area, from connection and account
 * at 1001 through daily mission at 1077, with no gaps between them. Two ids reported only on the
 * device sit apart, from 1901. WWWCallInstance sends FN_ID_GET_ALLDATA, the full data read,
 * through its own reply parser, while every other reply goes through the plain one.
 */
namespace JaltaTo
{
    /// <summary>
    /// The server functions the client calls. Every member is named FN_ID_*, because ClientNetwork
    /// cuts that prefix to make packet ids. The value goes out as "F" + ten digits, so each value
    /// must stay as numbered; renumbering breaks matching with the server.
    /// </summary>
    public enum FUNC_ID
    {
        /// <summary>
        /// Zero is the default of any FUNC_ID field that is never set, so such a field reads as
        /// INVALID and not as a real server function.
        /// </summary>
        FN_ID_INVALID                       = 0,
        
        //connection and account
        FN_ID_VERSION                       = 1001,
        /// <summary>
        /// In the ten-digit form, 1002 goes out as F0000001002.
        /// </summary>
        FN_ID_LOGIN_USER                    = 1002,
        FN_ID_LOGOUT_USER                   = 1003,
        FN_ID_CHANGE_NAME                   = 1004,
        FN_ID_TRY_CONVERSION                = 1005,
        FN_ID_SELECT_DEFAULTHENCH           = 1006,
        FN_ID_SET_SYSTEMINFO                = 1007,
        
        //data
        FN_ID_GET_ALLDATA                   = 1008,
        /// <summary>
        /// These single reads get their reply parsed by ParseDataResponse. Only FN_ID_GET_ALLDATA
        /// goes through ParseAllDataResponse, which joins the rows the server groups in arrays.
        /// </summary>
        FN_ID_GET_USER                      = 1009,
        FN_ID_GET_FRIEND                    = 1010,
        FN_ID_GET_SKILL                     = 1011,
        FN_ID_GET_EVOLVE                    = 1012,
        FN_ID_GET_MIX                       = 1013,
        FN_ID_GET_MIXINGRATE                = 1014,
        FN_ID_GET_USERHENCH                 = 1015,
        FN_ID_GET_TEAM                      = 1016,
        FN_ID_GET_ENCOUNTER                 = 1017,
        FN_ID_GET_QUEST                     = 1018,
        FN_ID_GET_ENCOUNTERQUEST            = 1019,
        FN_ID_GET_RANDOMUSER                = 1020,
        FN_ID_GET_ITEM                      = 1021,
        FN_ID_GET_MAIL                      = 1022,
        FN_ID_GET_NOTIFICATION              = 1023,
        FN_ID_GET_RETRYPUZZLE               = 1024,
        FN_ID_GET_PVPRANKING                = 1025,
        FN_ID_GET_USREWORLDBOSS             = 1026,
        FN_ID_GET_SPECIALENCOUNTER          = 1027,
        FN_ID_GET_DAILYMISSION              = 1028,
        
        //team
        FN_ID_EDIT_TEAM                     = 1029,
        FN_ID_SELECT_TEAM                   = 1030,
        
        //creation
        FN_ID_START_RANDOMMIX               = 1031,
        FN_ID_REQUEST_RANDOMMIXRESULT       = 1032,
        FN_ID_START_FORMULAMIX              = 1033,
        FN_ID_REQUEST_FORMULAMIXRESULT      = 1034,
        FN_ID_RETRY_FORMULAMIX              = 1035,
        FN_ID_START_EVOLVE                  = 1036,
        FN_ID_REQUEST_EVOLVERESULT          = 1037,
        FN_ID_RETRY_EVOLVE                  = 1038,
        FN_ID_REQUEST_FUSERESULT            = 1039,
        
        //battle, quest and tutorial
        FN_ID_START_BATTLE                  = 1040,
        FN_ID_REQUEST_BATTLERESULT          = 1041,
        FN_ID_RETRY_BATTLE                  = 1042,
        FN_ID_CHECK_QUEST                   = 1043,
        FN_ID_GET_QUESTREWARD               = 1044,
        FN_ID_READ_QUEST                    = 1045,
        FN_ID_CHECK_ENCOUNTERQUEST          = 1046,
        FN_ID_CHECK_TUTORIAL                = 1047,
        
        //stamina
        FN_ID_UPDATE_STAMINA                = 1048,
        FN_ID_UPDATE_PVPSTAMINA             = 1049,
        
        //pvp
        FN_ID_GET_PVPOPPONENT               = 1050,
        FN_ID_START_PVP                     = 1051,
        FN_ID_REQUEST_PVPRESULT             = 1052,
        
        //store
        FN_ID_PURCHASE_ITEM_RELIANCE        = 1053,
        FN_ID_SELL_HENCH                    = 1054,
        FN_ID_PURCHASE_AID                  = 1055,
        FN_ID_PURCHASE_STAMINA              = 1056,
        FN_ID_PURCHASE_PVPSTAMINA           = 1057,
        FN_ID_PURCHASE_HENCHSLOT            = 1058,
        
        //social
        FN_ID_INVITE_FRIEND                 = 1059,
        FN_ID_DELETE_FRIEND                 = 1060,
        FN_ID_SET_FAVORITEFRIEND            = 1061,
        FN_ID_REQUEST_TOFRIEND              = 1062,
        FN_ID_SEARCH_USER                   = 1063,
        FN_ID_CONFIRM_MAIL                  = 1064,
        FN_ID_CONFIRM_NOTIFICATION          = 1065,
        FN_ID_GET_SOCIAL_REWARD             = 1066,
        
        //world boss
        FN_ID_START_WORLDBOSS_BATTLE        = 1067,
        FN_ID_REQUEST_WORLDBOSS_RESULT      = 1068,
        FN_ID_GET_WORLDBOSS_REWARD          = 1069,
        FN_ID_GET_WORLDBOSS_DISCOVERREWARD  = 1070,
        FN_ID_RETRY_WORLDBOSS_BATTLE        = 1071,
        
        //special dungeon
        FN_ID_START_SPECIALBATTLE           = 1072,
        FN_ID_REQUEST_SPECIALBATTLE_RESULT  = 1073,
        FN_ID_CONTINUE_SPECIALBATTLE        = 1074,
        
        //daily mission
        FN_ID_CHECK_DAILYMISSION            = 1075,
        FN_ID_GET_DAILYMISSION_REWARD       = 1076,
        FN_ID_GET_BONUS_REWARD              = 1077,
        
        //client side only: reported by the local loaders and the bundle download, never sent
        FN_ID_UPATE_LEVEL                   = 1901,
        FN_ID_DOWNLOAD_ASSETBUNDLE          = 1902
    }
}
