/*
 * Shows two digits by naming each sprite img_label_ plus its digit, so 7 gives img_label_7, then
 * resizing it pixel-perfect.
 */
using UnityEngine;

public class ComboEffect : MonoBehaviour {
	public UISprite first_digit;
	public UISprite ten_digit;

	public void setInfo (int _first_digit, int _ten_digit)
	{
		first_digit.spriteName = string.Format("img_label_{0}", _first_digit);
		first_digit.MakePixelPerfect();

		ten_digit.spriteName = string.Format("img_label_{0}", _ten_digit);
		ten_digit.MakePixelPerfect();
	}
}
