/*
 * Fills one store list slot's label and sprite widgets from a StoreData record. setItem picks name
 * and description text by product type, a single marker by sale, hot and new priority, and a price
 * from the first positive cost field. It hands that price to one of the CalculatePrice overloads,
 * which write the cost labels and show or hide the sale object. setRewardItem fills the same
 * widgets for a reward entry with a fixed cost text. Both fills reset the price and sold-out
 * objects first, since a slot keeps whatever an earlier fill left unless it is overwritten.
 */
using UnityEngine;

public class UIButtonItemSlot : MonoBehaviour 
{
	/// <summary>
	/// Set from the data on each fill; the type decides which text, content image and price path
	/// setItem takes.
	/// </summary>
	public StoreData.ProductType		itemType;
	public UILabel 						item_name;
	public UILabel 						item_explanation;
	public UILabel 						item_cost;
	public UISprite 					item_image;
	public UISprite						item_Contentsimage;
	
	public UISprite						sprite_costkind;
	public UISprite						sprite_mark;
	
	public GameObject sale;
	public UILabel label_saleCost;
	public UISprite sprite_saleCostKind;
	
	public GameObject itemPriceObj;
	public GameObject soldOutObj;
	
	/// <summary>
	/// ID and NotificationID record what the slot currently shows; setItem sets NotificationID to
	/// null so a slot reused after a reward no longer carries one.
	/// </summary>
	public string ID;
	public string NotificationID;
	
