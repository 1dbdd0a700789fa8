/// <summary>
/// Kind of video ad zone; None means no zone.
/// </summary>
public enum ADCVideoZoneType
{
    None,
    Interstitial,
    V4VC
}
