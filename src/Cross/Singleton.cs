using UnityEngine;

namespace Cross {
	/// <summary>
	/// シーンに1つだけ置くコンポーネントの基底クラス. Instance はシーンにあるものを返し、無ければ null.
	/// </summary>
	/// <typeparam name="T">継承先のクラスを指定</typeparam>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T> {
		private static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}
	}
}
