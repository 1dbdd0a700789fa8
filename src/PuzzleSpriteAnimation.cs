/*
 * Plays a frame animation on a UISprite by cycling through a sorted list of sprite names. The
 * names come either from atlas sprites that share a prefix or from an explicit array. Each frame
 * shows for SPRITE_DELAY seconds, and the sprite stays hidden for TIME seconds between passes.
 * Start finds a PuzzleManager three parents up and a Rune two parents up. Update reads both every
 * frame and hides the sprite while the manager holds hits in its NOTHING state, or while the rune
 * is not flashing, unless isWillBeBomb is set. SetCount caps playback at a number of frame
 * advances.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(UISprite))]
public class PuzzleSpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// The hidden pause before each pass, copied into time on rebuild and after every completed
	/// pass; framesPerSecond reads and writes this same value.
	/// </summary>
	public float TIME =1.0f;
	public float SPRITE_DELAY =0.1f;
	public string Prefix = string.Empty;
	public bool Loop = true;
	public bool isWillBeBomb = false;

	
	UISprite mSprite;
	bool mActive = true;
	float time;
	float delay;
	int mIndex = 0;
	bool IsChanging = false;

	List<string> mSpriteNames = new List<string>();
	bool IsCounting;
	int nEffectCount;
	public bool IsBombExplosionEffect = false;

	PuzzleManager puzzleManager;
	Rune rune;
	
	public int frames { get { return mSpriteNames.Count; } }
	public float framesPerSecond { get { return TIME; } set { TIME = value; } }
	/// <summary>
	/// The list is rebuilt only when the prefix really changes, so assigning the current prefix
	/// keeps the existing list and timers.
	/// </summary>
	public string namePrefix { get { return Prefix; } set { if (Prefix != value) { Prefix = value; RebuildSpriteList(); } } }
	public bool loop	{ get { return Loop; } set { Loop = value; } }
	public bool isPlaying	{ get { return mActive; } }

	void Start ()
	{

		if (puzzleManager == null) {
			puzzleManager = gameObject.transform.parent.parent.parent.GetComponent<PuzzleManager> ();
		}
		if (rune == null) {
			rune = gameObject.transform.parent.gameObject.transform.parent.GetComponent<Rune>();
		}

		// Effects flagged this way get their frames when a caller later sets namePrefix, so the
		// atlas scan is skipped here.
		if (!IsBombExplosionEffect) {
			RebuildSpriteList ();
		}
	}

	public float SetTime {
		get {
			return time; 
		}
		set {
			time = value;
		}
	}

	public float SetDelay {
		get {
			return delay; 
		}
		set {
			delay = value;
		}
	}

	public string getSpriteName {
		get {
			return mSprite.spriteName;
		}
	}
	void Update ()
	{
		if(puzzleManager != null && puzzleManager.hitObj.Count > 0 && puzzleManager.CurPuzzleState == PuzzleManager.PUZZLESTATE.NOTHING && !isWillBeBomb)
		{
			mSprite.enabled = false;
			return;
		}
		
		if(!rune.IsFlash && !isWillBeBomb)
		{
			mSprite.enabled = false;
			return;
		}

		if (IsChanging) {
			return;		
		}
		// Once the counted advances are used up, playback halts on whatever frame is showing.
		if (IsCounting) {
			if(nEffectCount <= 0)	mActive = false;
		}
		
		// Example with TIME 1, SPRITE_DELAY 0.1 and 5 frames: the sprite is hidden for about 1s,
		// then the index advances every 0.1s. After the last frame it wraps to 0, hides unless
		// isWillBeBomb is set, resets time to 1, and mActive takes loop, so a single pass stops
		// here.
		if (mActive && mSpriteNames.Count > 1 && Application.isPlaying) {
			if(time <= 0)
			{
				mSprite.enabled = true;
				if(delay <= 0){
					if (++mIndex >= mSpriteNames.Count)
					{
						if(!isWillBeBomb) mSprite.enabled = false;
						
						mIndex = 0;
						mActive = loop;
						time = TIME;
					}
					
					
					// A non-looping wrap skips this block, leaving the last frame's name on the
					// sprite.
					if (mActive)
					{
						if(IsCounting)	nEffectCount--;
						mSprite.spriteName = mSpriteNames[mIndex];
						delay = SPRITE_DELAY;
					}
				}else{
					delay -= Time.deltaTime;
				}
			}else{
				mSprite.enabled = false;
				time -= Time.deltaTime;
			}	
		}
	}
	
	void RebuildSpriteList ()
	{
		IsChanging = true;
		if (mSprite == null ) mSprite = GetComponent<UISprite>();
		mSprite.enabled = false;
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			List<UISpriteData> sprites = mSprite.atlas.spriteList;
			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UISpriteData sd = sprites[i];
				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(Prefix) || sd.name.StartsWith(Prefix))
					mSpriteNames.Add(sd.name);
			}
			// Frames play in string order, so numbered suffixes only line up when they have the
			// same digit count.
			mSpriteNames.Sort();
		}
		
		time = TIME;
		delay = SPRITE_DELAY;
		mIndex = 0;
		// Rebuilding always turns looping back on, so a caller wanting one pass must set loop
		// after namePrefix.
		Loop = true;
		IsChanging = false;
	}

	public void RebuildSpriteList (string[] _spriteNames)
	{
		IsChanging = true;
		if (mSprite == null ) mSprite = GetComponent<UISprite>();
		mSprite.enabled = false;
		mSpriteNames.Clear();
		// Without an atlas the list stays empty, and Update never animates because it needs more
		// than one frame.
		if (mSprite != null && mSprite.atlas != null)
		{
			for (int i = 0; i < _spriteNames.Length; ++i)
			{
				mSpriteNames.Add( _spriteNames[i] );
			}
		}
		
		time = TIME;
		delay = SPRITE_DELAY;
		mIndex = 0;
		Loop = true;
		IsChanging = false;
	}
	

	/// <summary>
	/// Reset the animation to the beginning.
	/// </summary>
	public void Reset ()
	{
		mActive = true;
		mIndex = 0;
		// Only the frame and active state are reset; time and delay keep their current values.
		if ( mSprite != null && mSpriteNames.Count > 0)
		{
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	/// <summary>
	/// Every frame advance lowers the count, and Update deactivates at zero or below; nothing here
	/// turns counting off again.
	/// </summary>
	public void SetCount(int _nCount)
	{
		IsCounting = true;
		nEffectCount = _nCount;
	}
}