	#region Setting
	/// <summary>
	/// Fills the slot for a store item; a null item leaves every widget as it was. Price and
	/// sold-out objects are reset first because slots are reused and an earlier FORMULA item may have
	/// hidden the price.
	/// </summary>
	public void setItem(StoreData _itemData)
	{
		if (_itemData == null)
			return;
		
		UIWindow.ShowParentObject(itemPriceObj, true);
		UIWindow.ShowParentObject(soldOutObj, false);
		
		ID = _itemData.ID;
		NotificationID = null;
		itemType = _itemData.Type;

		// FREE_GEM returns early: it puts a localized label in the cost field, blanks name and
		// explanation, and hides the marker and sale object. It never reaches the content image or
		// price code, so those keep their earlier sprites.
		if (itemType == StoreData.ProductType.FREE_GEM)
		{
			item_cost.text = LocalizeUILabel.Get("LABEL_STORE_FREEGEMS", "UI_LABEL");
			item_name.text = string.Empty;
			item_explanation.text = string.Empty;
			
			sprite_saleCostKind.spriteName = "icon_gem";
			sprite_costkind.spriteName = "icon_gem";
			item_image.spriteName = _itemData.IconName;
			
			UIWindow.ShowParentObject(sprite_mark.gameObject, false);
			UIWindow.ShowParentObject(sale, false);	

			return;
		}
		
		// For GEM and COIN the localized name and description are used as format strings with the
		// reward amount as argument 0, so a template "{0} Gems" with RewardGem 100 would read "100
		// Gems".
		if (itemType == StoreData.ProductType.GEM)
		{
			item_name.text = string.Format(LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_NAME),
			                               _itemData.RewardGem);
			item_explanation.text = string.Format(
				LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_DESCRIPTION),
				_itemData.RewardGem);
		}
		else if (itemType == StoreData.ProductType.COIN)
		{
			item_name.text = string.Format(LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_NAME),
			                               _itemData.RewardCoin);
			item_explanation.text = string.Format(
				LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_DESCRIPTION),
				_itemData.RewardCoin);
		}
		else
		{
			item_name.text = LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_NAME);
			item_explanation.text = LocalizeUILabel.Get(_itemData.ID, STRING_TABLE.STORE_DESCRIPTION);
		}
		item_image.spriteName = _itemData.IconName;
		
		// The content image is chosen by type; every type other than FORMULA and HENCHBOX gets the
		// neutral sprite.
		if (itemType == StoreData.ProductType.FORMULA)
		{
			// A FORMULA item that can no longer be bought shows the sold-out object and disables its
			// button. Nothing here turns the button back on, so a reused slot stays disabled.
			if (StoreDataTable.Singleton.Find(_itemData.ID).CanPurchase == false)
			{
				UIWindow.ShowParentObject(itemPriceObj, false);
				UIWindow.ShowParentObject(soldOutObj, true);
				
				gameObject.GetComponent<UIButton>().enabled = false;
			}
			item_Contentsimage.spriteName = "icon_formulaScroll";
		}
		else if (itemType == StoreData.ProductType.HENCHBOX)
		{
			item_Contentsimage.spriteName = "icon_hench";
		}
		else
		{
			item_Contentsimage.spriteName = "img_advantage_neutral";
		}
		
		// sale 해시태그 처리
		if (_itemData.IsOnSale == true)
		{
			// At most one marker shows: sale wins over hot and hot over new, and with none set the
			// marker is hidden.
			sprite_mark.spriteName = "img_smallSaleLabel1_red";
			UIWindow.ShowParentObject(sprite_mark.gameObject, true);
		}
		else if (_itemData.IsHot == true)
		{
			sprite_mark.spriteName = "img_hotLabel1_yellow";
			UIWindow.ShowParentObject(sprite_mark.gameObject, true);
		}
		else if (_itemData.IsNew == true)
		{
			sprite_mark.spriteName = "img_newLabel1_blue";
			UIWindow.ShowParentObject(sprite_mark.gameObject, true);
		}
		else
		{
			UIWindow.ShowParentObject(sprite_mark.gameObject, false);
		}
		
		// 가격 처리
		float price = 0;
		// GEM items are priced in real money: the already localized price string goes to the
		// string overload, with the real-money icon on both cost sprites.
		if (itemType == StoreData.ProductType.GEM)
		{
			CalculatePrice(_itemData.IsOnSale, _itemData.localizationPrice, _itemData.SalePercentageInfo, "{0}");
			
			sprite_saleCostKind.spriteName = "icon_realmoney";
			sprite_costkind.spriteName = "icon_realmoney";
		}
		else
		{
			// Other types take the first positive cost in the order coin, gem, real money, social
			// point, and on sale the Sale field of that currency replaces it. With CostCoin 0,
			// CostGem 50, SaleCostGem 40 and on sale, item_cost shows 40, label_saleCost shows
			// SalePercentageInfo, and both icons are gems. If all four costs are 0 no branch runs,
			// so the cost label, icons and sale object keep what an earlier fill left.
			if (_itemData.CostCoin > 0)
			{
				price = _itemData.IsOnSale == false ? _itemData.CostCoin : _itemData.SaleCostCoin;
				CalculatePrice(_itemData.IsOnSale, price, _itemData.SalePercentageInfo, "{0}");
			
				sprite_saleCostKind.spriteName = "icon_coin";
				sprite_costkind.spriteName = "icon_coin";
			}
			else if (_itemData.CostGem > 0)
			{
				price = _itemData.IsOnSale == false ? _itemData.CostGem : _itemData.SaleCostGem;
				CalculatePrice(_itemData.IsOnSale, price, _itemData.SalePercentageInfo, "{0}");
				sprite_saleCostKind.spriteName = "icon_gem";
				sprite_costkind.spriteName = "icon_gem";
			}
			else if (_itemData.CostRealMoney > 0)
			{
				price = _itemData.IsOnSale == false ? _itemData.CostRealMoney : _itemData.SaleCostRealMoney;
				CalculatePrice(_itemData.IsOnSale, price, _itemData.SalePercentageInfo, "{0}");
				sprite_saleCostKind.spriteName = "icon_realmoney";
				sprite_costkind.spriteName = "icon_realmoney";
			}
			else if (_itemData.CostSocialPoint > 0)
			{
				price = _itemData.IsOnSale == false ? _itemData.CostSocialPoint : _itemData.SaleCostSocialPoint;
				CalculatePrice(_itemData.IsOnSale, price, _itemData.SalePercentageInfo, "{0}");
				sprite_saleCostKind.spriteName = "icon_sp";
				sprite_costkind.spriteName = "icon_sp";
			}
		}
	}
	
	/// <summary>
	/// Fills the slot for a reward item, shown at no cost. Unlike setItem it has no null check, and
	/// it shows NameID and DescriptionID without localizing them. For types other than
	/// HENCHBOX the content image keeps its earlier sprite.
	/// </summary>
	public void setRewardItem(StoreData _itemData, string _notificationID)
	{
		// The same reset as setItem: the price is shown and the sold-out object hidden before the
		// FORMULA check may flip them.
		UIWindow.ShowParentObject(itemPriceObj, true);
		UIWindow.ShowParentObject(soldOutObj, false);
		
		ID = _itemData.ID;
		NotificationID = _notificationID;
		itemType = _itemData.Type;
		
		item_name.text = _itemData.NameID;
		item_explanation.text = _itemData.DescriptionID;
		
		item_image.spriteName = _itemData.IconName;
		
		if (itemType == StoreData.ProductType.FORMULA)
		{
			// The same sold-out check as setItem: the button is disabled here and nothing in this
			// method turns it back on.
			if (StoreDataTable.Singleton.Find(_itemData.ID).CanPurchase == false)
			{
				UIWindow.ShowParentObject(itemPriceObj, false);
				UIWindow.ShowParentObject(soldOutObj, true);
				
				gameObject.GetComponent<UIButton>().enabled = false;
			}
		}
		else if (itemType == StoreData.ProductType.HENCHBOX)
		{
			item_Contentsimage.spriteName = "icon_hench";
		}
		
		// The cost label gets a fixed literal, not a localized string.
		item_cost.text = "RewardItem Free";
		
		// The sale object and the marker are hidden for every reward, whatever flags the data
		// carries.
		UIWindow.ShowParentObject(sale, false);	
		UIWindow.ShowParentObject(sprite_mark.gameObject, false);
	}	
	#endregion
	
	#region Calculate
	/// <summary>
	/// The three overloads run the same steps and differ only in parameter types. Each writes
	/// _costPrice through _format into item_cost. On sale it also writes _salePrice into
	/// label_saleCost and shows the sale object; otherwise it hides the sale object and leaves
	/// label_saleCost text unchanged.
	/// </summary>
	private void CalculatePrice(bool _isSale, string _costPrice, string _salePrice, string _format)
	{
		if (_isSale == true)
		{
			label_saleCost.text = string.Format(_format, _salePrice);
			item_cost.text = string.Format(_format, _costPrice);
			
			UIWindow.ShowParentObject(sale, true);
		}
		else
		{
			item_cost.text = string.Format(_format, _costPrice);
			
			UIWindow.ShowParentObject(sale, false);
		}
	}
	
	/// <summary>
	/// setItem calls this overload for coin, gem, real-money and social-point prices; the float
	/// goes through string.Format, so it uses current-culture number formatting.
	/// </summary>
	private void CalculatePrice(bool _isSale, float _costPrice, string _salePrice, string _format)
	{
		if (_isSale == true)
		{
			label_saleCost.text = string.Format(_format, _salePrice);
			item_cost.text = string.Format(_format, _costPrice);
			
			UIWindow.ShowParentObject(sale, true);
		}
		else
		{
			item_cost.text = string.Format(_format, _costPrice);

			UIWindow.ShowParentObject(sale, false);
		}
	}
	
	/// <summary>
	/// Formats a numeric sale value the same way as the cost.
	/// </summary>
	private void CalculatePrice(bool _isSale, float _costPrice, float _salePrice, string _format)
	{
		if (_isSale == true)
		{
			label_saleCost.text = string.Format(_format, _salePrice);
			item_cost.text = string.Format(_format, _costPrice);
			
			UIWindow.ShowParentObject(sale, true);
		}
		else
		{
			item_cost.text = string.Format(_format, _costPrice);
			
			UIWindow.ShowParentObject(sale, false);
		}
	}
	#endregion
}
