using UnityEngine;

/// <summary>
/// ダイヤショップの購入ボタン. どの商品のボタンかを持つ (Android の購入は同じ行の BillingControllerCustom が行う).
/// </summary>
public class BuyButtonController : MonoBehaviour
{
	public string productIdentifier;
}
