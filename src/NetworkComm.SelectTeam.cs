/*
 * Applies the server reply to a team selection. The selection counts as failed unless the reply
 * echoes the team ID the client asked for. Otherwise that team's ID is stored on the Player and
 * OnUpateUserData listeners are notified.
 */
using UnityEngine;
using JaltaTo;
using LitJson;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
    protected virtual void ReceiveSelectTeam(RESULT_CODE result, NCaller input, JsonData jsonData)
    {
		if ( result == RESULT_CODE.SUCCESS )
		{
			string selectedTeamID				= input.GetParam< string >( "id" );
			HenchTeamData SelectedTeamData		= null;
			// A mismatched echo is reported to the caller as RESULT_CODE.FAIL even though the
			// server returned SUCCESS.
			if ( !selectedTeamID.Equals( (string)jsonData[ "id" ] ) )
			{
				ZENTATROLogger.Log( "Server response doesn't match with the client side selected team id:" + selectedTeamID, ZENTATROLogger.LEVEL.ERROR );
				input.Caller.OnFailedCall( FUNC_ID.FN_ID_SELECT_TEAM, RESULT_CODE.FAIL );
			}
			else
			{
				SelectedTeamData	= HenchTeamDataTable.Singleton.Find( (string)jsonData[ "id" ] );
				UserDataTable.Singleton.Player.TeamID	= SelectedTeamData.ID;

				if (UserDataTable.Singleton.Player.OnUpateUserData != null) {
					UserDataTable.Singleton.Player.OnUpateUserData( UserDataTable.Singleton.Player );
				}

				ZENTATROLogger.Log( "Success to select team from ID:" + UserDataTable.Singleton.Player.TeamID+ " to ID:" + selectedTeamID );
				input.Caller.OnSuccessfulCall( FUNC_ID.FN_ID_SELECT_TEAM, SelectedTeamData.ID );
			}
		}
		else
		{
			input.Caller.OnFailedCall( FUNC_ID.FN_ID_SELECT_TEAM, result );
		}
	}
}
