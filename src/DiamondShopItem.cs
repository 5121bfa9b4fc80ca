/*
 * Holds references to one diamond shop row's widgets and billing components, which
 * DiamondShop.Create fills in after cloning the template row.
 */
using UnityEngine;

public class DiamondShopItem : MonoBehaviour
{
    public Cross.Android.BillingControllerCustom billingControllerCustom;
    public BuyButtonController buyButtonController;
    public UISprite itemSprite;
    public UISprite saleSprite;
    public UILabel velueLabel;
    public UILabel addNumLabel;
    public UILabel descriptionLabel;
    public int index;
}
