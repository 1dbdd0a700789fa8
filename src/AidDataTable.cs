using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class AidData : DataObject
{
	public enum AidFor{ 
		INVALID,
		AID_FOR_RANDMIX,
		AID_FOR_FORMMIX,
		AID_FOR_EVOLVE,
	}
	public AidFor Kind;
	
	//이 에이드 버튼을 누를때 드는 비용은
	public int CostCoins;
	public int CostGems;
	
	//이 Aid를 눌렀을때 나올수 있는 폭탄(종류)을 리스트로 가지고, 이중에서 아래 확률변수로 1개 뽑음
	public List<BombData> BombList = new List<BombData>();
	public List<int> BombRandomList = new List<int>();
	
	public AidData()
	{
		ID = string.Empty;
		Kind = AidFor.INVALID;
		CostCoins = CostGems = 0;
	}

	public BombData GetBombData(HenchData resultHench = null)
	{
		// Reseeding from the tick count on every call affects all later Unity Random users too;
		// two calls within the same tick roll the same value.
		UnityEngine.Random.seed = System.Environment.TickCount;
		
		// Yields 1..100, so the rates are percentages; if BombRandomList sums below 100 a high
		// roll falls through and null is returned.
		int randValue = UnityEngine.Random.Range(1,101);
		int totalRate = 0;
		for(int i = 0; i < BombRandomList.Count; i++)
		{
			totalRate += BombRandomList[i];
			
			// Cumulative pick: rates 30,70 give bomb 0 for rolls 1-30 and bomb 1 for 31-100.
			if( randValue <= totalRate ){
				//eaidForRandmix처럼 6원소 랜덤인 경우
				if(Kind == AidFor.AID_FOR_RANDMIX)
				{
					//Random.Range(1,7)에서 7은 나오지 않음 주의!
					BombList[i].RuneType = (SkillData.RuneType)UnityEngine.Random.Range(1, 7);
				}
				//e.g. TEAMUP UI처럼 eaidFormMix이 resultHench 결과에 따라 특정원소가 나와야 하는 경우
				else
				{
					// With no resultHench the rune comes from HenchRace.INVALID.
					BombList[i].RuneType = HenchData.HenchRaceToRuneType( (resultHench != null) ? resultHench.Race : HenchData.HenchRace.INVALID );
				}

				// The shared BombData instance from the table is returned with its RuneType
				// overwritten, so an earlier caller's bomb changes on the next roll.
				return BombList[i];
			}
		}
		
		return null;
	}
	
	public override string ToString ()
	{
		// This value is overwritten on the next line, so the type name never appears.
		string result = GetType() + "////////////";

		result = "\nID:" + ID + "\nBomb Kind Num:" + BombList.Count + " CostCoins:" + CostCoins + " CostGems:" + CostGems;
		return result;
		
	}
}

public class AidDataTable : DataTable<string, AidData>, JaltaTo.ILoadDataForJson
{
	static AidDataTable mySingleton;
	
	public AidDataTable()
	{
		mySingleton = this;
	}
	
	public static AidDataTable Singleton
	{
		get {
			return mySingleton;
		}
	}
	
	~AidDataTable()
	{
		Clear();
		
		if (mySingleton == this)
		{
			mySingleton = null;
		}
	}
	
	public bool IsForSameData(LitJson.JsonData jsonData, LitJson.JsonData storedJsonData)
	{
		//더 이상 서버에서 내려온 파일 데이터 안 들어옴
		return false;
	}

	public virtual DataObject LoadData(LitJson.JsonData jsonData, LitJson.JsonData storedJsonData = null)
	{
		// Throws if aidKind is missing or not an AidFor name after upper-casing.
		AidData.AidFor kind = (AidData.AidFor)((int)System.Enum.Parse(typeof(AidData.AidFor), ((string)jsonData["aidKind"]).ToUpper() ) );
		
		string name = kind.ToString();//AIDFOR_RANDMIX처럼 확장할때를 대비해서 string을 쓰는것
		
		AidData data = null;
		// Each JSON row adds one bomb and its rate to the AidData for its kind, so several rows
		// per kind build the weighted list.
		if(!myDataTable.ContainsKey(name))
		{
			data = new AidData();
		}
		else
		{
			data = myDataTable[name];
		}
		
		data.Kind = kind;
		data.ID = name;
		data.CostCoins = (System.Int32)jsonData["costCoin"];
		data.CostGems = (System.Int32)jsonData["costGem"];
		
		// BombRandomList and BombList are appended together and must stay index-aligned.
		data.BombRandomList.Add((System.Int32)jsonData["rate"]);
		
		//bombType을 "_"에 대해 split하여 앞에거는 BOMB, 뒤에거는 BOMB LEVEL로 분리
		string[] splitText = ((string)jsonData["bombType"]).Split('_');
		// Expects "TYPE_LEVEL"; a bombType without "_" throws on splitText[1].
		BOMB type = (BOMB)((int)System.Enum.Parse(typeof(BOMB), splitText[0] ) );
		BOMB_LEVEL level = (BOMB_LEVEL)((int)System.Enum.Parse(typeof(BOMB_LEVEL), splitText[1] ) );
		
		BombData addData = new BombData(type, level, (Int32)jsonData["runeCond"]); 
		data.BombList.Add(addData);
		
		Add(name, data);
		
		return data;
	}

	public int GetAidCostCoin(AidData.AidFor aidKind)
	{
		// Find result is used without a null check, so an unloaded kind fails here.
		AidData data = Find(aidKind.ToString());
		
		return data.CostCoins;
	}

	public int GetAidCostGem(AidData.AidFor aidKind)
	{
		AidData data = Find(aidKind.ToString());
		
		return data.CostGems;
	}
	
	public BombData GetAidBomb(AidData.AidFor aidKind, HenchData resultHench = null)
	{
		AidData data = Find( aidKind.ToString() );
		
		BombData returnBomb = data.GetBombData(resultHench);
		
		return returnBomb;
	}
	
	/// <summary>
	/// Fixed prices, independent of the CostCoins and CostGems loaded from JSON.
	/// </summary>
	public static int GetAidCoinPrice(AidData.AidFor aidFor)
	{
		if(aidFor == AidData.AidFor.AID_FOR_RANDMIX) //RANDMIX UI에 적용
		{
			return 500;
		}
		else if(aidFor == AidData.AidFor.AID_FOR_EVOLVE) //FUSION UI에 적용
		{
			return 0;
		}
		else if(aidFor == AidData.AidFor.AID_FOR_FORMMIX) //FUSION UI에 적용
		{
			return 0;
		}
		
		return 0;
	}
	
	public static int GetAidGemPrice(AidData.AidFor aidFor)
	{
		if(aidFor == AidData.AidFor.AID_FOR_RANDMIX) //RANDMIX UI에 적용
		{
			return 0;
		}
		else if(aidFor == AidData.AidFor.AID_FOR_EVOLVE) //FUSION UI에 적용
		{
			return 5;
		}
		else if(aidFor == AidData.AidFor.AID_FOR_FORMMIX) //FUSION UI에 적용
		{
			return 5;
		}
		
		return 0;
	}
}
