namespace FiniteStateMachine
{
    /// <summary>
    /// What the machine runs its states for: it keeps the client's current and previous state, and
    /// the states time themselves with PassedTime.
    /// </summary>
    public interface FSMClient
    {
        TypedFiniteState CurrentState { get; set; }

        TypedFiniteState PreviousState { get; set; }

        float PassedTime { get; set; }
    }
}
