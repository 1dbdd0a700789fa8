/*
 * Plays a sprite-sheet animation by pointing the material's texture offset and scale at one tile
 * of an _uvTieX by _uvTieY grid. It advances _fps tiles per second since level load and wraps
 * after the last tile.
 */
using UnityEngine;

public class SpriteSheet : MonoBehaviour
{
	public int _uvTieX = 8;
	public int _uvTieY = 1;
	public int _fps = 30;
		
	Vector2 _size;
	int _lastIndex = -1;
	
	Renderer _myRenderer;
	
	// Use this for initialization
	void Start ()
	{
		_size = new Vector2(1.0f / _uvTieX, 1.0f / _uvTieY);
		_myRenderer = renderer;
		
		if (_myRenderer == null)
			enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{				
		int index = (int)(Time.timeSinceLevelLoad * _fps) % (_uvTieX * _uvTieY);
		if (index == _lastIndex) return;
		
		int x = index % _uvTieX;
		int y = index / _uvTieX;
		
		// Tiles count left to right from the top row, so y is flipped; with 8x1 tiles, index 3
		// gives offset (0.375, 0).
		Vector2 offset = new Vector2(x * _size.x, 1.0f - _size.y - y * _size.y);
		
		_myRenderer.material.SetTextureOffset("_MainTex", offset);
		_myRenderer.material.SetTextureScale("_MainTex", _size);
		
		_lastIndex = index;
	}
}
