using UnityEngine;

public class RankingIndex : MonoBehaviour
{
    public UILabel playerName;                // プレイヤー名
    public UILabel rank;                      // ランク
    public UILabel date;                      // 日付
    public UILabel point;                     // ポイント
    public UILabel stage;                     // ステージまで到達
    public UILabel country;                   // 国
    public UISprite countrySprite;            // 国のsprite

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
