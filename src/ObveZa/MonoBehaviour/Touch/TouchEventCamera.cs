/*
 * Turns raw touches into per-object messages every frame: the first touch that is not canceled is
 * raycast through the camera on this GameObject, and the collider it hits receives a SendMessage
 * named TouchEvent plus the event name, such as TouchEventDown. GetEvent tries the judges in the
 * fixed order Down, Up, Stationary, Move and returns the first result other than None. The judges
 * share the touch, hit and admit fields, and Update reads hit after GetEvent returns. Wait and
 * None send nothing.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.Touch
{
    // とりあえず流用しやすいようにしておく
    /// <summary>
    /// カメラのタッチイベントです
    /// </summary>
    public class TouchEventCamera : UnityEngine.MonoBehaviour
    {
        //発行イベント
        public const string MethodName = "TouchEvent";
        public enum Event
        {
            None,
            Wait,
            Down,
            Stationary,
            Move,
            Up
        }

        /// <summary>
        /// スクリーンサイズに対して静止とみなす動き量
        /// </summary>
        /// <remarks>スクリーン全体の割合(0-1.0)</remarks>
        public const float StationaryAdjust = 0.05f;
        private Camera targetCamera;

        private Event @event;
        private Vector3 oldScreenPosition = Vector3.zero;
        private RaycastHit hit;

        //決まった順番で取得したいんで別名作った
        private Event _event;
        private bool admit;
        private UnityEngine.Touch touch;

        // 共通処理

        // Use this for initialization
        private void Start()
        {
            // Without a Camera component here targetCamera stays null, so GetEvent returns Wait
            // every frame and nothing is sent.
            targetCamera = this.gameObject.GetComponent<Camera>();
        }

        // Update is called once per frame
        private void Update()
        {
            @event = GetEvent();
            //イベントが発行できる状態にあるか
            if (@event != Event.None &&
                @event != Event.Wait &&
                hit.collider != null &&
                hit.collider.gameObject)
            {
                // Receivers need a method whose name matches, such as TouchEventStationary;
                // DontRequireReceiver lets objects without one ignore the message.
                hit.collider.gameObject.SendMessage(MethodName + @event, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Privateメソッド
        private Event GetEvent()
        {
            //タッチフラグがあった場合のみ有効
            if (Input.touches != null && Input.touches.Length > 0 && Input.touchCount > 0)
            {
                bool activeTouch = false;

                // Picks the first touch that is not canceled; if every touch is canceled the frame
                // is reported as Wait.
                for (int i = 0, iNum = Input.touches.Length; i < iNum; i++)
                {
                    if (Input.touches[i].phase == TouchPhase.Canceled)
                    {
                        continue;
                    }
                    touch = Input.touches[i];
                    activeTouch = true;
                    break;
                }

                if (!activeTouch)
                {
                    return Event.Wait;
                }

            }

            //カメラが取れなかったら動かせないにしてみる
            if (targetCamera == null)
            {
                return Event.Wait;
            }

            // The first judge that does not return None decides the event; with no touches every
            // judge fails on touchCount and the result is Wait.
            _event = JudgeDown();
            if (_event != Event.None)
            {
                return _event;
            }

            _event = JudgeUp();
            if (_event != Event.None)
            {
                return _event;
            }

            _event = JudgeStationary();
            if (_event != Event.None)
            {
                return _event;
            }

            _event = JudgeMove();
            if (_event != Event.None)
            {
                return _event;
            }

            //ここまでの処理で動かないとき
            return Event.Wait;
        }

        private Event JudgeDown()
        {
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Began &&
                    Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
            if (admit)
            {
                // The down position is the reference for the Stationary judge, so drift is
                // measured from where the finger first landed, not from the previous frame.
                oldScreenPosition = touch.position;
            }

            //下に降ろした時
            return admit ? Event.Down : Event.None;
        }

        private Event JudgeUp()
        {
            //上げた時
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Ended &&
                    Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
            return admit ? Event.Up : Event.None;
        }

        private Event JudgeStationary()
        {
            float amount = 0;

            //ドラッグしている時
            admit = Input.touchCount > 0 &&
                    (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) &&
                    Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);

            //指をおろした場合のみ移動量の計算をする
            if (admit)
            {
                amount = Vector2.Distance(touch.position, oldScreenPosition);
            }

            //静止
            //指定の値よりも小さく動いた場合
            if (admit)
            {
                return Mathf.Abs(amount) / Screen.height <= StationaryAdjust ? Event.Stationary : Event.Move;
            }
            else
            {
                return Event.None;
            }
        }

        private Event JudgeMove()
        {
            //移動
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Moved &&
                    Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
            return admit ? Event.Move : Event.None;
        }
    }
}
