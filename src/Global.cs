using UnityEngine;

public class Global : MonoBehaviour
{
	//参照格納
	public static MonoBehaviour mono;
	public static SceneManager scene;
	public static string deviceId;
	public static string country;

}
