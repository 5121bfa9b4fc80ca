using UnityEngine;

/// <summary>
/// Holds a serialized camera and game object reference plus a private title flag.
/// </summary>
public class iOSBackground : MonoBehaviour {

    //これらはHierarchy上で指定する
    [SerializeField]
    Camera activeCheckCamera = null;
    [SerializeField]
    GameObject activeCheckObject = null;

    private bool titleOkFlag;
}
