/*
 * Builds the start-battle and battle-result requests and applies the start reply to the player,
 * the encounter and the friend table. The start reply sets stamina, adds social points, loads wave
 * data into the encounter and stores the reward hench and formula counts on EncounterDataTable.
 * The result request later reads those stored counts, so the start reply must be handled before
 * the result request is built. A friend chosen as hench owner is recorded as the renting friend
 * and marked as not rentable.
 */
using UnityEngine;
using JaltaTo;
using LitJson;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	protected virtual string MakeJsonDataForStartBattle( NCaller input ) 
	{
		//! {"functionId":"FN_ID_START_BATTLE","request":{"id":"41015"}}
		EncounterData encounterData				= EncounterDataTable.Singleton.Find( input.GetParam< string >( "id" ) );
		// For a tutorial quest, the request id is the quest ID passed through int.Parse and back
		// to text, which drops leading zeros: "007" becomes "7". A non-numeric ID throws. Other
		// encounters send the encounter ID unchanged.
		EncounterQuestData encounterQuestData	= EncounterQuestDataTable.Singleton.Find( encounterData.ID );

		FriendData friendInfo		= null;
		// FriendDataTable.Singleton may be null, and in that case henchOwnerID goes out as an
		// empty string.
		if ( FriendDataTable.Singleton != null )
		{
			friendInfo				= FriendDataTable.Singleton.Find( input.GetParam< string >( "henchOwnerID" ) );
		}

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_START_BATTLE )
											.StartObject( "request" )
												.SetString( "id"						, ( ( encounterQuestData != null && encounterQuestData.Type == EncounterQuestData.EQuestType.TUTORIAL ) ? int.Parse( encounterQuestData.ID ).ToString() : encounterData.ID ), end : false )
												.SetString( "henchOwnerID"				, ( friendInfo != null ? friendInfo.UserID : string.Empty ), end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveStartBattle( RESULT_CODE result, NCaller input, JsonData jsonData ) 
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			EncounterData	encounterData	= EncounterDataTable.Singleton.Find( input.GetParam< string >( "id" ) );
			FriendData friendInfo			= null;
			if ( FriendDataTable.Singleton != null )
			{
				friendInfo					= FriendDataTable.Singleton.Find( input.GetParam< string >( "henchOwnerID" ) );
			}

			UserData Player					= UserDataTable.Singleton.Player;
			int rewardHenchNum				= 0;
			int rewardFormNum				= 0;

			// Stamina is replaced by the reply's value, while social points are added to the
			// current total.
			Player.Stamina					= (int)jsonData[ "stamina" ];
			rewardHenchNum					= (int)jsonData[ "rewardHenchNum" ];
			rewardFormNum					= (int)jsonData[ "rewardFormNum" ];
			Player.SocialPoints				+= (int)jsonData[ "rewardSocialPoint" ];

			string bossKindString			= (string)jsonData[ "bossKind" ];
			// An empty bossKind maps to NONE. Otherwise the text must name a BossKind member or
			// Enum.Parse throws.
			EncounterData.BossKind bossKind	= ( string.IsNullOrEmpty( bossKindString ) ? EncounterData.BossKind.NONE : (EncounterData.BossKind)System.Enum.Parse( typeof( EncounterData.BossKind ), bossKindString ) );
			encounterData.LoadWaveData( jsonData[ "wave" ], (int)jsonData[ "waveSize" ], bossKind );

			// When no friend was chosen and the table exists, the renting friend is cleared, so a
			// previous battle's choice does not carry over.
			if ( friendInfo != null )
			{
				FriendDataTable.Singleton.FriendForRentingHench	= friendInfo;
				friendInfo.IsOkToRent					= false;
			}
			else if ( FriendDataTable.Singleton != null )
			{
				FriendDataTable.Singleton.FriendForRentingHench	= null;
			}

			EncounterDataTable.Singleton.RewardHenchNum		= rewardHenchNum;
			EncounterDataTable.Singleton.RewardFormulaNum	= rewardFormNum;

			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "Success to start battle for EncounterID: " + encounterData.ID );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_START_BATTLE, encounterData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_START_BATTLE, result );
		}
	}

	protected virtual string MakeJsonDataForRequestBattleResult( NCaller input )
	{
		EncounterData encountData		= EncounterDataTable.Singleton.Find( input.GetParam< string >( "id" ) );
		// Applies the same tutorial id rule as the start request and sends back the reward counts
		// that ReceiveStartBattle stored.
		EncounterQuestData questData	= EncounterQuestDataTable.Singleton.Find( encountData.ID );

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_REQUEST_BATTLERESULT )
											.StartObject( "request" )
												.SetString( "id"					, ( questData != null && questData.Type == EncounterQuestData.EQuestType.TUTORIAL ? int.Parse( questData.ID ).ToString() : encountData.ID ), end : false )
												.SetBool( "isCleared"				, input.GetParam< bool >( "isCleared" ), end : false )
												.SetInt( "runeForBonus"				, input.GetParam< int >( "runeForBonus" ), end : false )
												.SetInt( "countCond"				, input.GetParam< int >( "countCond" ), end : false )
												.SetBool( "boolCond"				, input.GetParam< bool >( "boolCond" ), end : false )
												.SetInt( "rewardHenchNum"			, EncounterDataTable.Singleton.RewardHenchNum, end : false )
												.SetInt( "rewardFormNum"			, EncounterDataTable.Singleton.RewardFormulaNum, end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}
}
