using UnityEngine;
using JaltaTo;

public partial class NetworkComm : MonoBehaviour, NetworkCaller
{
	/// <summary>
	/// The account the server already links to the login's service platform ID.
	/// </summary>
	public class OtherAccountInfo
	{
		public string	ID;
		public string	Name;
		public int		Level;
		// Whether that account has chosen its default hench.
		public bool		WithHench;
	}
}
