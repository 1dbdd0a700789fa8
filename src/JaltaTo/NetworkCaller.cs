namespace JaltaTo
{
    /// <summary>
    /// Whoever sends a request through ClientNetwork gets its reply here: the handler in
    /// NetworkComm that read the reply calls exactly one of the two.
    /// </summary>
    public interface NetworkCaller
    {
        // param carries what the handler built from the reply, or null when there is nothing.
        void OnSuccessfulCall(FUNC_ID funcID, object param = null);

        // INVALID means no code was given.
        void OnFailedCall(FUNC_ID funcID, RESULT_CODE resultCode = RESULT_CODE.INVALID);
    }
}
