/*
 * Sends an HTTP request with WWW, parses the JSON reply into Result with JsonUtility, and reports
 * through a success or a failure callback. Each constructor starts a coroutine on a hidden host
 * object that survives scene loads. The coroutine builds an optional form from key/value
 * parameters and polls the request each frame until it finishes or the time limit passes, then
 * checks and parses the body. CurrentStatus holds the outcome, Log holds the last report, and
 * IsComplete turns true when the coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Json
{
    public class JsonController<Result>
        where Result : class
    {
        /// <summary>
        /// The limit is in seconds. The constructor without a limit uses this value, while passing
        /// null to the other constructor disables the timeout.
        /// </summary>
        public const float DefaultTimeLimit = 30;

        /// <summary>
        /// The request starts inside the constructor, so the callbacks fire on a later frame. Keep
        /// the instance if you need to poll IsComplete or CurrentStatus.
        /// </summary>
        public JsonController(string url, System.Action<Result> success, System.Action failure, params object[] parameter)
        {
            Initialise(url, DefaultTimeLimit, success, failure, parameter);
        }

        public JsonController(string url, float? timeLimit, System.Action<Result> success, System.Action failure, params object[] parameter)
        {
            Initialise(url, timeLimit, success, failure, parameter);
        }

        /// <summary>
        /// This field is static per closed generic type, so each Result type creates its own host
        /// object the first time it is used.
        /// </summary>
        private static MonoBehaviour monoBehaviour = null;
        /// <summary>
        /// It is set only in the coroutine's finally block, so it stays false when an empty url
        /// stops the start.
        /// </summary>
        public bool IsComplete { get; private set; }
        public JsonConnectionStatus CurrentStatus { get; private set; }
        public string Log { get; private set; }

        // ============================================================ //
        // Initialise
        // ============================================================ //
        #region Initialise
        private void Initialise(string url, float? timeLimit, System.Action<Result> success, System.Action failure, params object[] parameter)
        {
            // An empty url logs and returns before Log is set or a coroutine starts, so Log stays
            // null and CurrentStatus keeps its default value.
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("urlが設定されていません。");
                return;
            }

            Log = string.Empty;
            // Threadの開始
            StartCoroutine(ConnectThread(url, timeLimit, success, failure, parameter));
        }

        private IEnumerator ConnectThread(string url, float? timeLimit, System.Action<Result> success, System.Action failure, params object[] parameter)
        {
            WWWForm form = null;
            Dictionary<string, string> post = null;

            // Parameters alternate key, value. With none, the request is a GET. With an odd count,
            // DictionaryToWWWForm leaves form null, so the request still goes out as a GET.
            if (parameter != null && parameter.Length > 0)
            {
                DictionaryToWWWForm(out form, out post, parameter);
            }
            else
            {
                form = null;
            }

            WWW www = null;
            if(form == null)
            { 
                www = new WWW(url);
            }
            else
            {
                www = new WWW(url, form);
            }

            CurrentStatus = JsonConnectionStatus.Connecting;
            // The timeout uses wall-clock time, measured from just after the request is created.
            var startTime = System.DateTime.Now;

            try
            {
                while (true)
                {
                    // 取得完了チェック
                    if (www.isDone)
                    {
                        // isDone is checked before the time limit, so a request that has finished
                        // wins even when the limit has also passed.
                        OnWWWIsDone(www, post, success, failure);
                        break;
                    }

                    // Timeout設定されていたら判定する
                    if (timeLimit.HasValue && timeLimit <= (System.DateTime.Now - startTime).TotalSeconds)
                    {
                        OnTimeOut(www, post, failure);
                        break;
                    }

                    yield return null;
                }   
            }
            finally
            {
                // The finally block sets IsComplete even when a callback throws.
                IsComplete = true;
            }
        }

        /// <summary>
        /// Runs the checks in order: body shape, deserialization, then the JsonBase fields. The
        /// first check that fails sets CurrentStatus, calls failure and returns. When the result is
        /// null, Failure replaces any JsonDeserializationFailure that GetJsonObject set. The
        /// finally block always rebuilds Log and writes it as an error on every failure path.
        /// </summary>
        private void OnWWWIsDone(WWW www, Dictionary<string, string> post, System.Action<Result> success, System.Action failure)
        {
            // Logを出力するか
            bool isErrorLog = false;

            try
            {
                // Jsonチェック
                if (!IsJson(www))
                {
                    isErrorLog = true;
                    CurrentStatus = JsonConnectionStatus.JsonLack;
                    if (failure != null)
                        failure();

                    return;
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    isErrorLog = true;
                    CurrentStatus = JsonConnectionStatus.WWWError;
                    if (failure != null)
                        failure();

                    return;
                }

                // Jsonオブジェクトの作成
                var resultObj = GetJsonObject(www.text);

                if (resultObj == null)
                {
                    isErrorLog = true;

                    CurrentStatus = JsonConnectionStatus.Failure;
                    if (failure != null)
                        failure();

                    return;
                }

                // サーバーから帰ってきたエラーメッセージをチェック
                var jsonBase = resultObj as JsonBase;
                // A Result type that does not derive from JsonBase always fails here. Success
                // needs eof true and an empty error.
                if (jsonBase == null || !string.IsNullOrEmpty(jsonBase.error) || !jsonBase.eof)
                {
                    isErrorLog = true;

                    CurrentStatus = JsonConnectionStatus.Failure;
                    if (failure != null)
                        failure();

                    return;
                }

                CurrentStatus = JsonConnectionStatus.Success;
                if (success != null)
                    success(resultObj);
            }
            finally
            {
                // The report includes the URL, the posted values, and either the body or the WWW
                // error.
                Log =
                    "JsonController : " + CurrentStatus + "\n"
                    + ToLog(www, post);
                if (isErrorLog)
                {
                    Debug.LogError(Log);
                }
                else
                {
                    Debug.Log(Log);
                }
            }
        }

        /// <summary>
        /// A timeout is logged with Debug.Log, not as an error, and it leaves Log unchanged.
        /// </summary>
        private void OnTimeOut(WWW www, Dictionary<string, string> post, System.Action failure)
        {
            CurrentStatus = JsonConnectionStatus.TimeOut;

            Debug.Log("JsonController : TimeOut\n" + ToLog(www, post));

            if (failure != null)
                failure();
        }

        /// <summary>
        /// The host object is created lazily and marked DontDestroyOnLoad, so running requests
        /// survive scene changes. Unity's null check treats a destroyed host as null, so the next
        /// call creates a new one.
        /// </summary>
        private void StartCoroutine(IEnumerator routine)
        {
            if (monoBehaviour == null)
            {
                var thread = new GameObject("Json Thread");
                UnityEngine.Object.DontDestroyOnLoad(thread);

                monoBehaviour = thread.AddComponent<JsonThread>();
            }

            monoBehaviour.StartCoroutine(routine);
        }
        #endregion

        #region

        /// <summary>
        /// Walks the parameters two at a time as key and value, calling ToString on each. A null
        /// value skips the whole pair, and array values are flattened by SetFromArray. Example:
        /// ("id", 5, "tags", new[]{"a","b"}) sends id=5, tags=a and tags=b, and post holds id=5 and
        /// tags=b. A repeated non-array key throws from Dictionary.Add.
        /// </summary>
        private bool DictionaryToWWWForm(out WWWForm form, out Dictionary<string, string> post, params object[] paramater)
        {
            form = null;
            post = null;

            // 引数が nullだったら エラー
            if (paramater == null || paramater.Length <= 0)
            {
                Debug.LogError("formが設定されていません。");
                return false;
            }

            // 引数の数が キーと値のペアだったら
            if (paramater.Length % 2 == 0)
            {
                int n = 0;

                // formの作成
                form = new WWWForm();
                post = new Dictionary<string, string>();

                while (n < paramater.Length - 1)
                {
                    if (paramater[n + 1] != null)
                    {
                        if (paramater[n + 1] is Array)
                        {
                            SetFromArray(ref form, ref post, paramater[n].ToString(), paramater[n + 1] as Array);
                        }
                        else
                        {
                            if (paramater[n + 1] == null)
                            {
                                form.AddField(paramater[n].ToString(), (string)null);
                                post.Add(paramater[n].ToString(), (string)null);
                            }
                            else
                            {
                                form.AddField(paramater[n].ToString(), paramater[n + 1].ToString());
                                post.Add(paramater[n].ToString(), paramater[n + 1].ToString());
                            }
                        }
                    }

                    n += 2;
                }
                return true;
            }
            else 
            {
                Debug.LogError("Postするkeyとobjectの数が一致していません");
                return false;
            }
        }

        /// <summary>
        /// Each element becomes its own field under the same name, nested arrays are followed
        /// recursively, and null elements send an empty string. Because post is assigned through
        /// the indexer, it keeps only the last value per name.
        /// </summary>
        private void SetFromArray(ref WWWForm form, ref Dictionary<string, string> post, string fieldName, Array array)
        {
            if (array == null)
                return;

            foreach (var item in array)
            {
                if (item == null)
                {
                    form.AddField(fieldName, string.Empty);
                    post[fieldName] = string.Empty;
                }
                else
                {
                    if (item is Array)
                    {
                        SetFromArray(ref form, ref post, fieldName, item as Array);
                    }
                    else
                    {
                        form.AddField(fieldName, item.ToString());
                        post[fieldName] = item.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// This is only a shape test. It returns true when there is no error and the body starts
        /// with '{' and ends with '}', so trailing whitespace or a top-level array fails it.
        /// </summary>
        private bool IsJson(WWW www)
        {
            if (www == null || !string.IsNullOrEmpty(www.error))
                return false;

            var text = www.text;
            if (string.IsNullOrEmpty(text))
                return false;

            if (text[0] != '{' || text[text.Length - 1] != '}')
                return false;

            return true;
        }

        /// <summary>
        /// Exceptions from JsonUtility are caught and turned into a null return with
        /// JsonDeserializationFailure status. A null result from JsonUtility fails the type check
        /// and also returns null.
        /// </summary>
        private Result GetJsonObject(string wwwText)
        {
            System.Object resultObj = null;

            try
            {
                resultObj = JsonUtility.FromJson<Result>(wwwText);
            }
            catch
            {
                CurrentStatus = JsonConnectionStatus.JsonDeserializationFailure;
                Debug.LogError("Jsonのデシリアライズに失敗 : \n" + wwwText);
                return null;
            }

            if (resultObj is Result)
            {
                return (Result)resultObj;
            }
            else
            {
                Debug.LogError("Jsonオブジェクトのキャストに失敗 : " + typeof(Result).Name);
                return null;
            }
        }

        /// <summary>
        /// Builds a multi-line text: the URL, one line per posted key, then the body or the error.
        /// </summary>
        private string ToLog(WWW www, Dictionary<string, string> post)
        {
            var postLog = "Url : " +  www.url;
            if (post != null)
            {
                foreach (var key in post.Keys)
                {
                    postLog += "\nPost " + key + " : " + post[key];
                }
            }
            if (string.IsNullOrEmpty(www.error))
            {
                postLog += "\ntext : " + www.text;
            }
            else
            {
                postLog += "\nerorr : " + www.error;
            }

            return postLog;
        }
        #endregion
    }

    /// <summary>
    /// This empty component only hosts the request coroutines.
    /// </summary>
    public class JsonThread : MonoBehaviour
    {
    }
}
