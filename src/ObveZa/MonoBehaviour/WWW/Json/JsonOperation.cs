/*
 * Holds one request. The constructor only stores the URL, callbacks and key/value pairs, and Start
 * runs Connect as a coroutine on JsonManager's host object. Connect sends a GET when there are no
 * pairs and a form POST otherwise, then waits for the response. It then calls success or failure,
 * and finally after either. GetJson and DebugLog read the stored WWW afterwards.
 */
using System;
using System.Collections;

namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// 1回の通信です。返事はフレームの中でコールバックに渡します
    /// </summary>
    public class JsonOperation
    {
        private string url;
        private string[] keyValues;
        private Action<JsonOperation> success;
        private Action<JsonOperation> failure;
        private Action<JsonOperation> @finally;
        private UnityEngine.WWW www = null;

        public JsonOperation(string url, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally, string[] keyValues)
        {
            this.url = url;
            this.success = success;
            this.failure = failure;
            this.@finally = @finally;
            // Null becomes an empty array so Connect and DebugLog can read Length and join the
            // values without null checks.
            this.keyValues = keyValues ?? new string[0];
        }

        /// <summary>
        /// 送信します
        /// </summary>
        public void Start()
        {
            JsonManager.Thread.StartCoroutine(Connect());
        }

        private IEnumerator Connect()
        {
            if (keyValues.Length == 0)
            {
                www = new UnityEngine.WWW(url);
            }
            else
            {
                var form = new UnityEngine.WWWForm();
                // The condition i + 1 < Length skips an unpaired last key; for example, five items
                // send at most two fields.
                for (int i = 0; i + 1 < keyValues.Length; i += 2)
                {
                    // 値が null のキーは送らない
                    if (keyValues[i + 1] != null)
                    {
                        form.AddField(keyValues[i], keyValues[i + 1]);
                    }
                }
                www = new UnityEngine.WWW(url, form);
            }

            yield return www;

            // A null or empty error counts as success. Each callback runs only if it was given.
            if (string.IsNullOrEmpty(www.error))
            {
                if (success != null)
                {
                    success(this);
                }
            }
            else if (failure != null)
            {
                failure(this);
            }

            if (@finally != null)
            {
                @finally(this);
            }
        }

        /// <summary>
        /// 返事の Json を T の public フィールドに読みます。読めない時は null です
        /// </summary>
        public T GetJson<T>() where T : class
        {
            try
            {
                // If www is still null, the exception from reading it is caught as well, so the
                // result is null.
                return LitJson.JsonMapper.ToObject<T>(www.text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void DebugLog()
        {
            UnityEngine.Debug.Log("JsonOperation url : " + url + "\nparams : " + string.Join(", ", keyValues)
                + "\nerror : " + (www == null ? "(not sent)" : www.error) + "\ntext : " + (www == null ? string.Empty : www.text));
        }
    }
}
