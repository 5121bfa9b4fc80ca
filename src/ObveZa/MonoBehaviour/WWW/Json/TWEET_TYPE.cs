namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// つぶやきの種類(サーバーへ送る type)
    /// </summary>
    public enum TWEET_TYPE
    {
        HOME,
    }
}
