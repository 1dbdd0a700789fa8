/*
 * Fills the sale badge for one promotion notification: the remaining time, the product icon and,
 * for two product types, a content icon on top. Null data or any non-promotion notification hides
 * the badge.
 */
using UnityEngine;

public class UISaleInfoSetter : MonoBehaviour
{
    public const string LeftTimeStringFormat = "{0} day(s) {1} hr(s) {2} m left";

    public UILabel LabelSaleLeftTime;
    public UISprite SpriteSaleItem;
    public UISprite SpriteSaleItemContent;

    /// <summary>
    /// Indexed by the integer value of StoreData.ProductType, so the entry order must follow that
    /// enum; empty entries give no sprite name.
    /// </summary>
    public readonly string[] SaleItemImageName = new string[] 
    { 
        string.Empty,
        string.Empty,
        string.Empty,
        "icon_goldBox",
        "coin006",
        "gem007",
        string.Empty,
        "icon_goldBox",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
    };
    public readonly string[] SaleItemContentImageName = new string[]
    {
        string.Empty,
        string.Empty,
        string.Empty,
        "icon_hench",
        string.Empty,
        string.Empty,
        string.Empty,
        "icon_formulaScroll",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty
    };

	void Start () 
    {        
	}
	
	void Update () 
    {        
	}

    public void SetInfo( NotificationData saleData )
    {
        if( saleData == null || saleData.Type != NotificationData.NotificationType.Promotion )
        {
            UIWindow.ShowParentObject( this.gameObject, false );
            return;
        }

        // Period minus the current server time is read as ticks. For example, a difference of 1
        // day 3 hours 20 minutes prints "1 day(s) 3 hr(s) 20 m left", and seconds are dropped.
        System.TimeSpan ts = new System.TimeSpan(saleData.Period - SystemConfig.GetCurServerTime());
        this.LabelSaleLeftTime.text = string.Format(LeftTimeStringFormat, ts.Days, ts.Hours, ts.Minutes);
        this.SpriteSaleItem.spriteName = SaleItemImageName[ (int) saleData.ProductType ];

        // hench or formula
        if( saleData.ProductType == StoreData.ProductType.HENCHBOX ||
            saleData.ProductType == StoreData.ProductType.FORMULA )
        {
            this.SpriteSaleItemContent.spriteName = SaleItemContentImageName[ (int) saleData.ProductType ];
            this.SpriteSaleItemContent.transform.localScale = Vector3.one;
        }
        else
        {
            // Other products keep the content sprite but shrink it to near-zero scale so it does
            // not show.
            this.SpriteSaleItemContent.transform.localScale = new Vector3( 0.001f, 0.001f, 1f );
        }

        UIWindow.ShowParentObject( this.gameObject, true );
    }
}
