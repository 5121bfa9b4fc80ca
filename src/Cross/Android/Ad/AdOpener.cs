using UnityEngine;

namespace Cross.Android.Ad {
    /// <summary>
    /// 広告を開くオブジェクトの目印
    /// </summary>
    public class AdOpener : MonoBehaviour {
    }
}
