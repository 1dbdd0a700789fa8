/*
 * Wraps Android in-app billing for one persistent instance: Start registers billing listeners and
 * loads the store with a key rearranged by StoreLoad. A successful billing setup leads to a
 * product-details request. Its result fills productsDictionary with prices by SKU, decides whether
 * purchases are possible and marks initialization done. PurchaseItem and ConsumeItem refuse to act
 * until both IsInit and CanPurchase are true. A purchase result is checked by a receipt verifier,
 * turned into a JSON record and handed to the single-use callback given to PurchaseItem, while
 * billing response codes are mapped onto ERRORCODE.
 */
using UnityEngine;
using System;

using UnionAssets.FLE;

using System.Collections.Generic;

using GooglePush = GooglePurchaseTemplate;
using RGPlugins;

public class IAPManager : MonoBehaviour {

    /// <summary> IAP 싸이클 1회 완료 </summary>
    public bool IsInit = false;  
    
    /// <summary>
    /// False until a product-details load leaves at least one SKU known; reset on every setup or
    /// load failure.
    /// </summary>
    private bool myCanPurchase = false;

    public enum ERRORCODE
    {
        NONE = 0,
		/// <summary>기타 로그인 문제가 있는 경우</summary>
        LOGINFAILED,
		/// <summary>BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE</summary>
        NETWORKDOWN,
		/// <summary>기타 치명적인 오류가 발생함, 스토어 이용에 제한이 있음</summary>
        FATALERROR 
    }

    /// <summary>
    /// Stays NONE unless SetErrorCode maps a billing response, and nothing here sets it back to
    /// NONE.
    /// </summary>
    public ERRORCODE errorCode = ERRORCODE.NONE;

    //IAP용 Key값
    public System.String key = System.String.Empty;
    /// <summary>
    /// Holds the currency of the last product read in OnBillingRetrieve.
    /// </summary>
    public System.String currencyCode = System.String.Empty;
    
    //안드로이드에서는 SKU값으로 구매 구현
    public Dictionary<string, string> productsDictionary = new Dictionary<string, string>();

    public bool CanPurchase
    {
        get
        {
            return myCanPurchase;
        }
    }

    #region 싱글톤
    // Set IAPManager to a singleton. 
    private static IAPManager mySingleton = null;
    public static IAPManager Singleton
    {
        get
        {
            return mySingleton;
        }
    }
    #endregion

    // Use this for initialization
    void Start()
    {

        // A duplicate destroys itself before registering listeners or loading the store.
        if ((IAPManager.Singleton != null) && (IAPManager.Singleton != this))
        {
            Destroy(gameObject);
            return;
        }

        this.IsInit = false;

        myCanPurchase = false;

        // Listeners are registered before the store load starts, ready for its setup event.
        Init();



        // 스토어 로드
        StoreLoad();

        mySingleton = this;
        DontDestroyOnLoad(gameObject);
    }

    void Destroy()
    {
        IAPManager.mySingleton = null;
    }

