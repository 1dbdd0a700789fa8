using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of state types put on the same GameObject as an FSM client. The client sorts its setters
/// with Comparer, calls Set so each one lists its types in TypesToRegister, and then FeedState
/// gives the client one new state of every listed type.
/// </summary>
public class TypedFiniteStateSetter : MonoBehaviour
{
    /// <summary>
    /// Setters register in ascending SetOrder.
    /// </summary>
    public int SetOrder = 0;

    protected List<Type> TypesToRegister = null;

    public static int Comparer(TypedFiniteStateSetter x, TypedFiniteStateSetter y)
    {
        return x.SetOrder.CompareTo(y.SetOrder);
    }

    /// <summary>
    /// Starts an empty list; a derived setter adds its types after calling this.
    /// </summary>
    public virtual void Set()
    {
        TypesToRegister = new List<Type>();
    }

    public void FeedState(FiniteStateMachine.FSMManager manager, FiniteStateMachine.FSMClient client)
    {
        if (TypesToRegister == null)
        {
            return;
        }

        for (int i = 0; i < TypesToRegister.Count; i++)
        {
            manager.AddState(client, (FiniteStateMachine.TypedFiniteState)Activator.CreateInstance(TypesToRegister[i]));
        }
    }
}
