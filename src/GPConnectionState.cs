/// <summary>
/// Four connection states in order, from unconfigured at 0 to connected at 3.
/// </summary>
public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}
