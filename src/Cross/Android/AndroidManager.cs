using UnityEngine;

namespace Cross.Android {
    /// <summary>
    /// Androidの管理するManagerクラス
    /// </summary>
    public class AndroidManager : SingletonDontDestroy<AndroidManager> {
    }
}
