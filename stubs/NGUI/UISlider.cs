// Stand-in for NGUI's UISlider, written from the game's calls: a progress bar the game also uses
// as a slider (its value and onChange come from UIProgressBar).
public class UISlider : UIProgressBar
{
}
