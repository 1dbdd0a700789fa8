/*
 * Animates a vertical slot reel of sprites that stops with a bomb sprite resting just below y = 0.
 * setBombData fills the reel with random atlas sprites and puts the bomb sprite in one random
 * slot. IEnumStartAnimation then scrolls and slows the reel until that slot stops; isCompelete is
 * false while it runs, and getBombIndex names the bomb slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Slotmachine : MonoBehaviour {
	private const int ITEM_NUMBER = 5;
	
	float DEFAULT_SPEED = 1000f;
	float SPEED = 1000f;
	float SLOTLOOPTIME = 2.7f;
	float myEndPosY = -85f;
	float myInterval = 70f;

	bool myIsCompelete = true;
	
	int myBombIndex = 1;
	
	public  UISprite[] 	slotItem;	
	private BetterList<string> myAtlasBetterList;
	private BombData 	mySelectedBombData;
	private UIPanel myPanel = null;
	private float myLoopingTime = 0f;

	public int getBombIndex
	{
		get { return this.myBombIndex; }
	}
	
	public bool isCompelete
	{
		get { return this.myIsCompelete; }
	}
	
	void Awake()
	{
		if(myPanel == null){
			myPanel = gameObject.GetComponent<UIPanel>();
		}
		
		if(myAtlasBetterList == null){
			myAtlasBetterList =new BetterList<string>();
		}
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(SettingBombIconAtlas());
		
		myIsCompelete = true;
	}

	private IEnumerator SettingBombIconAtlas()
	{
		UIAtlas bombIconAtlas = AssetBundleManager.Singleton.GetUIAtlas ("bomb_");
		
		for (int i = 0; i<ITEM_NUMBER; i++)
		{
			slotItem[i].atlas = bombIconAtlas;
		}

		myAtlasBetterList = slotItem[0].atlas.GetListOfSprites ();
		
		slotItem[0].spriteName = myAtlasBetterList [0];
		slotItem[1].spriteName = "bomb_random";
		slotItem[2].spriteName = myAtlasBetterList [0];
		slotItem[3].spriteName = myAtlasBetterList [0];
		slotItem[4].spriteName = myAtlasBetterList [0];
		
		yield break;
	}
	
	public void Init()
	{
		if(myAtlasBetterList == null){
			myAtlasBetterList =new BetterList<string>();
		}
		
		// This reads slotItem[0].atlas, so it needs the atlas that SettingBombIconAtlas assigns in
		// Start.
		myAtlasBetterList = slotItem[0].atlas.GetListOfSprites ();
		
		for (int i = 0; i<slotItem.Length; i++)
			slotItem[i].spriteName = myAtlasBetterList[0];
		
		slotItem[1].spriteName = "bomb_random";
	}
	
	public IEnumerator IEnumStartAnimation()
	{
		myIsCompelete = false;
		while(true)
		{
			// The step uses the fixed timestep rather than frame time, so each frame moves the
			// reel by the same amount at a given SPEED.
			float decreasePos = Time.fixedDeltaTime * SPEED;

			for (int i = 0; i < slotItem.Length; i++)
			{
				float posY = slotItem[i].gameObject.transform.localPosition.y - decreasePos;
				Vector3 vecMove = new Vector3(2f, posY, 0f);
				slotItem[i].gameObject.transform.localPosition = vecMove;

				if (slotItem[i].gameObject.transform.localPosition.y <= myEndPosY)
				{
					// Moving an item above the one before it in the array, or above the last one
					// for index 0, keeps the items as a gapless ring spaced myInterval apart.
					int seeIndex = 0;
					if (i == 0)
						seeIndex = slotItem.Length - 1;
					else
						seeIndex = i - 1;	
	
					float pos = slotItem[seeIndex].gameObject.transform.localPosition.y + myInterval;
					slotItem[i].gameObject.transform.localPosition = new Vector3(-2, pos, 0);
				}
			}
		
			yield return new WaitForEndOfFrame();
			
			myLoopingTime += Time.fixedDeltaTime;
			
			// After SLOTLOOPTIME of accumulated steps, the reel stops once the bomb slot is
			// strictly between -2 and 0, and until then it slows by a truncated fixedDeltaTime *
			// (200 - 25 * index) per frame. Before that point it slows by fixedDeltaTime * 300. At
			// a 0.02 timestep this is 6 early and, for index 1, (int)3.5 = 3 late.
			if (myLoopingTime >= SLOTLOOPTIME)
			{
				float itemPosY = slotItem[myBombIndex].gameObject.transform.localPosition.y;
				if (itemPosY < 0 && itemPosY > -2)
				{
					break;
				}
				else
				{
					if (SPEED > 50f){
						SPEED -= (int)(Time.fixedDeltaTime * (200-( 25 * myBombIndex )));
					}
					else{
						SPEED = 50f; // 가장 느린 속도
					}
				}
			}
			else
			{
				if (SPEED > 50f)
					SPEED -= (int)(Time.fixedDeltaTime * 300f);
				else
					SPEED = 50f;
			}
		}
		
		myIsCompelete = true;
		
		yield break;
	}

	public void setBombData(BombData _bombData, float _ClipingendPosY = -85f, float _interval = 70f)
	{
		myEndPosY = _ClipingendPosY;
		myInterval = _interval;
		SPEED = DEFAULT_SPEED;
		myLoopingTime = 0f;
		
		UnityEngine.Random.seed = Environment.TickCount;
		
		int a =0 ,b = 0;

		// Each slot gets a random atlas index from 1 to size - 1. A pick equal to the previous one
		// is redrawn for the same slot, and a pick of bomb_random moves to the entry before it.
		for (int i = 0; i<slotItem.Length; i++)
		{
			b = a;
			a = UnityEngine.Random.Range (1, myAtlasBetterList.size);

			if(a == b)
			{
				i--;
				continue;
			}
			
			// 랜덤을 뽑아서 들어가니까 밥랜덤을 또 뽑지 않도록 예외처리 해준다.
			if(myAtlasBetterList[a].Equals ("bomb_random"))
			{
				--a;
			}

			slotItem[i].spriteName = myAtlasBetterList[a];
		}
		
		mySelectedBombData = _bombData;
		UnityEngine.Random.seed = Environment.TickCount;
		// The bomb slot is drawn from all slots. Its sprite name is built from the bomb's kind and
		// level in lower case, e.g. bomb_fire_2 for kind FIRE and level 2.
		myBombIndex = UnityEngine.Random.Range(0, slotItem.Length);
		slotItem[myBombIndex].spriteName = string.Format("bomb_{0}_{1}", mySelectedBombData.BombKind.ToString().ToLower(), mySelectedBombData.BombLevel.ToString().ToLower());
	}
}
