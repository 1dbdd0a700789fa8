/*
 * Shows a gem store window. On opening, it makes sure the in-app purchase store is loaded, fills
 * up to six item slots from the gem store data, and maps each slot's button name to its StoreData.
 * Clicking a slot stores the chosen item in mySelectedItem and starts a platform purchase. A
 * successful purchase is then sent on through ClientNetwork with its receipt data. The network
 * callbacks report the outcome in message boxes, and those that pass CallbackConfirmMessageBox
 * close the window when answered. Init, run from Start, must happen first because it wires
 * UpdateValues and the click delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaltaTo;

public class UIGemStore : UIWindow, NetworkCaller
{
	UIWindow myWindow = null;
	
	UICompRegister myUIRegiter;
	
	List<StoreData> myItemDataArray;
	/// <summary>
	/// Keyed by slot button name, such as "button_item01", so a click can be resolved to the item
	/// shown in that slot.
	/// </summary>
	Dictionary<string, StoreData> myItemDictionary;
	
	/// <summary>
	/// Set on each slot click and read later by the purchase callbacks and the sold-out message.
	/// </summary>
	StoreData mySelectedItem;
	
	bool myIsWaitingNetwork = false;
	
	#region Unity MonoBehaviour
	public override void Start()
	{
		base.Start();
		Init();
	}
	
	private void OnDestroy()
	{
	}
	#endregion
	
	#region Init
	private void Init()
	{	
		if (myWindow == null)
		{
			myWindow = this;
			// UpdateValues now runs on every window change, with the opening flag deciding whether
			// the store is refreshed.
			myWindow.OnWindowChange = UpdateValues;
		}
		
		if (myUIRegiter == null)
		{
			myUIRegiter = UICompRegister.GetUICompRegisterForLayer(gameObject);
			
			myUIRegiter.SetOnButtonClickDelegate(OnButtonClick);
			myUIRegiter.SetOnCheckboxClickDelegate(OnCheckboxClick);
		}
	}

	private void UpdateValues(bool isOpening)
	{
		// In the editor with purchases unavailable, neither branch runs, so the slots keep
		// whatever they showed before.
		if (isOpening)
		{
			// The store is only loaded when purchases are not yet possible, and never in the
			// editor; the items are generated once it has loaded, or at once when purchases are
			// already possible.
			if (!IAPManager.Singleton.CanPurchase && !Application.isEditor)
			{
				IAPManager.Singleton.StoreLoad(OnSuccessToLoadStoreItems, OnFailToLoadStoreItems);
			}
			else if (IAPManager.Singleton.CanPurchase)
			{
				OnSuccessToLoadStoreItems();
			}
		}
	}
	#endregion
	
	#region StoreLoad Callback
	private void OnSuccessToLoadStoreItems()
	{
		if (!IAPManager.Singleton.CanPurchase)
		{
			ZENTATROLogger.Log("Store data hasn't been loaded", ZENTATROLogger.LEVEL.ERROR);
		}
		
		Generate();
		
		if (UserDataTable.Singleton != null)
		{
			GetUILabel("Label_gemcount").text = UserDataTable.Singleton.Player.Gems.ToString();
		}
	}
	
	private void OnFailToLoadStoreItems()
	{
		UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("131_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("131_YES", "MESSAGEBOX"));
	}
	#endregion

	#region generate
	private void Generate()
	{
		if (myItemDataArray == null)
		{
			myItemDataArray = new List<StoreData>();
		}
		// Both collections are cleared so that reopening the window replaces the slot data instead
		// of appending to it.
		myItemDataArray.Clear();
		
		if (myItemDictionary == null)
		{
			myItemDictionary = new Dictionary<string, StoreData>();
		}
		myItemDictionary.Clear();
		
		myItemDataArray.AddRange(StoreDataTable.Singleton.GetStoreData(StoreData.ProductType.GEM));
		
		for (int i = 0; i < myItemDataArray.Count; i++)
		{
			// Only six slots exist. With eight gem products, for example, indices 0 to 5 fill
			// "_01" to "_06" and the last two are skipped.
			if (i + 1 > 6)
				break;
			
			GetUILabel(string.Format("Label_cost_0{0}", i + 1)).text = myItemDataArray[i].localizationPrice;
			GetUILabel(string.Format("Label_name_0{0}", i + 1)).text = string.Format(LocalizeUILabel.Get(myItemDataArray[i].ID, "STORE_NAME"), myItemDataArray[i].RewardGem);
			GetUILabel(string.Format("Label_salecost_0{0}", i + 1)).text = myItemDataArray[i].localizationPrice;

			// The "sale" child of the slot button is shown or hidden according to the item's
			// IsOnSale.
			ShowParentObject(GetUIButton(string.Format("button_item0{0}", i + 1)).transform.FindChild("sale").gameObject, myItemDataArray[i].IsOnSale);
			
			myItemDictionary[string.Format("button_item0{0}", i + 1)] = myItemDataArray[i];
		}
	}
	#endregion
	
	#region Control
	private void OnButtonClick(UIButton button)
	{
		// Clicks are ignored while the window is closed or while the waiting flag is set.
		if (myWindow.IsOpened == false || myIsWaitingNetwork == true)
			return;
		
		if (GetUIButton("button_back") == button)
		{
			myWindow.Close();
			TurnManager.Singleton.CallbackPuzzleRetry(false);
		}
		else if (myItemDictionary.ContainsKey(button.name) == true)
		{
			mySelectedItem = null;
			
			mySelectedItem = myItemDictionary[button.name];
			
			if (IAPManager.Singleton != null)
			{
				// The purchase block opened here is closed in CallbackItemPurchase, whatever the
				// result.
				OpenIAPBlock();
				IAPManager.Singleton.PurchaseItem(mySelectedItem.ID, CallbackItemPurchase);
			}
		}
	}
	
	private void OnCheckboxClick(UIToggle checkbox)
	{}
	#endregion
	
	#region Callback
	/// <summary>
	/// Reacts only to the purchase function ID. It looks up the purchased product by the response
	/// ID and shows the gem reward message only for GEM products.
	/// </summary>
	public void OnSuccessfulCall(JaltaTo.FUNC_ID funcID, object param = null)
	{
		if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
		{
			myIsWaitingNetwork = false;
			
			NetworkComm.PurchasedStoreItem response = param as NetworkComm.PurchasedStoreItem;
			
			StoreData condition = StoreDataTable.Singleton.Find(response.ID);
			
			if (condition.Type == StoreData.ProductType.GEM)
			{
				string msg = string.Format(LocalizeUILabel.Get("18_DESCRIPTION","MESSAGEBOX"), response.RewardGem);
				UIWindow.ShowConfirmMessagebox(msg, CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
			}
		}
	}
	
	public void OnFailedCall(JaltaTo.FUNC_ID funcID, JaltaTo.RESULT_CODE resultCode = JaltaTo.RESULT_CODE.SUCCESS)
	{
		if (funcID == JaltaTo.FUNC_ID.FN_ID_PURCHASE_ITEM_RELIANCE)
		{
			myIsWaitingNetwork = false;
			
			// Four known failures get their own message. The soft-currency message is formatted
			// with the selected item's ID, and any other code falls through to the reload message
			// box.
			switch (resultCode)
			{
			case JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_COIN:
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("59_DESCRIPTION", "MESSAGEBOX"), CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				break;
				
			case JaltaTo.RESULT_CODE.FAIL_NOTENOUGH_GEM:
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("58_DESCRIPTION", "MESSAGEBOX"), CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				break;
				
			case JaltaTo.RESULT_CODE.FAIL_ALREADY_MAX:
				UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("78_DESCRIPTION", "MESSAGEBOX"), CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				break;
				
			case JaltaTo.RESULT_CODE.FAIL_SOLDOUT_ITEM:
				string msg = string.Format(LocalizeUILabel.Get("79_DESCRIPTION", "MESSAGEBOX"), mySelectedItem.ID);
				UIWindow.ShowConfirmMessagebox(msg, CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
				break;

			default:
				NetworkComm.Singleton.ShowReloadMessagebox(funcID, resultCode.ToString());
				break;
			}
		}
	}
	
	/// <summary>
	/// When the platform purchase succeeds, one unit of the selected item is reported through
	/// ClientNetwork along with the receipt data. When it fails, the waiting flag is cleared and a
	/// failure message is shown.
	/// </summary>
	private void CallbackItemPurchase(bool success, string productIAP_ID, string recipeData = "")
	{
		CloseIAPBlock();
		
		if (success)
		{
			if (TurnManager.Singleton != null)
			{
				ClientNetwork.PURCHASE_ITEM(TurnManager.Singleton, mySelectedItem, 1, recipeData);
			}
		}
		else
		{
			myIsWaitingNetwork = false;
			UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("61_DESCRIPTION", "MESSAGEBOX"), CallbackConfirmMessageBox, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
		}
	}
	
	private void CallbackConfirmMessageBox(bool isYes)
	{
		// The answer is ignored, so every confirm closes the store.
		myWindow.Close();
	}
	
	private void OnNotifyDeferredItem(bool yes)
	{
		if (yes)
		{
			OpenIAPBlock();
			
			// Unlike the slot click, this purchase goes by IAP_ID rather than ID, and it only runs
			// when the prompt was answered yes.
			IAPManager.Singleton.PurchaseItem(mySelectedItem.IAP_ID, CallbackItemPurchase);
		}
	}
	#endregion
}
