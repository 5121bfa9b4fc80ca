using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out items on an ellipse driven by one angle. Dragging turns it, and after release the
/// nearest slot snaps to the front. Only items with a sprite, an active sprite and a panel take
/// part.
/// </summary>
public class CircleRotation : MonoBehaviour
{
	[SerializeField]
	private List<CircleRotationItem> itemList = new List<CircleRotationItem>();
	[SerializeField]
	private float width = 50.0f; // 横範囲
	[SerializeField]
	private float height = 15.0f; // 縦範囲
	[SerializeField]
	private float speed = 0.01f; // ドラッグの時の速度
	[SerializeField]
	private float autoSpeed = 0.05f; // 自動の時の速度
	[SerializeField]
	private float angle = 0f; // 移動量
	[SerializeField]
	private bool scale = false; // manipulate the scale
	[SerializeField]
	private float scaleScale = 1.0f; // スケール倍率
	[SerializeField]
	private float scaleMin = 0.5f; // スケール最小値


	[SerializeField]
	private bool alpha = false; // manipulate the alpha
	[SerializeField]
	private float alphaScale = 1f; // alpha倍率
	[SerializeField]
	private float alphaMin = 0.5f; // alpha最小値

	[SerializeField]
	private bool gray = false; // manipulate the color
	[SerializeField]
	private float grayScale = 1f; // gray倍率
	[SerializeField]
	private float grayMin = 0.5f; // gray最小値

	[SerializeField]
	private bool frontDisp = false; // 前方に来たときに明るくするか
	[SerializeField]
	private float frontAlphaScale = 2f; // frontAlpha倍率
	[SerializeField]
	private float frontAlphaMinus = 0.5f; // frontAlpha引かれる値
	[SerializeField]
	private float frontAlphaMin = 0.0f;

	private List<CircleRotationItem> itemSotrList = new List<CircleRotationItem>(); // display sort list

	public bool onlyMode; // mode: only object
	public int onlyIndex = -1; // if mpde is only
	private bool autoOnlyMode; // onlyMode set by Update, as only one item was usable

	private const float TwoPI = 2 * Mathf.PI;
	private Vector3 pos;// pos
	private float sin, cos, value; // temporary variable
	private bool drag; // prameter: dragging
	[SerializeField]
		private bool autoMove = true; // 止まった時に自動で一番前にか
	private bool autoComplete; // parameter: auto complete
	private bool targetCheck; // parameter: target angle
	private float targetAngle; // target angle
	private float movePower = 0f; // power
	[SerializeField]
		private float forgiveAngle = 0.1f; // ゆるす範囲
	private List<float> targetList = new List<float>();
	/// <summary>
	/// -1 means no pending request.
	/// </summary>
	private int setAngleFromIndex = -1;

