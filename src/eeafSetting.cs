/*
 * Runs setup once through a static flag and delays a DAU call. After DAUStart, Update counts
 * frames on this component and calls DAU once after 30 frames, then clears the request.
 */
using UnityEngine;

public class eeafSetting : MonoBehaviour {
    private static string CSID = "YOUR_CSID";
    private static string Schemes = "com.obveza.catlife";
    private static string Host = "eeaf";

    private const int DauFrame = 30;
    private static bool updateDau = false;
    /// <summary>
    /// The counter is per instance while the request flag is static, so the first instance to reach
    /// 30 clears it for all.
    /// </summary>
    private int frame = 0;
    private static bool init = false;

    private void Start() {
        Init();
    }

    void Update() {
        if (!updateDau) return;
        frame++;
        if (frame >= DauFrame) {
            updateDau = false;
            frame = 0;
            DAU();
        }
    }

    public static void Init() {
        if (init) return;
        init = true;
    }

    public static void CPA(int cp, string sales = "") {
        // Only cp from 1 to 9 passes; 0 or 10 returns at once.
        if (cp < 1 || 9 < cp) return;
    }

    public static void DAUStart() {
        updateDau = true;
    }

    static void DAU() {
    }
}
