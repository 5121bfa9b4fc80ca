/*
 * Reads device and app information from one Java class through static calls. Each call is wrapped
 * so that a failure gives a fallback value instead of an exception. The AndroidJavaClass is
 * created on the first call and reused afterwards. Most properties call CallStatic<T> with a Java
 * getter name, while CountryCodeSimOrLanguage and IsJapanese combine other properties. Every read
 * makes a new Java call, and nothing is cached.
 */
using UnityEngine;

namespace Cross.Android {
    public static class UserData {
        public static string ClassName {
            get {
                return "com.obveza.utility.UserData";
            }
        }

        /// <summary>
        /// Set on first use by either CallStatic overload and never reset in this class.
        /// </summary>
        private static AndroidJavaClass AJC { get; set; }

        public static void CallStatic(string methodName, params object[] args) {
            // Construction happens outside the try, so if the AndroidJavaClass cannot be created,
            // the exception reaches the caller. The properties below catch it.
            if (AJC == null) {
                AJC = new AndroidJavaClass(ClassName);
            }

            try {
                // Failures of the Java call itself are dropped without a log.
                AJC.CallStatic(methodName, args);
            } catch {
                ;
            }
        }

        public static T CallStatic<T>(string methodName, params object[] args) {
            if (AJC == null) {
                AJC = new AndroidJavaClass(ClassName);
            }

            try {
                // A failing call returns default(T): null for string, 0 for int and false for
                // bool.
                return AJC.CallStatic<T>(methodName, args);
            } catch {
                return default(T);
            }
        }

        /// <summary>
        /// 広告ID
        /// </summary>
        public static string AdvertisingId {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    // The two fallbacks differ. A failing Java call yields null through
                    // CallStatic<string>, while failing to create the class yields string.Empty
                    // from this catch. The same holds for every string getter below.
                    return CallStatic<string>("getAdvertisingId");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 端末固有のID
        /// </summary>
        public static string DeviceId {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getDeviceId");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 端末のモデル
        /// </summary>
        public static string DeviceModel {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getDeviceModel");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// MacAddress
        /// </summary>
        public static string MacAddress {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getMacAddress");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// PackageName
        /// </summary>
        public static string PackageName {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getPackageName");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 国名コード
        /// </summary>
        public static string CountryCode {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getCountryCode");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// SIMからの国名コード
        /// </summary>
        public static string CountryCodeSim {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    // An empty or null result here makes CountryCodeSimOrLanguage fall back to
                    // CountryCode.
                    return CallStatic<string>("getCountryCodeSim");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// SIMがからの取得があればそちらを。なければ端末の国情報を返す。
        /// </summary>
        public static string CountryCodeSimOrLanguage {
            get {
                var code = CountryCodeSim;
                // The SIM code wins when it is non-empty. Otherwise the device country code is
                // returned, which may itself be empty or null.
                return (string.IsNullOrEmpty(code)) ? CountryCode : code;
            }
        }

        /// <summary>
        /// バージョンコード
        /// </summary>
        public static int VersionCode {
            get {
                if (Skip) {
                    return -1;
                }
                try {
                    // A failed Java call gives 0, while failing to create the class gives -1.
                    return CallStatic<int>("getVersionCode");
                } catch {
                    return -1;
                }
            }
        }

        /// <summary>
        /// バージョン名
        /// </summary>
        public static string VersionName {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getVersionName");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 日本語のコードか？
        /// </summary>
        public static bool IsJapanese {
            get {
                // Makes two Java calls, one for the emptiness check and one for the comparison.
                // The comparison ignores case, so JP and jp both match.
                var code = CountryCode;
                if (string.IsNullOrEmpty(code)) {
                    return false;
                }

                return CountryCode.ToLower() == "jp";
            }
        }

        /// <summary>
        /// アプリケーション名に該当するアプリケーションを取得しています、
        /// </summary>
        /// <param name="applicationName"></param>
        /// <returns></returns>
        public static bool IsExistApplicationFromApplicationName(string applicationName) {
            if (Skip) {
                return false;
            }
            try {
                // Returns false when the Java call returns false, when the call fails, or when the
                // class cannot be created.
                return CallStatic<bool>("isExistApplicationFromApplicationName", new object[] { applicationName });
            } catch {
                return false;
            }
        }

        /// <summary>
        /// パッケージ名に該当するアプリケーションを取得しています、
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        public static bool IsExistApplicationFromPackageName(string packageName) {
            if (Skip) {
                return false;
            }
            try {
                // Same lookup as above, keyed by package name instead of application name.
                return CallStatic<bool>("isExistApplicationFromPackageName", new object[] { packageName });
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 端末の外部ストレージのディレクトリパスを返す
        /// </summary>
        public static string ExternalStorageDirectory {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getExternalStorageDirectory");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// セーブデータ保存用ストレージのディレクトリパスを返す
        /// </summary>
        public static string SaveStorageDirectory {
            get {
                if (Skip) {
                    return string.Empty;
                }
                try {
                    return CallStatic<string>("getSaveStorageDirectory");
                } catch {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// データベースのディレクトリパスを返す
        /// </summary>
        /// <param name="dbName">DB名</param>
        public static string GetDatabasesDirectory(string dbName) {
            if (Skip) {
                return string.Empty;
            }
            try {
                // dbName is the only argument. Failures give null or string.Empty as described for
                // AdvertisingId.
                return CallStatic<string>("getDatabasesDirectory", new object[] { dbName });
            } catch {
                return string.Empty;
            }
        }


        /// <summary>
        /// 処理をスキップするか？
        /// </summary>
        static bool Skip {
        // Constant false, so every Skip check in this class falls through.
        get { return false; }
        }
    }
}
