/*
 * Builds request JSON and applies server replies for the random mix, formula mix, evolve and fuse
 * exchanges. Each is a MakeJsonDataFor… builder paired with a Receive… handler that reads back the
 * same NCaller parameters. Start calls send the chosen hench IDs and, if the player holds the
 * matching aid entry, its kind. Their handlers copy the returned coin and gem values into the
 * shared Player record and drop the aid the server reports as used. Result calls load the new
 * hench from the reply, remove the consumed henches from HenchUserDataTable and feed the new hench
 * to the quest and daily mission checks. Every handler ends by calling OnSuccessfulCall or
 * OnFailedCall on input.Caller with its own FUNC_ID.
 */
using System.Collections.Generic;
using UnityEngine;
using JaltaTo;
using LitJson;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	protected virtual string MakeJsonDataForStartRandomMix( NCaller input )
	{
		// Both custom IDs are resolved through HenchUserDataTable and the request uses the ID
		// stored on each found record, so both henches must already be in the table when the
		// request is built.
		HenchUserData hench1UserData	= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench1CustomId" ) );
		HenchUserData hench2UserData	= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench2CustomId" ) );
		// The aid kind is sent only if the player's AidData has an AID_FOR_RANDMIX entry;
		// otherwise aidKind goes out as an empty string.
		AidData.AidFor aid				= UserDataTable.Singleton.Player.AidData.ContainsKey( AidData.AidFor.AID_FOR_RANDMIX ) ? AidData.AidFor.AID_FOR_RANDMIX : AidData.AidFor.INVALID;

		// PutCommonObject fills the root object with the common fields for FN_ID_START_RANDOMMIX
		// before the nested request object is opened, giving the root-plus-request shape shown in
		// the start-battle request comment.
		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_START_RANDOMMIX )
											.StartObject( "request" )
												.SetString( "hench1CustomId"			, hench1UserData.ID			, end : false )
												.SetString( "hench2CustomId"			, hench2UserData.ID			, end : false )
												.SetString( "aidKind"					, ( aid == AidData.AidFor.INVALID ? string.Empty : aid.ToString() )	, end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveStartRandomMix( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			// The two custom IDs come from the same input the request was built from, so the
			// handler works on the henches that were sent.
			HenchUserData Hench1			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench1CustomId" ) );
			HenchUserData Hench2			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench2CustomId" ) );
			// The mixing-rate record is used here only for its ID in the success log.
			HenchMixingRateData MixingRate	= HenchMixingRateDataTable.Singleton.GetMixingRateData( Hench1, Hench2 );

			UserData Player					= UserDataTable.Singleton.Player;
			// Coins and gems are assigned, not added, so the reply's values replace the local
			// ones.
			Player.Coins					= (int)jsonData[ "coin" ];
			Player.Gems						= (int)jsonData[ "gem" ];

			string usedAidKind				= (string)jsonData[ "usedAidKind" ];
			// A null or empty usedAidKind maps to INVALID, so nothing is removed. Any other text
			// must exactly match an AidData.AidFor member name, because Enum.Parse throws on
			// unknown names. For example, "AID_FOR_RANDMIX" parses to that member and the entry is
			// then removed.
			AidData.AidFor nowAid			= ( string.IsNullOrEmpty( usedAidKind ) ? AidData.AidFor.INVALID : (AidData.AidFor)System.Enum.Parse( typeof( AidData.AidFor ), usedAidKind ) );
			if ( nowAid != AidData.AidFor.INVALID )
			{
				Player.AidData.Remove( nowAid );
			}

			// Listeners are notified only after coins, gems and aids are all updated, so they see
			// the finished record.
			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "Success to start random mix for " + MixingRate.ID );
			// The two source henches are passed back on success. They stay in HenchUserDataTable
			// until the result handler removes them.
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_START_RANDOMMIX, new HenchUserData[] { Hench1, Hench2 } );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_START_RANDOMMIX, result );
		}
	}

	protected virtual string MakeJsonDataForRequestRandomMixResult( NCaller input )
	{
		// Unlike the start call, the custom IDs are sent as they are in input, without a table
		// lookup, together with the caller's breakRuneNum as an integer.
		string henchUserID				= input.GetParam< string >( "hench1CustomId" );
		string henchUserID2				= input.GetParam< string >( "hench2CustomId" );
		int breakRuneNum				= input.GetParam< int >( "breakRuneNum" );

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT )
											.StartObject( "request" )
												.SetString( "hench1CustomId"		, henchUserID, end : false )
												.SetString( "hench2CustomId"		, henchUserID2, end : false )
												.SetInt( "breakRuneNum"				, breakRuneNum, end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRequestRandomMixResult( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			string henchUserID				= input.GetParam< string >( "hench1CustomId" );
			string henchUserID2				= input.GetParam< string >( "hench2CustomId" );

			HenchUserData henchUserData		= null;
			// LoadData parses the reply into the newly made hench record, and the cast relies on
			// it producing a HenchUserData.
			henchUserData					= (HenchUserData)HenchUserDataTable.Singleton.LoadData( jsonData );
			// The AID_FOR_RANDMIX entry is removed here whatever the start reply reported as used.
			UserDataTable.Singleton.Player.AidData.Remove( AidData.AidFor.AID_FOR_RANDMIX );

			// Both source henches are consumed by the mix, so they are removed only after the new
			// hench has been loaded from the reply.
			HenchUserDataTable.Singleton.Remove( henchUserID );
			HenchUserDataTable.Singleton.Remove( henchUserID2 );

			HenchUserData[] henchUserDatas	= new HenchUserData[] { henchUserData };
			// Quest and daily mission checks each get a one-element array holding only the new
			// hench, counted under GATHER_HENCH.
			QuestManager.CheckQuests( QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, henchUserDatas );
			DailyMissionManager.CheckDailyMissions( DailyMissionData.CountCondKind.GATHER_HENCH, henchUserDatas );

			ZENTATROLogger.Log( "success to get random mix result and result hench is\n" + henchUserData.ToString() );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT, henchUserData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_REQUEST_RANDOMMIXRESULT, result );
		}
	}

	/// <summary>
	/// Has the same shape as the random mix start, plus formulaId taken from the HenchMixingData
	/// record found for the input formula ID. The aid checked here is AID_FOR_FORMMIX.
	/// </summary>
	protected virtual string MakeJsonDataForStartFormulaMix( NCaller input )
	{
		HenchUserData hench1UserData	= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench1CustomId" ) );
		HenchUserData hench2UserData	= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench2CustomId" ) );
		HenchMixingData mixingData		= HenchMixingDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );
		AidData.AidFor aid				= UserDataTable.Singleton.Player.AidData.ContainsKey( AidData.AidFor.AID_FOR_FORMMIX ) ? AidData.AidFor.AID_FOR_FORMMIX : AidData.AidFor.INVALID;

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_START_FORMULAMIX )
											.StartObject( "request" )
												.SetString( "formulaId"					, mixingData.ID				, end : false )
												.SetString( "hench1CustomId"			, hench1UserData.ID			, end : false )
												.SetString( "hench2CustomId"			, hench2UserData.ID			, end : false )
												.SetString( "aidKind"					, ( aid == AidData.AidFor.INVALID ? string.Empty : aid.ToString() )	, end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveStartFormulaMix( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			HenchUserData Hench1			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench1CustomId" ) );
			HenchUserData Hench2			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "hench2CustomId" ) );
			// Mirrors ReceiveStartRandomMix. The formula record is fetched only for its ID in the
			// success log.
			HenchMixingData MixingData		= HenchMixingDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );

			UserData Player					= UserDataTable.Singleton.Player;
			Player.Coins					= (int)jsonData[ "coin" ];
			Player.Gems						= (int)jsonData[ "gem" ];

			string usedAidKind				= (string)jsonData[ "usedAidKind" ];
			AidData.AidFor nowAid			= ( string.IsNullOrEmpty( usedAidKind ) ? AidData.AidFor.INVALID : (AidData.AidFor)System.Enum.Parse( typeof( AidData.AidFor ), usedAidKind ) );
			if ( nowAid != AidData.AidFor.INVALID )
			{
				Player.AidData.Remove( nowAid );
			}

			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "Success to start formula mix for " + MixingData.ID );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_START_FORMULAMIX, new HenchUserData[] { Hench1, Hench2 } );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_START_FORMULAMIX, result );
		}
	}

	protected virtual string MakeJsonDataForRequestFormulaMixResult( NCaller input )
	{
		// The hench IDs are sent straight from input. The formula ID is still resolved through
		// HenchMixingDataTable, so the formula must exist there.
		string henchUserID				= input.GetParam< string >( "hench1CustomId" );
		string henchUserID2				= input.GetParam< string >( "hench2CustomId" );
		// leftTurns and madeOneRow are copied from input unchanged into the request as an integer
		// and a boolean.
		int leftTurns					= input.GetParam< int >( "leftTurns" );
		bool madeOneRow					= input.GetParam< bool >( "madeOneRow" );
		HenchMixingData mixingData		= HenchMixingDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT )
											.StartObject( "request" )
												.SetString( "formulaId"				, mixingData.ID, end : false )
												.SetString( "hench1CustomId"		, henchUserID, end : false )
												.SetString( "hench2CustomId"		, henchUserID2, end : false )
												.SetInt( "leftTurns"				, leftTurns, end : false )
												.SetBool( "madeOneRow"				, madeOneRow, end : false )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRequestFormulaMixResult( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			string henchUserID				= input.GetParam< string >( "hench1CustomId" );
			string henchUserID2				= input.GetParam< string >( "hench2CustomId" );

			HenchUserData henchUserData		= null;
			// Uses the same load, remove and quest-check sequence as the random mix result, but
			// clears AID_FOR_FORMMIX instead.
			henchUserData					= (HenchUserData)HenchUserDataTable.Singleton.LoadData( jsonData );
			UserDataTable.Singleton.Player.AidData.Remove( AidData.AidFor.AID_FOR_FORMMIX );

			HenchUserDataTable.Singleton.Remove( henchUserID );
			HenchUserDataTable.Singleton.Remove( henchUserID2 );

			HenchUserData[] henchUserDatas	= new HenchUserData[] { henchUserData };
			QuestManager.CheckQuests( QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, henchUserDatas );
			DailyMissionManager.CheckDailyMissions( DailyMissionData.CountCondKind.GATHER_HENCH, henchUserDatas );
			
			ZENTATROLogger.Log( "success to get formula mix result and result hench is\n" + henchUserData.ToString() );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT, henchUserData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_REQUEST_FORMULAMIXRESULT, result );
		}
	}

	protected virtual string MakeJsonDataForRetryFormulaMix( NCaller input )
	{
		// Only the retry kind is sent, written as its enum member name.
		RetryData.RetryKind kind		= input.GetParam< RetryData.RetryKind >( "retryKind" );

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_RETRY_FORMULAMIX )
											.StartObject( "request" )
												.SetString( "retryKind" , kind.ToString(), end : false )
											.EndObject()
										.EndObject();

		return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRetryFormulaMix( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			RetryData.RetryKind kind = input.GetParam< RetryData.RetryKind >( "retryKind" );
			// RetryDataTable must hold an entry keyed by the kind's name, because its Value is
			// read directly.
			RetryData retryData = RetryDataTable.Singleton.Find( kind.ToString() );

			int retryValue = retryData.Value;

			UserData Player					= UserDataTable.Singleton.Player;
			Player.Coins					= (int)jsonData[ "coin" ];
			Player.Gems						= (int)jsonData[ "gem" ];

			// The reply's "value" replaces the table value before it is passed to
			// OnSuccessfulCall, so the caller receives the server's number.
			retryValue						= (int)jsonData[ "value" ];

			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "success to retry formula mix" );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_RETRY_FORMULAMIX, retryValue );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_RETRY_FORMULAMIX, result );
		}
	}

	protected virtual string MakeJsonDataForStartEvolve( NCaller input )
	{
		HenchUserData baseHenchUserData			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "baseCustomId" ) );
		// Material IDs are written to the request from this input array itself. Order is kept and
		// an empty array sends an empty list.
		string[] materialIDs					= input.GetParam< string[] >( "material" );
		HenchUserData[] materialHenchUserDatas	= new HenchUserData[ materialIDs.Length ];
		for ( int i = 0; i < materialIDs.Length; ++i )
		{
			materialHenchUserDatas[ i ] = HenchUserDataTable.Singleton.Find( materialIDs[ i ] );
		}
		HenchEvolutionData evolveData		= HenchEvolutionDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );
		// The evolve start checks AID_FOR_EVOLVE as its aid.
		AidData.AidFor aid					= UserDataTable.Singleton.Player.AidData.ContainsKey( AidData.AidFor.AID_FOR_EVOLVE ) ? AidData.AidFor.AID_FOR_EVOLVE : AidData.AidFor.INVALID;

		JsonStrBuilder jsonStrBuilder		= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_START_EVOLVE )
												.StartObject( "request" )
													.SetString( "formulaId"			, evolveData.ID					, end : false )
													.SetString( "baseCustomId"		, baseHenchUserData.ID			, end : false )
													.StartArray( "materialCustomId" ).SetStringArray( materialIDs, end : true )
													.SetString( "aidKind"			, ( aid == AidData.AidFor.INVALID ? string.Empty : aid.ToString() ), end : false )
												.EndObject()
											.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveStartEvolve( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			// Coins, gems and the used aid are handled as in the mix start handlers.
			string[] materialIDs						= input.GetParam< string[] >( "material" );
			HenchUserData[] materialHenchUserDatas		= new HenchUserData[ materialIDs.Length ];
			for ( int i = 0; i < materialIDs.Length; ++i )
			{
				materialHenchUserDatas[ i ]				= HenchUserDataTable.Singleton.Find( materialIDs[ i ] );
			}
			HenchEvolutionData EvolveData				= HenchEvolutionDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );

			UserData Player								= UserDataTable.Singleton.Player;
			Player.Coins								= (int)jsonData[ "coin" ];
			Player.Gems									= (int)jsonData[ "gem" ];

			string usedAidKind							= (string)jsonData[ "usedAidKind" ];
			AidData.AidFor nowAid						= ( string.IsNullOrEmpty( usedAidKind ) ? AidData.AidFor.INVALID : (AidData.AidFor)System.Enum.Parse( typeof( AidData.AidFor ), usedAidKind ) );
			if ( nowAid != AidData.AidFor.INVALID )
			{
				Player.AidData.Remove( nowAid );
			}

			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "Success to start evolve for " + EvolveData.ID );
			// Unlike the mix starts, success returns the HenchEvolutionData record rather than the
			// henches.
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_START_EVOLVE, EvolveData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_START_EVOLVE, result );
		}
	}

	protected virtual string MakeJsonDataForRequestEvolveResult( NCaller input )
	{
		HenchUserData baseHenchUserData			= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "baseCustomId" ) );
		string[] materialIDs					= input.GetParam< string[] >( "material" );
		HenchUserData[] materialHenchUserDatas	= new HenchUserData[ materialIDs.Length ];
		for ( int i = 0; i < materialIDs.Length; ++i )
		{
			materialHenchUserDatas[ i ] = HenchUserDataTable.Singleton.Find( materialIDs[ i ] );
		}
		// Carries the same formula, base and material fields as the start call, plus leftTurns and
		// madeOneRow from input.
		int leftTurns							= input.GetParam< int >( "leftTurns" );
		bool madeOneRow							= input.GetParam< bool >( "madeOneRow" );
		HenchEvolutionData EvolveData			= HenchEvolutionDataTable.Singleton.Find( input.GetParam< string >( "formulaId" ) );

        JsonStrBuilder jsonStrBuilder			= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_REQUEST_EVOLVERESULT )
													.StartObject( "request" )
														.SetString( "formulaId"				, EvolveData.ID, end : false )
														.SetString( "baseCustomId"			, baseHenchUserData.ID, end : false )
														.StartArray( "materialCustomId" ).SetStringArray( materialIDs, end: true )
														.SetInt( "leftTurns"				, leftTurns, end : false )
														.SetBool( "madeOneRow"				, madeOneRow, end : false )
													.EndObject()
												.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRequestEvolveResult( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			// The base record is found before the reply is loaded, and its stored ID is what gets
			// removed afterwards.
			HenchUserData baseHenchUserData	= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "baseCustomId" ) );
			string[] materialHenchUserID	= input.GetParam< string[] >( "material" );
			
			HenchUserData[] materialHenchUserDatas	= new HenchUserData[ materialHenchUserID.Length ];
			for ( int i = 0; i < materialHenchUserID.Length; ++i )
			{
				materialHenchUserDatas[ i ] = HenchUserDataTable.Singleton.Find( materialHenchUserID[ i ] );
			}

			HenchUserData henchUserData		= null;
			henchUserData					= (HenchUserData)HenchUserDataTable.Singleton.LoadData( jsonData );
			UserDataTable.Singleton.Player.AidData.Remove( AidData.AidFor.AID_FOR_EVOLVE );

			// The base and every material hench are removed once the evolved hench is in the
			// table. For example, base "b1" with materials ["m1","m2"] removes three records, and
			// an empty material array removes only the base.
			HenchUserDataTable.Singleton.Remove( baseHenchUserData.ID );
			for ( int i = 0; i < materialHenchUserID.Length; ++i )
			{
				HenchUserDataTable.Singleton.Remove( materialHenchUserID[ i ] );
			}

			HenchUserData[] henchUserDatas	= new HenchUserData[] { henchUserData };
			QuestManager.CheckQuests( QuestData.DestCondKind.NONE, string.Empty, QuestData.CountCondKind.GATHER_HENCH, QuestData.BoolCondKind.NONE, string.Empty, henchUserDatas );
			DailyMissionManager.CheckDailyMissions( DailyMissionData.CountCondKind.GATHER_HENCH, henchUserDatas );

			ZENTATROLogger.Log( "success to get evolve result and result hench is\n" + henchUserData );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_REQUEST_EVOLVERESULT, henchUserData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_REQUEST_EVOLVERESULT, result );
		}
	}

	protected virtual string MakeJsonDataForRetryEvolve( NCaller input )
	{
		// Matches MakeJsonDataForRetryFormulaMix but is tagged FN_ID_RETRY_EVOLVE.
		RetryData.RetryKind kind	= input.GetParam< RetryData.RetryKind >( "retryKind" );

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_RETRY_EVOLVE )
											.StartObject( "request" )
												.SetString( "retryKind" , kind.ToString(), end : false )
											.EndObject()
										.EndObject();

		return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRetryEvolve( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			RetryData.RetryKind kind = input.GetParam< RetryData.RetryKind >( "retryKind" );
			RetryData retryData = RetryDataTable.Singleton.Find( kind.ToString() );

			int retryValue = retryData.Value;

			UserData Player					= UserDataTable.Singleton.Player;
			Player.Coins					= (int)jsonData[ "coin" ];
			Player.Gems						= (int)jsonData[ "gem" ];

			// As in the formula retry, the server's "value" overrides the RetryDataTable value
			// that is handed to the caller.
			retryValue						= (int)jsonData[ "value" ];

			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "success to retry evolve" );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_RETRY_EVOLVE, retryValue );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_RETRY_EVOLVE, result );
		}
	}

	/// <summary>
	/// Sends only the base hench's ID and the material IDs. No aid kind or turn data is included.
	/// </summary>
	protected virtual string MakeJsonDataForRequestFuseResult( NCaller input )
	{
		HenchUserData baseUserData		= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "baseCustomId" ) );
		string[] materialIDs			= input.GetParam< string[] >( "material" );
		HenchUserData[] materialUserDatas		= new HenchUserData[ materialIDs.Length ];
		for ( int i = 0; i < materialIDs.Length; ++i )
		{
			materialUserDatas[ i ] = HenchUserDataTable.Singleton.Find( materialIDs[ i ] );
		}

		JsonStrBuilder jsonStrBuilder	= PutCommonObject( new JsonStrBuilder().StartObject( string.Empty ), FUNC_ID.FN_ID_REQUEST_FUSERESULT )
											.StartObject( "request" )
												.SetString( "baseCustomId"			, baseUserData.ID, end : false )
												.StartArray( "materialCustomId" ).SetStringArray( materialIDs, end: true )
											.EndObject()
										.EndObject();

        return jsonStrBuilder.ToString();
	}

	protected virtual void ReceiveRequestFuseResult( RESULT_CODE result, NCaller input, JsonData jsonData )
	{
		if ( result == RESULT_CODE.SUCCESS )
		{
			HenchUserData baseUserData				= HenchUserDataTable.Singleton.Find( input.GetParam< string >( "baseCustomId" ) );
			string[] materialIDs					= input.GetParam< string[] >( "material" );
			HenchUserData[] materialUserDatas		= new HenchUserData[ materialIDs.Length ];
			for ( int i = 0; i < materialIDs.Length; ++i )
			{
				materialUserDatas[ i ]				= HenchUserDataTable.Singleton.Find( materialIDs[ i ] );
			}

			UserData Player							= UserDataTable.Singleton.Player;
			Player.Coins							= (int)jsonData[ "coin" ];
			Player.Gems								= (int)jsonData[ "gem" ];

			// LoadData on the reply gives the updated base hench, and baseUserData now refers to
			// that record for the team check, log and callback. Only the materials are removed, so
			// the base stays in the table.
			baseUserData							= (HenchUserData)HenchUserDataTable.Singleton.LoadData( jsonData );
			for ( int i = 0; i < materialIDs.Length; ++i )
			{
				HenchUserDataTable.Singleton.Remove( materialIDs[ i ] );
			}
			//! update power rate when base one is member of pvp team
			HenchTeamData pvpTeamData				= HenchTeamDataTable.Singleton.Find( HenchTeamData.PVPTeamID );
			// HenchTeamDataTable must hold the PVP team ID, since IsMember is called on the found
			// record directly. PowerRate is copied only when the updated base is a member.
			if ( pvpTeamData.IsMember( baseUserData ) )
			{
				Player.PowerRate					= pvpTeamData.PowerRate;
			}

			// Listeners hear about the change only after coins, gems and any power rate change are
			// set.
			if ( Player.OnUpateUserData != null ) {
				Player.OnUpateUserData( Player );
			}

			ZENTATROLogger.Log( "success to get fuse result and level upped hench is \n" + baseUserData );
			input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_REQUEST_FUSERESULT, baseUserData );
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_REQUEST_FUSERESULT, result );
		}
	}
}
