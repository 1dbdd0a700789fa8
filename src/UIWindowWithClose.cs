/// <summary>
/// The message box that also has a close button (the window "UIMessageboxWithClose"). It is set
/// and opened as UIMessagebox is; the close button is neither yes nor no, so it closes the box
/// without calling back.
/// </summary>
public class UIWindowWithClose : UIMessagebox
{
}
