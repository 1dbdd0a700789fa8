using UnityEngine;

namespace FiniteStateMachine
{
    /// <summary>
    /// The state that does nothing. The machine rests in it between tutorials, where it vetoes no
    /// event; every tutorial state derives from it, overriding only what it handles, and refuses
    /// the events it doesn't handle.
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

        private bool IsResting
        {
            get { return GetType() == typeof(EmptyState); }
        }

        public override bool OnEvent(object client, object param, object sender)
        {
            return IsResting;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            return IsResting;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            return IsResting;
        }

        public override bool OnMouseEvent(object client, EventType param)
        {
            return IsResting;
        }
    }
}
