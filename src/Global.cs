/*
 * Holds static references and values shared by other scripts, plus enums for notification,
 * commerce and CPA types.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
	//参照格納
	public static MonoBehaviour mono;
	public static SceneManager scene;
	public static string deviceId;
	public static string country;

	public enum NotificationType { Stamina, RestA, RestB, Delivery }
	public enum CommerceType { Product }
	public enum EeafCpaType { InAppPurchase = 9 }

}
