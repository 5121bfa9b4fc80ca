/*
 * One entry of the achievement list. GetItem pays out a cleared reward at most once, saves the
 * next achievement id for this achievement's type, shows the reward in the manager's window and
 * passes this entry to the manager.
 */
using UnityEngine;

/// <summary>
/// 実績リストの1枠. 達成した実績の報酬を受け取るボタン(getButton)から GetItem が呼ばれる.
/// </summary>
public class AchieveBase : MonoBehaviour
{
	public AchieveManager achieveManager;
	public AchieveManager.Achieve achieve;
	public bool getItem;
	public bool clearFlag;
	public bool getFlag;
	public UISprite itemSprite;
	public UILabel itemLabel;
	public UILabel conditionLabel;
	public UILabel conditionNumLabel;
	public GameObject getButton;
	public UILabel getButtonLabel;
	public UILabel clearLabel;

	void GetItem()
	{
		// The reward can only be taken once the achievement is cleared and not yet received, and
		// getItem turns away any repeated press.
		if (getItem || !clearFlag || getFlag)
		{
			return;
		}
		getItem = true;

		AchieveManager.SetAchieveSaveId(achieve.achieveType, achieve.id + 1);
		BuyDiamondWindow.GetItem(achieve.itemCategory, achieve.itemId, achieve.itemNum);

		BuyDiamondWindow.SetSpriteName(achieveManager.getItemSprite, achieve.itemCategory, achieve.itemId);
		achieveManager.getItemWindow.openFlag = true;
		achieveManager.InsertAchieveFrameList(this);
	}
}
