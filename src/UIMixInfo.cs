/*
 * Fills a mixing info panel from one of three data records, and sets an aid's price and bomb icon.
 * Each UpdateMixInfo overload writes the coin cost to the shared cost label, then writes its own
 * goal figures. Any label left unassigned is skipped, so one panel prefab can serve random,
 * formula or evolve mixing. UpdateMixingAids works on its own: it prices the aid from the aid
 * table and points a given sprite at the bomb icon atlas.
 */
using UnityEngine;

public class UIMixInfo : MonoBehaviour
{
	public UILabel label_mixingCost;
	public UILabel random_label_uncommon_Threshhold;
	public UILabel random_label_rare_Threshhold;
	public UILabel formula_label_goalNumber;
	public UILabel evolve_label_goalNumber;
	public UILabel label_aidsCost;

	public MixType _MixType;
	public RandomMixInfo	mixinfo_Random;
	public FormulaMixInfo	mixinfo_Formula;
	public EvolveMixInfo	mixinfo_Evolve;

	public UISprite spriteBombIcon;

	public enum MixType
	{
		INVALID = 0,
		RANDOM_MIX = 1,
		FORMULA_MIX = 2,
		EVOLVE = 3
	}

	/// <summary>
	/// The nested info classes are plain value holders, filled only by their constructors.
	/// </summary>
	public class RandomMixInfo
	{
		public int uncommonThreshHold;
		public int rareThreshHold;
		public int randomMixCost;

		public RandomMixInfo(int UncommonThreshHold, int RareThreshHold, int RandomMixCost)
		{
			uncommonThreshHold = UncommonThreshHold;
			rareThreshHold = RareThreshHold;
			randomMixCost = RandomMixCost;
		}
	}

	public class FormulaMixInfo
	{
		public int totalRunes;
		public int formulaMixCost;
		
		public FormulaMixInfo(int TotalRunes, int FormulaMixCost)
		{
			totalRunes = TotalRunes;
			formulaMixCost = FormulaMixCost;
		}
	}

	public class EvolveMixInfo
	{
		public int totalRunes;
		public int evolveMixCost;
		
		public EvolveMixInfo(int TotalRunes, int EvolveMixCost)
		{
			totalRunes = TotalRunes;
			evolveMixCost = EvolveMixCost;
		}
	}

	void Start ()
	{

	}

	void OnDestroy ()
	{
	}
	
	public void UpdateMixInfo(HenchMixingRateData randomMixData)
	{
		if( this.label_mixingCost != null )
		{
			label_mixingCost.text = randomMixData.CostCoins.ToString();
		}
		
		if( random_label_uncommon_Threshhold != null )
		{
			// The first goal rune number goes to the uncommon label and the second goes to the
			// rare label.
			random_label_uncommon_Threshhold.text = randomMixData.FirstGoalRuneNumber.ToString();
		}
		if( random_label_rare_Threshhold != null )
		{
			random_label_rare_Threshhold.text = randomMixData.SecondGoalRuneNumber.ToString();
		}
	}

	public void UpdateMixInfo(HenchMixingData formulaMixData)
	{
		if( label_mixingCost != null )
		{
			label_mixingCost.text = formulaMixData.CostCoins.ToString();
		}
		
		if ( formula_label_goalNumber != null  )
		{
			// The goal shown is the sum of all connect-rune conditions, so {3, 2, 5} makes the
			// label read 10 and an empty array gives 0.
			int _totalCost = 0;
			for (int i=0; i<formulaMixData.ConditionForConnectRune.Length;i++)
			{
				_totalCost = _totalCost + formulaMixData.ConditionForConnectRune[i];
			}
			
			formula_label_goalNumber.text = _totalCost.ToString();
		}
	}

	public void UpdateMixInfo(HenchEvolutionData evolveData)
	{
		if( label_mixingCost != null )
		{
			label_mixingCost.text = evolveData.CostCoins.ToString();
		}
		
		if ( evolve_label_goalNumber != null  )
		{
			// This sums the conditions the same way as the formula overload, but over the
			// evolution record.
			int _totalCost = 0;
			for (int i=0; i<evolveData.ConditionForConnectRune.Length;i++)
			{
				_totalCost = _totalCost + evolveData.ConditionForConnectRune[i];
			}
			
			evolve_label_goalNumber.text = _totalCost.ToString();
		}
	}
	
	public void UpdateMixingAids(AidData.AidFor aidFor, BombData bomb, MixType _mixType, UISprite _sprite)
	{
		// An aid with a coin price shows it; every other aid shows its gem price.
		label_aidsCost.text = AidDataTable.GetAidCoinPrice(aidFor) > 0 ? 
			AidDataTable.GetAidCoinPrice(aidFor).ToString() : AidDataTable.GetAidGemPrice(aidFor).ToString();

		// The atlas is replaced only when its name differs, so repeated calls skip the asset
		// bundle lookup.
		if(!_sprite.atlas.name.Equals(string.Format("bomb_icons")))
		{
			_sprite.atlas = AssetBundleManager.Singleton.GetUIAtlas(string.Format("bomb_icons"));
		}
		
		if(bomb != null)
		{
			// The name is bomb_, then the lowercased kind, an underscore and the lowercased level;
			// a null bomb falls back to the random bomb icon.
			_sprite.spriteName = string.Format("bomb_" + bomb.BombKind.ToString().ToLower() + "_" + bomb.BombLevel.ToString().ToLower());
			
		}
		else
		{
			_sprite.spriteName = string.Format("bomb_random");
		}
	}
}