    #region Init
    //	init of the store listening
    void Init()
    {
        // IAP콜백

        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingSetup);
        // Added without prior removal; Init runs once per surviving instance, from Start.
        AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnBillingRetrieve);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
    }
    #endregion

    #region Load, Purchase, Consume
    // load Store
    public void StoreLoad()
    {
        // 1. IAP_Key 배열 생성
        string[] spliteds = key.Split('/');

        // 2. IAP_key배열 순서를 반대로
        // ex) 0/1/2/3 -> 3/2/1/0

        string mReversKey = string.Empty;

        // Each step swaps element i with i-1 from the end downward, which moves the last segment
        // to the front: for "a/b/c/d", i=3 gives a/b/d/c, i=2 gives a/d/b/c and i=1 gives d/a/b/c.
        // A key with no slash passes through unchanged.
        for (int i = spliteds.Length - 1; i > 0; i--)
        {
            String temp = spliteds[i];
            spliteds[i] = spliteds[i - 1];
            spliteds[i - 1] = temp;

        }

        // Rejoins the segments with "/" between them and none after the last.
        for (int i = 0; i < spliteds.Length; i++)
        {
            mReversKey += spliteds[i];

            if (i != spliteds.Length -1)
            {
                mReversKey += "/";
            }
        }

        // The outcome arrives in OnBillingSetup.
        AndroidInAppPurchaseManager.instance.loadStore(mReversKey);
    }

    public delegate void StoreLoadCallback();
    StoreLoadCallback SuccessCallback;
    StoreLoadCallback FailCallback;

    
    /// <summary>
    /// The callbacks fire at most once, on the next product-details result; a billing setup failure
    /// calls neither.
    /// </summary>
    public void StoreLoad(StoreLoadCallback successcall, StoreLoadCallback failcall)
    {
        this.SuccessCallback = successcall;
        this.FailCallback = failcall;
        StoreLoad();
    }


    // 스토어에 등록 되어있어야 구매 가능.
    // @productID : 구매할 상품의 SKU.

    public delegate void OnPurcaseResult(bool success, string productIAP_ID, string recipeData = "");

    OnPurcaseResult myOnPurchaseResult;

	/// <summary>
	/// Returns silently, without calling onPurchaseResult, until the store has loaded with at least
	/// one product. A new call replaces any pending callback, so with two purchases in flight only
	/// the later callback is kept.
	/// </summary>
	public void PurchaseItem(string productID , OnPurcaseResult onPurchaseResult = null) {

		if ( IsInit == false || myCanPurchase == false) {
            return;
        }

		myOnPurchaseResult = onPurchaseResult;

        // Requires NetworkComm.Singleton to exist; the current session ID is passed with the
        // purchase request.
        AndroidInAppPurchaseManager.instance.purchase(productID, NetworkComm.Singleton.GetSessionID());
	}

	/// <summary>
	/// Same readiness guard as PurchaseItem; the outcome is only logged in OnProductConsumed.
	/// </summary>
	public void ConsumeItem(string name) {
		if(IsInit == false || myCanPurchase == false)
			return;
		
		AndroidInAppPurchaseManager.instance.consume(name);
	}
	#endregion

	#region Callback
	private void OnBillingSetup(CEvent e)
		{	
        BillingResult result = e.data as BillingResult;
		//기본적으로 모두 할 필요는 없고, 이용자가 구매 또는 보유 구매 정보, 가격 정보에 대한 정보가 필요한 경우에만 받아오면 됩니다.
		if (result.isSuccess) {
            ZENTATROLogger.Log("Billing setup success", ZENTATROLogger.LEVEL.WARNING);
            // Success goes on to the product-details request, handled by OnBillingRetrieve.
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        } else {
            ZENTATROLogger.Log("BIlling setup failed message : " + result.message, ZENTATROLogger.LEVEL.WARNING);

            //BIllingSetup에서 오류 발생시, 실행 가능 아이템이 적음
            IsInit = true;
            // Marked initialized but unable to buy, so PurchaseItem and ConsumeItem return early
            // until a later product load succeeds.
            myCanPurchase = false;
            SetErrorCode(result.response);
        }
    }

	private void OnBillingRetrieve(CEvent e)
    {	
        BillingResult result = e.data as BillingResult;
		if (result.isSuccess) {
            int count = AndroidInAppPurchaseManager.instance.inventory.products.Count;

            for (int i = 0; i < count; i++)
            {
                // Indexing overwrites duplicates and nothing clears earlier entries, so the
                // dictionary only gains SKUs across reloads.
                productsDictionary[AndroidInAppPurchaseManager.instance.inventory.products[i].SKU] = AndroidInAppPurchaseManager.instance.inventory.products[i].price;
                currencyCode = AndroidInAppPurchaseManager.instance.inventory.products[i].priceCurrencyCode;
            }
            // True when the dictionary holds any SKU, including entries kept from an earlier load.
            myCanPurchase = productsDictionary.Count > 0;

            // Callbacks are cleared after use, so each StoreLoad(success, fail) gets at most one
            // call.
            if(SuccessCallback != null) {
                SuccessCallback();
                SuccessCallback = null;
            }
            ZENTATROLogger.Log("Retrieve success :  " + count, ZENTATROLogger.LEVEL.WARNING);
        } else if (result.isFailure) {

            myCanPurchase = false;
            if(FailCallback != null) {
                FailCallback();
                FailCallback = null;
            }

            ZENTATROLogger.Log("Fail to retrieve store items. IAP Error : " + result.message, ZENTATROLogger.LEVEL.WARNING);
			
            //BillingSetup에서 오류가 발생하지 않았다면, Retrieve의 문제이며, 상점 기능을 이용할 수 없게 한다.

			//Google Play Store로 부터 아이템을 가져오는데 실패하였습니다.
            SetErrorCode(result.response);
        }


        // Set after both outcomes, so IsInit means a load finished, not that it succeeded.
        IsInit = true;
    }
	
	private void OnProductPurchased(CEvent e)
	{
        BillingResult result = e.data as BillingResult;
		// Starts from the billing result but is replaced by the receipt check on success.
		bool isVaild = result.isSuccess;

		if (result.isSuccess) {
			// BILLING_RESPONSE_RESULT_OK 상태. 구매 성공이 넘어옴.

                isVaild = RGPluginsManager.IsReceiptAuthentic("com.seldetro.monstermania", result.purchase.SKU, result.purchase.token, 10);

                // Built from the purchase's original JSON and signature; MakeRecipeJson needs all
                // of its fields to be present.
                string json = MakeRecipeJson(result.purchase.originalJson, result.purchase.signature);

                // On success the callback receives the receipt check's verdict, the SKU and the
                // JSON; on failure it is not called.
                if (myOnPurchaseResult != null)
                    myOnPurchaseResult(isVaild, result.purchase != null ? result.purchase.SKU : string.Empty, json);
		}
		// 구매 실패
		else {
            // A failure closes the purchase-blocking UI; a message containing "User canceled" also
            // shows a localized notice.
            UIWindow.CloseIAPBlock();
            if (result.message.Contains("User canceled"))
            {
                UIWindow.ShowConfirmMessagebox(LocalizeUILabel.Get("92_DESCRIPTION", "MESSAGEBOX"), null, LocalizeUILabel.Get("0_NOTICE", "MESSAGEBOX"), LocalizeUILabel.Get("0_OK", "MESSAGEBOX"));
            }
            ZENTATROLogger.Log("Failed to purchase with Message: " + result.message, ZENTATROLogger.LEVEL.WARNING);
        }
        // Cleared in every case, making each PurchaseItem callback single-use.
        myOnPurchaseResult = null;
	}

	private void OnProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
		if (result.isSuccess) {
			ZENTATROLogger.Log("Successed consume item : " + result.purchase.SKU);
		} else {
            ZENTATROLogger.Log("Failed consume item : " + result.purchase.SKU);
            ZENTATROLogger.Log("Filed log : " + result.message);
        }
	}
    #endregion

	#region Additional
	private void OnStoreKitInited()
    {
    }
	
	private void OnStoreKitInitFailed() {
	}
	
	/// <summary>
	/// Reports the failure to the pending purchase callback with an empty receipt, then clears it.
	/// </summary>
	private void OnPurchaseTransactionFailed(CEvent e)
	{
        IOSStoreKitResponse response = e.data as IOSStoreKitResponse;
        ZENTATROLogger.Log("Failed to purchase with Error: " + response.error, ZENTATROLogger.LEVEL.WARNING);

        if (myOnPurchaseResult != null)
            myOnPurchaseResult(false, response.productIdentifier, string.Empty);
        myOnPurchaseResult = null;
	}
	
	private void OnRestoreTransactionFailed(CEvent e)
	{
	}
	
	private void OnVerificationResponce(CEvent e)
	{
	}
	
    /// <summary>
    /// Response 3 maps to LOGINFAILED and 4, 5 and 6 to FATALERROR; any other value is only logged
    /// and leaves errorCode as it was.
    /// </summary>
    private void SetErrorCode(int errorCode)
    {
        ZENTATROLogger.Log("Billing ResponseCode : " + errorCode, null, ZENTATROLogger.LEVEL.NORMAL, 1);
        switch (errorCode)
        {
            case 3: // BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE
                this.errorCode = ERRORCODE.LOGINFAILED;
                break;
			
            case 4: // BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE
            case 5: // BILLING_RESPONSE_RESULT_DEVELOPER_ERROR
            case 6: // BILLING_RESPONSE_RESULT_ERROR
                this.errorCode = ERRORCODE.FATALERROR;
                break;
        }
    }

    public string MakeRecipeJson(string _originalJson, string _signature)
    {
        // Each field read below must be present in the original JSON with a matching type for its
        // cast to succeed.
        LitJson.JsonData mJsonData = LitJson.JsonMapper.ToObject(_originalJson);
  
        string orderId = (string)mJsonData["orderId"];
        string packageName = (string)mJsonData["packageName"];
        string productId = (string)mJsonData["productId"];
        long purchaseTime = (long)mJsonData["purchaseTime"];
        int purchaseState = (int)mJsonData["purchaseState"];
        string purchaseToken = (string)mJsonData["purchaseToken"];
        string developerPayload = (string)mJsonData["developerPayload"];
       
        string signature = _signature;

        // The output keeps the order written here, adds the signature and renames developerPayload
        // to payload.
        LitJson.JsonWriter writer = new LitJson.JsonWriter();

        writer.WriteObjectStart();
        writer.WritePropertyName("orderId");
        writer.Write(orderId);
        writer.WritePropertyName("packageName");
        writer.Write(packageName);
        writer.WritePropertyName("productId");
        writer.Write(productId);
        writer.WritePropertyName("purchaseTime");
        writer.Write(purchaseTime);
        writer.WritePropertyName("purchaseState");
        writer.Write(purchaseState);
        writer.WritePropertyName("purchaseToken");
        writer.Write(purchaseToken);
        writer.WritePropertyName("signature");
        writer.Write(signature);
        writer.WritePropertyName("payload");
        writer.Write(developerPayload);
        writer.WriteObjectEnd();

        return writer.ToString();
    }

    public List<GooglePurchaseTemplate> GetInventoryItemList()
    {
        return AndroidInAppPurchaseManager.instance.inventory.purchases;
    }

    /// <summary>
    /// True when the plugin's inventory holds any purchase.
    /// </summary>
    public bool IsHaveInventory()
    {
        return AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0;
        
    }
    #endregion
}