	/// <summary>
	/// 常にFalseにしたいインスタンス
	/// </summary>
	public static List< MonoBehaviour > InvalidObjectList = new List< MonoBehaviour >();
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		// not have item list
		if (itemList == null || itemList.Count <= 0) {
			return;
		}
		// Counts the usable items. onlyId ends on the last usable index, which is the only one
		// when count is 1.
		int count = 0;
		int onlyId = -1;
		for (int i = 0, max = itemList.Count; i < max; i++)
		{
			// not sprite or not active
			if (itemList[i].sprite == null
			  || !itemList[i].sprite.gameObject.activeSelf
				|| itemList[i].panel == null)
			{
				continue ;
			}
			count++;
			onlyId = i;
		}
		if(count <= 0)
		{
			return ;
		}
		else if(count == 1)
		{
			onlyMode = true;
			onlyIndex = onlyId;
			autoOnlyMode = true;
		}
		// more items are usable again
		else if(autoOnlyMode)
		{
			onlyMode = false;
			autoOnlyMode = false;
		}
		// A pending index from SetAngleFromIndexLater is given in whole-list terms; it is
		// converted to the position among usable items before use.
		if(setAngleFromIndex != -1)
		{
			// Walking down from the end, each unusable item below the request lowers it by one,
			// and an unusable requested item cancels it. Example: request 3 with item 1 unusable
			// becomes 2.
			for (int i = itemList.Count - 1; i >= 0; i--)
			{
				// not sprite or not active
				if (itemList[i].sprite == null
				  || !itemList[i].sprite.gameObject.activeSelf
					|| itemList[i].panel == null)
				{
					if(setAngleFromIndex > i)
					{
						setAngleFromIndex--;
					}
					else if(setAngleFromIndex == i)
					{
						setAngleFromIndex = -1;
					}
					continue ;
				}
			}
			SetAngleFromIndex(count);
			setAngleFromIndex = -1;
		}
		// the only one
		if (onlyMode && onlyIndex >= 0 && itemList != null && itemList.Count > onlyIndex)
		{
			for (int i = 0, max = itemList.Count; i < max; i++)
			{
				if (itemList[i].sprite == null
				|| itemList[i].panel == null)
				{
					continue ;
				}
				// only one
				if (onlyIndex != i)
				{
					itemList[i].panel.gameObject.SetActive(false);
				}
				// A sprite.
				else
				{
					itemList[i].panel.gameObject.SetActive(true);
					// Angle 0 is the front slot: x 0, y -height, z -width, value 1.
					sin = Mathf.Sin(0f);
					cos = Mathf.Cos(0f);
					Calc(i, sin, cos);
				}
				itemList[i].index = i;
			}
		}
		// more
		else
		{ 
			itemSotrList.Clear();
			int num = 0;
			for (int i = 0, max = itemList.Count; i < max; i++)
			{
				if (itemList[i].sprite == null
				|| itemList[i].panel == null)
				{
					continue ;
				}
				// A sprite.
				if (itemList[i].sprite.gameObject.activeSelf)
				{
					itemList[i].panel.gameObject.SetActive(true);
				}
				// Sprite not active.
				else
				{
					continue ;
				}
				// Usable items are spaced evenly; with 4 items they sit at 0, π/2, π and 3π/2,
				// plus angle. Inactive items take no slot.
				sin = Mathf.Sin(TwoPI * ((float)num / (float)count) + angle);
				cos = Mathf.Cos(TwoPI * ((float)num / (float)count) + angle);

				Calc(i, sin, cos);
				itemList[i].index = i;
				itemSotrList.Add(itemList[i]);
				num++;
			}

			// Sorts back to front by z. The values are truncated to int, so items less than one
			// unit apart may keep either order.
			itemSotrList.Sort(
				delegate (CircleRotationItem a, CircleRotationItem b)
				{
					return( (int)b.panel.transform.localPosition.z - (int)a.panel.transform.localPosition.z );
				}
			);
				for (int i = 0, max = itemSotrList.Count; i < max; i++)
				{
					if (itemSotrList[i].panel == null)
					{
						continue ;
					}
					// ソート
					// NGUIパネルのソート以外のソートは禁止
					// NGUIのputDepthが-1が入ると、エラーが出る
					itemSotrList[i].panel.depth = ( i - itemSotrList.Count );

				}
				// autoMove true
				if (!drag && autoMove)
				// not auto complete
				if (!autoComplete)
				{
				// target angle not search
				if (!targetCheck)
				{
					// serch found
					targetCheck = true;
					// This local angle is the slot step; this.angle is the carousel angle.
					float angle = TwoPI / count;
					float localAngle = 99999;
					float targetTallAngle = 99999;
					int index = 0;
					targetList.Clear();
					// Candidates are multiples of the step. With all 4 items usable there are nine
					// values, from -2π to 2π in π/2 steps.
					for (int i = 0, max = count * 2 + 1; i < max; i++)
					{
						targetList.Add( angle * (i - count) );
					}
					// moving target from list
					for (int i = 0, max = targetList.Count; i < max; i++)
					{
						// distinction near the angle
						targetTallAngle = Mathf.Abs( this.angle - targetList[i] );
						if(localAngle > targetTallAngle)
						{
							localAngle = targetTallAngle;
							index = i;
							this.targetAngle = targetList[i];
						}
					}
					// forgive
					if(Mathf.Abs(localAngle) > angle * forgiveAngle)
					{
						// if angle is small after and move left
						if(this.angle - this.targetAngle > 0 &&  this.movePower > 0)
						{
							// from next index
							this.targetAngle = targetList[( index + 1 ) % targetList.Count ];
						}
						// if angle is small after and move right
						else if(this.angle - this.targetAngle < 0 &&  this.movePower < 0)
						{
							// from last index
							this.targetAngle = targetList[(index - 1 + targetList.Count) % targetList.Count];
						}
					}
				}
				// angle is not enough
				if(this.angle > this.targetAngle)
				{
					// keep speed < value
					this.angle -= this.autoSpeed;
					// keep angle > value
					if (this.angle <= this.targetAngle)
					{
						this.angle = this.targetAngle;
						this.autoComplete = true;
					}
				}
				// angle is not enough
				else if(this.angle < this.targetAngle)
				{
					// keep speed > value
					this.angle += this.autoSpeed;
					// keep angle < value
					if (this.angle >= this.targetAngle)
					{
						this.angle = this.targetAngle;
						this.autoComplete = true;
					}
				}
				this.AngleCheck();
				}
		}
	}
	/// <summary>
	/// Raises the press event.
	/// </summary>
	/// <param name="isDown">If set to <c>true</c> is down.</param>
	public void OnPress (bool isDown)
	{
		// Listed behaviours are disabled while a carousel is pressed and re-enabled on release.
		// The list is static and shared by every instance.
		for (int i = 0, max = InvalidObjectList.Count; i < max; i++)
		{

			if (InvalidObjectList[i] == null)
			{
				continue ;
			}
			InvalidObjectList[i].enabled = !isDown;
		}
		drag = isDown;
		if (isDown)
		{
			// parma reset
			autoComplete = false;
			targetCheck = false;
			movePower = 0f;
		}
	}

	/// <summary>
	/// added ondrag event
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		// Single-item mode ignores drags.
		if(onlyMode)
		{
			return ;
		}

		this.angle = this.angle + delta.x * speed;
		this.movePower += delta.x * speed;
		AngleCheck();
	}

	// 角度調整
	private void AngleCheck()
	{
		// One wrap per call keeps angle within -2π..2π, as long as a single change is smaller than
		// 2π.
		if (this.angle >= TwoPI)
		{
			this.angle -= TwoPI;
		}
		// 逆回転も対応（仮だが・・・）
		else if(this.angle <= -TwoPI)
		{
			this.angle += TwoPI;
		}
	}

	private void ChangeAutoMove()
	{
		autoMove = !autoMove;
	}

	private void Calc(int i, float sin, float cos)
	{
		// 0~1の値を生成
		value = (cos + 1) / 2;

		// Example with width 50 and height 15: the front is at (0, -15, -50), the back at (0, 15,
		// 50), and the sides at x ±50. value is 1 at the front, 0.5 at the sides and 0 at the
		// back.
		pos.x = width * sin;
		pos.y = -height * cos;
		pos.z = -width * cos;

		itemList[i].panel.transform.localPosition = pos;

		if (scale)
		{
			// Scale is capped at 1 and floored at scaleMin. With the defaults, the front gets 1
			// and everything from the sides back gets 0.5.
			float setScale = value * scaleScale;
			if (setScale > 1)
			{
				setScale = 1;
			}
			else if(setScale < scaleMin)
			{
				setScale = scaleMin;
			}
			itemList[i].sprite.transform.localScale = 
				Vector3.one * setScale;
		}
		// 色合い
		if (gray)
		{
			// Gray has a floor but no upper cap.
			float setGray = value * grayScale;
			if (setGray < grayMin)
			{
				setGray = grayMin;
			}
			itemList[i].sprite.color = 
				new Color(setGray, setGray, setGray);
		}
		// 透明度
		if (alpha)
		{
			float setAlpha = value * alphaScale;
			if (setAlpha < alphaMin)
			{
				setAlpha = alphaMin;
			}
			itemList[i].sprite.alpha = setAlpha;
		}
		// 前面表示
		if (frontDisp)
		if (itemList[i].frontDisp != null)
		{
			// With the defaults (2, 0.5, 0), the front gets 1.5, the sides 0.5, and anything with
			// a value under 0.25 gets 0.
			float frontAlpha = value * frontAlphaScale - frontAlphaMinus;
			
			if (frontAlpha < frontAlphaMin)
			{
				frontAlpha = frontAlphaMin;
			}
			itemList[i].frontDisp.alpha = frontAlpha;
		}
	}

	/// <summary>
	/// メインスレッドから角度を設定する、不定にしたい時は下記関数を使用するのだ
	/// <see cref="SetAngleFromIndexLater">Set The <c>itemCount</c> Later.</see> 
	/// </summary>
	/// <param name="itemCount">Item count.</param>
	public void SetAngleFromIndex(int itemCount)
	{
		// Indexes outside 0..itemCount-1 are ignored.
		if (itemCount <= setAngleFromIndex || setAngleFromIndex < 0)
		{
			return ;
		}
		// Set the angle
		float angle = TwoPI / itemCount;
		// Item k sits at 2πk/count + angle, so this puts the given item at 0, the front. Example:
		// 4 items and index 1 give -π/2.
		this.angle = angle * (- setAngleFromIndex);
	}
	
	/// <summary>
	/// Sets the angle later.
	/// </summary>
	/// <param name="itemCount">Item count.</param>
	public void SetAngleFromIndexLater(int index)
	{
		// Applied on the next Update, after the index is remapped to usable-item order.
		setAngleFromIndex = index;
	}
}
