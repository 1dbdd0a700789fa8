using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A Receive* handler. jsonData is the "response" value of the reply, or null when the reply
	/// has none.
	/// </summary>
	public delegate void OnReceiveFromServer(RESULT_CODE result, NCaller input, JsonData jsonData);

	/// <summary>
	/// A MakeJsonDataFor* builder: the whole request body, {"common":{…},"request":{…}}.
	/// </summary>
	public delegate string GetJsonData(NCaller input);

	/// <summary>
	/// One request to the game server. The body is POSTed to SERVER_URL as JSON and the reply,
	/// {"common":{"function":…,"result":…},"response":…}, is kept until Update relays it in queue
	/// order through RelayServerResponse.
	/// </summary>
	public class WWWCallInstance
	{
		public FUNC_ID				FuncID;
		public NCaller				Input;
		public OnReceiveFromServer	OnReceiveEvent;
		public GetJsonData			OnGetJsonData;

		/// <summary>
		/// Set once the reply, or a transport failure in its place, is in.
		/// </summary>
		public bool					GotServerResponse = false;

		private RESULT_CODE			myResultCode = RESULT_CODE.INVALID;
		private JsonData			myResponse = null;

		public WWWCallInstance(FUNC_ID funcID, NCaller input, OnReceiveFromServer onReceiveEvent, GetJsonData onGetJsonData)
		{
			FuncID = funcID;
			Input = input;
			OnReceiveEvent = onReceiveEvent;
			OnGetJsonData = onGetJsonData;
		}

		/// <summary>
		/// A read: the body is the common object alone, naming the function.
		/// </summary>
		public WWWCallInstance StartCallR(bool callRightNow)
		{
			string body = PutCommonObject(new JsonStrBuilder().StartObject(string.Empty), FuncID).EndObject().ToString();

			NetworkComm.Singleton.StartCoroutine(Calling(body, callRightNow));
			return this;
		}

		/// <summary>
		/// A create, update or delete: the body comes from the builder, made now from the state the
		/// caller left.
		/// </summary>
		public WWWCallInstance StartCallCUD(bool callRightNow)
		{
			string body = OnGetJsonData(Input);

			NetworkComm.Singleton.StartCoroutine(Calling(body, callRightNow));
			return this;
		}

		/// <summary>
		/// Transport failures go to NetworkComm's own prompts; every other code, the server's result
		/// included, goes to the Receive* handler. The handler is taken off before it runs, so a reply
		/// is relayed once.
		/// </summary>
		public void RelayServerResponse()
		{
			OnReceiveFromServer onReceiveEvent = OnReceiveEvent;
			OnReceiveEvent = null;

			if(myResultCode == RESULT_CODE.FAIL_NOT_CONNECTED
				|| myResultCode == RESULT_CODE.FAIL_TIMEOUT
				|| myResultCode == RESULT_CODE.FAIL_WWWERROR
				|| myResultCode == RESULT_CODE.FAIL_CANT_REACH_SERVER
				|| myResultCode == RESULT_CODE.FAIL_WWW_500)
			{
				NetworkComm.Singleton.OnReceiveError(myResultCode, FuncID, Input);
			}
			else
			{
				onReceiveEvent(myResultCode, Input, myResponse);
			}
		}

		/// <summary>
		/// A call not made right now waits one frame before it is sent.
		/// </summary>
		private IEnumerator Calling(string body, bool callRightNow)
		{
			if(!callRightNow)
			{
				yield return null;
			}

			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				GotResponse(RESULT_CODE.FAIL_NOT_CONNECTED, null);
				yield break;
			}

			ZENTATROLogger.Log("Request " + FuncID + ": " + body, null, ZENTATROLogger.LEVEL.NORMAL, 1);

			WWW www = new WWW(NetworkComm.Singleton.SERVER_URL, System.Text.Encoding.UTF8.GetBytes(body));

			// Elapsed time is summed from frame deltaTime, as the other waits in NetworkComm do.
			float passedTime = 0f;
			while(!www.isDone)
			{
				if(passedTime >= SystemConfig.WWW_TIMEOUT)
				{
					www.Dispose();
					GotResponse(RESULT_CODE.FAIL_TIMEOUT, null);
					yield break;
				}

				yield return null;
				passedTime += Time.deltaTime;
			}

			string error = www.error;
			string text = www.text;
			www.Dispose();

			if(!string.IsNullOrEmpty(error))
			{
				ZENTATROLogger.Log("WWW error for " + FuncID + ": " + error, ZENTATROLogger.LEVEL.ERROR);

				// The host can't be found or reached: the error names it in one of these forms.
				if(error.Contains(WWWERROR_CANT_REACH_SERVER) || error.Contains(WWWERROR_CANT_CONNECT_HOST)
					|| error.Contains(WWWERROR_CANT_RESOLVE_SERVER) || error.Contains(WWWERROR_CANT_REACH_NETWORK))
				{
					GotResponse(RESULT_CODE.FAIL_CANT_REACH_SERVER, null);
				}
				else if(error.Contains(WWWERROR_500_INTERNAL_SERVER))
				{
					GotResponse(RESULT_CODE.FAIL_WWW_500, null);
				}
				else
				{
					GotResponse(RESULT_CODE.FAIL_WWWERROR, null);
				}
				yield break;
			}

			if(string.IsNullOrEmpty(text))
			{
				GotResponse(RESULT_CODE.FAIL_WWWERROR_NOTEXT, null);
				yield break;
			}

			ZENTATROLogger.Log("Response " + FuncID + ": " + text, null, ZENTATROLogger.LEVEL.NORMAL, 1);

			// The result code is a RESULT_CODE name or number. The full data reply carries its rows
			// grouped in arrays, which ParseAllDataResponse joins into one.
			RESULT_CODE resultCode;
			JsonData response;
			try
			{
				resultCode = ClientNetwork.ResultStringToResultCode(ParseAllDataCommon(text)["common"]["result"].ToString());

				JsonData parsed = (FuncID == FUNC_ID.FN_ID_GET_ALLDATA) ? ParseAllDataResponse(text) : ParseDataResponse(text);
				response = (parsed != null && parsed.ContainsKey("response")) ? parsed["response"] : null;
			}
			catch(System.Exception e)
			{
				// A reply that isn't this envelope counts as a WWW error.
				ZENTATROLogger.Log("Can't read the reply for " + FuncID + ": " + e.Message, ZENTATROLogger.LEVEL.ERROR);
				GotResponse(RESULT_CODE.FAIL_WWWERROR, null);
				yield break;
			}

			GotResponse(resultCode, response);
		}

		private void GotResponse(RESULT_CODE resultCode, JsonData response)
		{
			myResultCode = resultCode;
			myResponse = response;
			GotServerResponse = true;
		}
	}
}
