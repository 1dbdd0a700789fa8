/*
 * Shows a pack entry by writing the data's NameID, DescriptionID and localized price string
 * straight into three labels and always setting the real-money cost icon; a null item leaves every
 * widget unchanged.
 */
using UnityEngine;

public class UIButtonPackItemSlot : MonoBehaviour 
{
	
	#region Conponents
	
	public UILabel label_item_explanation;
	public UILabel label_item_name;
	public UILabel label_item_cost;
	
	public UISprite sprite_costType;
	
	#endregion 
	
	#region functions
	
	/// <summary>
	/// 요약정보와 구입정보만 보여주니까, 이름, 설명, 가격만 나타내주면 됨.
	/// </summary>
	public void setItem(StoreData itemData)
	{
		if (itemData == null)
			return;
		
		sprite_costType.spriteName = "icon_realmoney";
		label_item_explanation.text = itemData.DescriptionID;
		label_item_name.text = itemData.NameID;
		label_item_cost.text = itemData.localizationPrice;
	}	
	
	#endregion
	
}
