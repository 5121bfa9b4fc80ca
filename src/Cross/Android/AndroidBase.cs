using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// Androidクラスのベースクラス
    /// </summary>
    /// <typeparam name="T">継承先のクラスを指定</typeparam>
    public abstract class AndroidBase<T> : Singleton<T> where T : AndroidBase<T> {
        /// <summary>
        /// 区切り文字
        /// </summary>
        protected const string Split = "_";

        /// <summary>
        /// AndroidのaJavaObject
        /// </summary>
        private AndroidJavaObject ajo;

        /// <summary>
        /// AndroidのaJavaClass
        /// </summary>
        private AndroidJavaClass ajc;

        /// <summary>
        /// クラス名
        /// </summary>
        protected abstract string ClassName {
            // Fully qualified Java class name, used both for the instance object and for the
            // static class wrapper.
            get;
        }

        /// <summary>
        /// AJO(override or new keyword required to use) 
        /// </summary>
        private static AndroidJavaObject AJO {
            // The cast is needed because ajo is private to AndroidBase<T> and cannot be reached
            // through an expression of type T.
            get {
                // Instanceが設定されていないなら
                if (Instance == null) {
                    // 抜ける
                    return null;
                }

                // 返す
                return ((AndroidBase<T>)Instance).ajo;
            }
        }

        /// <summary>
        /// AJOは設定されているか？ (override or new keyword required to use) 
        /// </summary>
        protected static bool ExistAndroidJavaObject {
            // Creates the Java object lazily on the first check and returns false when there is no
            // Instance. A failed construction leaves ajo null, so the next check tries again.
            get {
                // Instanceが設定されていないなら
                if (Instance == null) {
                    // 抜ける
                    return false;
                }

                // AJOが設定されていないなら
                if (((AndroidBase<T>)Instance).ajo == null) {
                    try {
                        // AJOの生成
                        ((AndroidBase<T>)Instance).ajo = new AndroidJavaObject(Instance.ClassName);
                    } catch {
                        // 抜ける
                        return false;
                    }
                }

                // Reached only after a construction that did not throw, so this is true whenever
                // an object exists.
                return ((AndroidBase<T>)Instance).ajo != null;
            }
        }

        /// <summary>
        /// AJC(override  or new keyword required to use) 
        /// </summary>
        private static AndroidJavaObject AJC {
            // Typed as AndroidJavaObject while holding an AndroidJavaClass. AndroidJavaClass
            // derives from it, so CallStatic is still available.
            get {
                // Instanceが設定されていないなら
                if (Instance == null) {
                    // 抜ける
                    return null;
                }

                // 返す
                return ((AndroidBase<T>)Instance).ajc;
            }
        }

        /// <summary>
        /// AJCは設定されているか？ (override or new keyword required to use) 
        /// </summary>
        protected static bool ExistAndroidJavaClass {
            // Same lazy creation for the static wrapper, from the same ClassName.
            get {
                // Instanceが設定されていないなら
                if (Instance == null) {
                    // 抜ける
                    return false;
                }

                // AJCが設定されていないなら
                if (((AndroidBase<T>)Instance).ajc == null) {
                    try {
                        // AJCの生成
                        ((AndroidBase<T>)Instance).ajc = new AndroidJavaClass(Instance.ClassName);
                    } catch {
                        // 抜ける
                        return false;
                    }
                }

                return ((AndroidBase<T>)Instance).ajc != null;
            }
        }

        /// <summary>
        /// メソッドを呼び出す
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="args">引数</param>
        protected static void Call(string methodName, params object[] args) {
            // AJOが設定されていないなら
            if (ExistAndroidJavaObject == false) {
                return;
            }

            // Exceptions from Java are swallowed, so callers cannot distinguish a failed call from
            // a successful one.
            try {
                // メソッド呼び出し
                AJO.Call(methodName, args);
            } catch {
                ;
            }
        }

        /// <summary>
        /// メソッドを呼び出す
        /// </summary>
        /// <typeparam name="U">戻り値の型</typeparam>
        /// <param name="methodName">メソッド名</param>
        /// <param name="args">引数</param>
        /// <returns>メソッドの戻り値</returns>
        protected static U Call<U>(string methodName, params object[] args) {
            // AJOが設定されていないなら
            if (ExistAndroidJavaObject == false) {
                // When the object is missing or the call throws, the result is default(U): 0,
                // false or null.
                return default(U);
            }

            try {
                // メソッド呼び出し
                return AJO.Call<U>(methodName, args);
            } catch {
                return default(U);
            }
        }

        /// <summary>
        /// 静的メソッドを呼び出す
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="args">引数</param>
        protected static void CallStatic(string methodName, params object[] args) {
            // AJCが設定されていないなら
            if (ExistAndroidJavaClass == false) {
                // Static calls need only the class wrapper, not an instance object.
                return;
            }

            try {
                // メソッド呼び出し
                AJC.CallStatic(methodName, args);
            } catch {
                ;
            }
        }

        /// <summary>
        /// 静的メソッドを呼び出す
        /// </summary>
        /// <typeparam name="U">戻り値の型</typeparam>
        /// <param name="methodName">メソッド名</param>
        /// <param name="args">引数</param>
        /// <returns>メソッドの戻り値</returns>
        protected static U CallStatic<U>(string methodName, params object[] args) {
            // AJCが設定されていないなら
            if (ExistAndroidJavaClass == false) {
                return default(U);
            }

            try {
                // メソッド呼び出し
                return AJC.CallStatic<U>(methodName, args);
            } catch {
                return default(U);
            }
        }

        //================================================================
        //	プロパティ
        //================================================================
        /// <summary>
        /// 処理をスキップするか？
        /// </summary>
        protected static bool Skip {
            // Always false, so every Skip guard in the subclasses lets the call through.
            get { return false; }
        }
    }
}
