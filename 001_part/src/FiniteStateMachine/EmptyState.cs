using UnityEngine;

namespace FiniteStateMachine
{
    /// <summary>
    /// The state that does nothing and takes no event. The machine rests in it between tutorials,
    /// and every tutorial state derives from it, overriding only what it handles.
    /// </summary>
    public class EmptyState : TypedFiniteState
    {
        public const string EMPTY_STATE_TYPENAME = "EmptyState";

        public override void StartState(object client)
        {
        }

        public override void ExecuteState(object client)
        {
        }

        public override void EndState(object client)
        {
        }

        public override bool OnEvent(object client, object param, object sender)
        {
            return false;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            return false;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            return false;
        }

        public override bool OnMouseEvent(object client, EventType param)
        {
            return false;
        }
    }
}
