using UnityEngine;

namespace FiniteStateMachine
{
    /// <summary>
    /// A state of the machine, known by the name of its type: FSMManager.SetState("Tutorial_1001_01")
    /// enters the registered state of that class. The client passed in is the FSMClient the state
    /// runs for; the event methods' answer true lets the caller go on with the event.
    /// </summary>
    public abstract class TypedFiniteState
    {
        public abstract void StartState(object client);

        public abstract void ExecuteState(object client);

        public abstract void EndState(object client);

        public abstract bool OnEvent(object client, object param, object sender);

        public abstract bool OnGUIEvent(object client, object param, object sender);

        public abstract bool OnNetworkEvent(object client, object param);

        public abstract bool OnMouseEvent(object client, EventType param);
    }
}
