// Stand-in for NGUI's UIPanel, UIScrollView, UIDragScrollView, SpringPanel and UIRoot.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// Offset of the clipping area, moved by a scroll view's drag.
	/// </summary>
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>
	/// Clipping area (center x, y, width, height) before the offset.
	/// </summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	// The old name of baseClipRegion.
	public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
}

public class SpringPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	static public List<UIRoot> list = new List<UIRoot>();

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }
}
