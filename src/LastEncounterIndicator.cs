/*
 * Holds a portrait sprite reference assigned in the editor.
 */
using UnityEngine;

public class LastEncounterIndicator : MonoBehaviour 
{
	public UISprite henchPortrait;

	public LastEncounterIndicator()
	{
	}
}
