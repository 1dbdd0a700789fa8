/*
 * Builds, in Awake, a lookup from bomb kind to its per-level chain thresholds out of the
 * serialized BombConditionList, so other code can fetch thresholds by BOMB.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-------------------------------------------------------
// 폭탄이 생성되는 조건 (캐릭터에 따라서 부스트 폭탄 조건이 바뀜)
// 부스트 여부, 레벨에 따라서 폭탄이 생성되는 연쇄수가 줄어듬
//-------------------------------------------------------

public class BoostBombCondition : MonoBehaviour {

	[Serializable]
	public class BombCondition {
		public BOMB type;
		/// <summary>
		/// The constructor sizes this array to three, one threshold per level, matching
		/// BOMBLEVEL_COUNT.
		/// </summary>
		public int[] Level_Boost_Condition;

		public BombCondition() {
			type = BOMB.INVALID;
			Level_Boost_Condition = new int[3];
		}
	}
	


	public Dictionary<BOMB, int[]> BombConditionDictionary;


	public List<BombCondition> BombConditionList;

	private const int BOMBLEVEL_COUNT = 3;

	//-------------------------------------------------------
	void Awake()
	{
		if (BombConditionDictionary == null) {
			BombConditionDictionary = new Dictionary<BOMB, int[]>();
		}

		for (int i = 0; i < BombConditionList.Count; i++) {
			// Dictionary.Add throws on a repeated key, so each BOMB kind may appear only once in
			// the list.
			BombConditionDictionary.Add (BombConditionList[i].type, BombConditionList[i].Level_Boost_Condition);
		}
	}

}
