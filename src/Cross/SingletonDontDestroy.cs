/*
 * Keeps the first instance of T alive across scene loads and destroys the whole GameObject of any
 * later instance in Awake; subclasses that override Awake must call the base.
 */
using UnityEngine;

namespace Cross {
	/// <summary>
	/// シーンを移ってもなくならない、1つだけのコンポーネントの基底クラス. 2つ目は破棄する.
	/// </summary>
	/// <typeparam name="T">継承先のクラスを指定</typeparam>
	public abstract class SingletonDontDestroy<T> : MonoBehaviour where T : SingletonDontDestroy<T> {
		private static T instance;

		protected virtual void Awake() {
			if (instance != null && instance != this) {
				Destroy(gameObject);
				return;
			}
			instance = (T)this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
