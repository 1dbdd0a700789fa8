namespace JaltaTo
{
    /// <summary>
    /// The device kind sent at login. Zero is left for an unset value.
    /// </summary>
    public enum DevicePlatform
    {
        ANDROID = 1
    }
}
