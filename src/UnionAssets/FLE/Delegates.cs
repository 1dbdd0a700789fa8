/*
 * Callback signatures: one takes no arguments, the other receives a CEvent.
 */
namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();

	public delegate void DataEventHandlerFunction(CEvent e);
}
