using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// A request kept while the network was unreachable, sent again once the version check
	/// succeeds.
	/// </summary>
	public class ReservedNetworkCall
	{
		public FUNC_ID	FuncID;
		public NCaller	Input;
		public bool		CallRightNow;
	}
}
