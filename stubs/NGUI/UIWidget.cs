// Stand-in for NGUI's UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture and UIAtlas: they keep what the game shows.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	abstract public float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>
	/// The setters here only store the value; NGUI's also mark the widget changed so it redraws.
	/// </summary>
	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// Here the floor is always 2; NGUI uses the widget's minWidth, which for a sliced sprite also
	/// covers its borders.
	/// </summary>
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }

	public void SetDimensions (int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// Snaps the position to whole pixels and the scale to one, as NGUI does.
	/// </summary>
	virtual public void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;

		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;

	public Flip flip { get { return mFlip; } set { mFlip = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = string.IsNullOrEmpty(value) ? "" : value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>
	/// Sizes the widget to its texture, then snaps it.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		if (mTexture != null)
		{
			width = mTexture.width;
			height = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineCount = 0;

	public string text { get { return mText; } set { mText = string.IsNullOrEmpty(value) ? "" : value; } }

	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); } }
}

public class UIAtlas : MonoBehaviour
{
}
