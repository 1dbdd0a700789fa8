using System.Collections.Generic;
using UnityEngine;

namespace FiniteStateMachine
{
    /// <summary>
    /// Runs the states of every client. Each client has its own states, registered by their type
    /// names through TypedFiniteStateSetter.FeedState; SetState moves the client from one to the
    /// next, and ExecuteState and the events go to the client's current state.
    /// </summary>
    public class FSMManager
    {
        private static FSMManager mySingleton = null;

        private Dictionary<FSMClient, Dictionary<string, TypedFiniteState>> myStates =
            new Dictionary<FSMClient, Dictionary<string, TypedFiniteState>>();

        // The clients whose current state has been set and not started yet, each with the frame
        // it was set in.
        private Dictionary<FSMClient, int> myStatesToStart = new Dictionary<FSMClient, int>();

        public static FSMManager Singleton
        {
            get
            {
                if (mySingleton == null)
                {
                    mySingleton = new FSMManager();
                }
                return mySingleton;
            }
        }

        /// <summary>
        /// A state registered again under the same type name replaces the earlier one, so feeding
        /// a client anew gives it fresh states.
        /// </summary>
        public void AddState(FSMClient client, TypedFiniteState state)
        {
            if (!myStates.ContainsKey(client))
            {
                myStates[client] = new Dictionary<string, TypedFiniteState>();
            }
            myStates[client][state.GetType().Name] = state;
        }

        public bool ContainsState(string stateName, FSMClient client)
        {
            return FindState(stateName, client) != null;
        }

        /// <summary>
        /// Ends the current state and makes the named one current; it starts on the client's first
        /// ExecuteState in a later frame, once what set it and the rest of that frame have run (a
        /// battle's TurnManager sets the puzzle tutorial's state and makes itself the battle's at
        /// the end of the frame), so a StartState that sets another state moves on from it a frame
        /// later. A state replaced before it started is not ended. An unknown name is logged and
        /// the client stays where it is.
        /// </summary>
        public void SetState(FSMClient client, string stateName)
        {
            TypedFiniteState nextState = FindState(stateName, client);
            if (nextState == null)
            {
                ZENTATROLogger.Log("State named " + stateName + " is not registered", ZENTATROLogger.LEVEL.ERROR);
                return;
            }

            TypedFiniteState lastState = client.CurrentState;
            if (lastState != null && !myStatesToStart.ContainsKey(client))
            {
                lastState.EndState(client);
            }

            client.PreviousState = lastState;
            client.CurrentState = nextState;
            myStatesToStart[client] = Time.frameCount;
        }

        public void ExecuteState(FSMClient client)
        {
            int setInFrame;
            if (myStatesToStart.TryGetValue(client, out setInFrame))
            {
                if (setInFrame != Time.frameCount)
                {
                    myStatesToStart.Remove(client);
                    client.CurrentState.StartState(client);
                }
            }
            else if (client.CurrentState != null)
            {
                client.CurrentState.ExecuteState(client);
            }
        }

        /// <summary>
        /// The events go to the client's current state, whose answer true lets the caller go on;
        /// a client with no state vetoes nothing.
        /// </summary>
        public bool OnEvent(FSMClient client, object param, object sender)
        {
            return client.CurrentState == null || client.CurrentState.OnEvent(client, param, sender);
        }

        public bool OnGUIEvent(FSMClient client, object param, object sender)
        {
            return client.CurrentState == null || client.CurrentState.OnGUIEvent(client, param, sender);
        }

        public bool OnNetworkEvent(FSMClient client, object param)
        {
            return client.CurrentState == null || client.CurrentState.OnNetworkEvent(client, param);
        }

        public bool OnMouseEvent(FSMClient client, EventType param)
        {
            return client.CurrentState == null || client.CurrentState.OnMouseEvent(client, param);
        }

        private TypedFiniteState FindState(string stateName, FSMClient client)
        {
            Dictionary<string, TypedFiniteState> states;
            TypedFiniteState state;
            if (stateName == null || !myStates.TryGetValue(client, out states) || !states.TryGetValue(stateName, out state))
            {
                return null;
            }
            return state;
        }
    }
}
