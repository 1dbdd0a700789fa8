using UnityEngine;

/// <summary>
/// also you can play with the texture's pixel resolution, to match tiling which is currently 8x8. (needs to be the same, tiling in x and y)
/// </summary>
public class UITextureOffset : MonoBehaviour
{
	
	public UITexture uit;
	public float speedX;
	public float speedY;
	private float offsetX;
	private float offsetY;
	
	/// <summary>
	/// Disables the script when no UITexture is present, so LateUpdate does no work on such
	/// objects.
	/// </summary>
	void Start ()
	{
		
		uit = GetComponent("UITexture") as UITexture;
		offsetX = 0;
		offsetY = 0;
		if (!uit) {
			Debug.LogWarning ("UITexture not found for " + gameObject.name);
			enabled = false;
		}
	}
	
	void LateUpdate ()
	{
		if (uit) {
			offsetX += Time.deltaTime * speedX;
			offsetY += Time.deltaTime * speedY;
			// Wrapping by one keeps the offset small while the scroll looks the same, since the
			// texture tiles; only positive overflow wraps, so negative speeds keep growing.
			if (offsetX > 1.0f) {
				offsetX--;
			}
			if (offsetY > 1.0f) {
				offsetY--;
			}
			// The width and height of 8 repeat the texture eight times on each axis.
			uit.uvRect = new Rect (offsetX, offsetY, 8, 8);
			
		}
		
	}
}
