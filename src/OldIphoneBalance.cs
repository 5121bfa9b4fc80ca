/*
 * Holds inspector values for a position adjustment and has no behaviour of its own.
 */
using UnityEngine;

public class OldIphoneBalance : MonoBehaviour {

    public Vector3 newPosition;
    public GameObject iPhoneBalanceObject;
    public float balancePosY;
}
