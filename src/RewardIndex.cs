/*
 * Holds one reward's values and the widgets that show them. It has no logic, so the labels and
 * icon are set by other code.
 */
using UnityEngine;

public class RewardIndex : MonoBehaviour
{
    public int id;                            // 報酬ID
    public int presentType;                   // プレゼントの種類
    public int presentId;                     // プレゼントID
    public int elementVolume;                 // 個数
    public UILabel getCountLabel;             // 個数表示
    public UILabel itemNameLabel;             // アイテム名
    public UILabel getRankLabel;              // 獲得条件(順位・ポイント)
    public UISprite icon;                     // アイテムアイコン
}
