using UnityEngine;

namespace FiniteStateMachine
{
    /// <summary>
    /// The state that does nothing. The machine rests in it between tutorials; every tutorial state
    /// derives from it, overriding only the events it takes or refuses, and lets the others through.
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
            return true;
        }

        public override bool OnGUIEvent(object client, object param, object sender)
        {
            return true;
        }

        public override bool OnNetworkEvent(object client, object param)
        {
            return true;
        }

        public override bool OnMouseEvent(object client, EventType param)
        {
            return true;
        }
    }
}
