/*
 * Fits a camera's viewport rect to a design aspect ratio (9:16 by default), centring it and
 * shrinking one axis so the design area is letterboxed or pillarboxed inside the screen. The
 * component also runs in edit mode. OnEnable and OnValidate both call Reset, which falls back to
 * the Camera on the same GameObject and then calls the static Adjust. Every static overload ends
 * in Adjust(Camera, float, float), which reads Screen.width and Screen.height when it is called.
 * The rect is therefore recomputed only when one of these entry points runs, because Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cross {
    [ExecuteInEditMode]
    public class AdjustAspect : MonoBehaviour {
        /// <summary>
        /// カメラ
        /// </summary>
        public Camera target;

        /// <summary>
        /// Only the ratio of width to height matters, so 9 and 16 behave the same as 900 and 1600.
        /// </summary>
        [SerializeField]
        public float width = Width;

        [SerializeField]
        public float height = Height;

        /// <summary>
        /// 1つ前の画面にいた時のサイズ
        /// </summary>
        private Vector2 oldScreenSize;

        /// <summary>
        /// 標準横幅
        /// </summary>
        public const float Width = 9f;

        /// <summary>
        /// 標準縦幅
        /// </summary>
        public const float Height = 16f;
        
        #region MonoBehaviour
        /// <summary>
        /// OnEnable
        /// </summary>
        void OnEnable() {
            // Recomputes on enable, so the rect matches the screen size at the moment the object
            // turns on.
            Reset();
        }

        /// <summary>
        /// OnValidate
        /// </summary>
        void OnValidate() {
            // Runs on inspector edits, so a new width or height takes effect at once in the
            // editor.
            Reset();
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update() {
        }
        #endregion
        
        /// <summary>
        /// checkを開始
        /// </summary>
        public void Reset() {
            if(target == null) {
                // The found Camera is stored in target, so later calls skip the lookup. If there
                // is none, Adjust logs and returns.
                target = gameObject.GetComponent<Camera>();
            }
            Adjust(target, width, height);
        }
        #region static method
        /// <summary>
        /// アスペクト比を調整
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <param name="width">横幅</param>
        /// <param name="height">縦幅</param>
        /// <returns></returns>
        public static void Adjust(Camera camera, float width, float height) {
            if(camera == null) {
                Debug.Log("cameraが設定されていません。");
                return;
            }

            // クライアント領域とスクリーン座標の比率
            var design = Vector3.zero;
            // 横画面なら
            if(width > height) {
                // z holds the short side over the long side, so 16x9 and 9x16 both give 0.5625 and
                // portrait and landscape ratios compare directly.
                design.Set(width, height, height / width);
            // 縦画面なら
            } else {
                design.Set(width, height, width / height);
            }

            // unityの領域サイズ
            var unityWindow = Vector3.zero;
            // 横画面なら
            if(Screen.width > Screen.height) {
                unityWindow.Set(Screen.width, Screen.height, (float)Screen.height / Screen.width);
            // 縦画面なら
            } else {
                unityWindow.Set(Screen.width, Screen.height, (float)Screen.width / Screen.height);
            }

            // アスペクトを調整する値
            var adjust = Vector2.zero;

            // アスペクト比の調整
            // 横幅を使っているなら
            if(design.z > unityWindow.z) {
                // 横画面なら
                if(unityWindow.x > unityWindow.y) {
                    // The screen is relatively longer than the design, so the long axis is cut.
                    // For a 9x16 design on 1080x2400, 0.5625 > 0.45 and adjust.y =
                    // (1080/9*16)/2400 = 0.8, giving rect y 0.1 and height 0.8.
                    adjust.Set((unityWindow.y / design.y * design.x) / unityWindow.x, 1f);
                // 縦画面なら
                } else {
                    adjust.Set(1f, (unityWindow.x / design.x * design.y) / unityWindow.y);
                }

            // 縦幅を使っているなら
            } else {
                // 横幅を使っているなら
                if(design.x > design.y) {
                    adjust.Set(1f, (unityWindow.x / design.x * design.y) / unityWindow.y);
                // 縦幅を使っているなら
                } else if(design.x < design.y) {
                    // A portrait design on a relatively wider screen narrows the width. For 9x16
                    // on 1536x2048, adjust.x = (2048/16*9)/1536 = 0.75, so rect x is 0.125 and
                    // width 0.75. An exact 1080x1920 match gives 1, the full screen.
                    adjust.Set((unityWindow.y / design.y * design.x) / unityWindow.x, 1f);
                }
            }

            // カメラをサイズを調整
            camera.rect = new Rect((1f - adjust.x) * 0.5f, (1f - adjust.y) * 0.5f, adjust.x, adjust.y);
        }
        
        /// <summary>
        /// アスペクト比を調整
        /// </summary>
        /// <param name="camera">カメラ</param>
        /// <returns></returns>
        public static void Adjust(Camera camera) {
            if(camera == null) {
                Debug.Log("cameraが設定されていません。");
                return;
            }

            Adjust(camera, Width, Height);
        }

        /// <summary>
        /// アスペクト比を調整
        /// </summary>
        /// <param name="camera">GameObject</param>
        /// <returns></returns>
        public static void Adjust(GameObject camera) {
            if(camera == null) {
                Debug.Log("cameraが設定されていません。");
                return;
            }

            var cam = camera.GetComponent<Camera>();
            if(cam == null) {
                Debug.Log("gameObjectにCameraのComponentが付いていません。");
                return;
            }

            // The GameObject itself is passed on, so this goes through the GameObject overload,
            // which looks up the Camera again before adjusting.
            Adjust(camera, Width, Height);
        }

        /// <summary>
        /// アスペクト比を調整
        /// </summary>
        /// <param name="camera">gameObject</param>
        /// <param name="width">横幅</param>
        /// <param name="height">縦幅</param>
        /// <returns></returns>
        public static void Adjust(GameObject camera, float width, float height) {
            if(camera == null) {
                Debug.Log("cameraが設定されていません。");
                return;
            }

            var cam = camera.GetComponent<Camera>();
            if(cam == null) {
                Debug.Log("gameObjectにCameraのComponentが付いていません。");
                return;
            }

            Adjust(cam, width, height);
        }
        #endregion
    }
}
