/// <summary>
/// Two capture modes, thumbnail and full-size photo, with explicit values 0 and 1.
/// </summary>
public enum AN_CameraCaptureType {
	Thumbnail = 0,
	FullSizePhoto = 1
}
