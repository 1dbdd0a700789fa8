/*
 * Lists the result codes a request can end with, as fixed integers: 9901xxx for outcomes reported
 * by the game logic and 9902xxx for failures to reach or hear from the server. Within 9901xxx,
 * codes are grouped in blocks of ten or a hundred per area, such as currency, teams, items and
 * guilds.
 */
namespace JaltaTo
{
    public enum RESULT_CODE
    {
        /// <summary>
        /// Zero is the default of any enum, so an unset or uninitialized RESULT_CODE reads as
        /// INVALID rather than as a success or a failure.
        /// </summary>
        INVALID = 0,
        
        //>>>success
        SUCCESS                        = 9901001,
        SUCCESS_WITHOUT_SERVICEPLATFORMID = 9901002,
        SUCCESS_WITH_OTHERACCOUNT      = 9901003,
        SUCCESS_WITHOUT_DEFAULTHENCH   = 9901004,
        SUCCESS_WITH_OTHERACCOUNT_WITHOUT_DEFAULTHENCH = 9901005,
        
        //currency
        FAIL_NOTENOUGH_COIN            = 9901011,
        FAIL_NOTENOUGH_GEM             = 9901012,
        FAIL_NOTENOUGH_STAMINA         = 9901013,
        FAIL_OVER_CAPACITY             = 9901014,
        
        //unit
        FAIL_NOTEXISTED_ID             = 9901091,
        FAIL_NAME_IN_USE               = 9901092,
        FAIL_INVALID_SESSION           = 9901093,
        FAIL_ALREADY_HANDLED           = 9901094,
        
        FAIL_USEDIN_OTHERTEAM          = 9901101,
        FAIL_NOTEXISTED_HENCH          = 9901102,
        
        FAIL_EMPTY_TEAM                = 9901201,              
        FAIL_EMPTY_LEADER              = 9901202,              
        FAIL_PVP_TEAM                  = 9901203,              
        FAIL_USED_TEAM                 = 9901204,              
        
        //creation
        FAIL_LOCKED_RECIPE             = 9901301,
        FAIL_NOT_MAXLEVEL              = 9901302,
        FAIL_ALREADY_MAXLEVEL          = 9901303,
        
        
        //match
        FAIL_CANNOT_RENT               = 9901501,            
        FAIL_CANNOT_STAMINA            = 9901502,              
        FAIL_OVER_FRIEND_INVITE_LIMIT  = 9901503,
        FAIL_OVER_DAILY_INVITE_LIMIT   = 9901504,
        
        //item
        FAIL_SOLDOUT_ITEM              = 9901601,              
        FAIL_NOTEXISTED_ITEM           = 9901602,              
        FAIL_TRYSELL_TEAMMEMBER        = 9901603,              
        FAIL_TRYSELL_FAVORITE          = 9901604,
        FAIL_ALREADY_MAX               = 9901605,
        
        //friend
        FAIL_FRIEND_LIMIT              = 9901701,
        
        //guild
        FAIL_GUILDMEMBER_LIMIT         = 9901801,
        FAIL_EXISTED_GUILDNAME         = 9901802,
        FAIL_GUILDPOSITION_LIMIT       = 9901803,
        FAIL_GUILDPOSITION_TAKEN       = 9901804,
        FAIL_NOTEXISTED_GUILDMEMBER    = 9901805,
        FAIL_LEAVEGUILD_POSITION       = 9901806,
        
        /// <summary>
        /// Generic failure, the top value of the 9901xxx block and one below the first connection
        /// code.
        /// </summary>
        FAIL                           = 9901999,
                
        //>>>connection fail
        FAIL_NOT_CONNECTED             = 9902000,
        FAIL_TIMEOUT                   = 9902001,
        FAIL_WWWERROR                  = 9902002,
        FAIL_WWWERROR_NOTEXT           = 9902003,
        FAIL_CANT_REACH_SERVER         = 9902004,
        
        FAIL_WWW_500                   = 9902005,
        
        /// <summary>
        /// These two are declared last, yet by value FAIL_EXPIRED sits beside FAIL_ALREADY_HANDLED
        /// and FAIL_INVALID_RECEIPT beside FAIL_ALREADY_MAX, so declaration order does not follow
        /// numeric order.
        /// </summary>
        FAIL_EXPIRED                   = 9901095,   // the time to use it is over: an event dungeon, a mail
        FAIL_INVALID_RECEIPT           = 9901606    // the server did not accept the purchase receipt
    }
}
