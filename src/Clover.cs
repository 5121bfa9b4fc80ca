/*
 * Gives each shown leaf a random color and lets the block test and drop leaves by color. When no
 * leaves remain, it increments the manager's clover count, clears the block's reference and
 * destroys itself. ColorCheck with breakFlag false only marks a leaf, and the next ColorBreak
 * drops it; only one marked leaf is remembered at a time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クローバー。葉ごとに色があり、同じ色のブロックが隣で消えると葉が落ちる。全部落ちると集めた数になる.
/// </summary>
public class Clover : MonoBehaviour
{
	public List<UISprite> leafSprites;

	const string leafSpriteName = "block_42_";

	BlockManager blockManager;
	Block block;
	/// <summary>
	/// 葉ごとの色。落ちた葉は-1.
	/// </summary>
	int[] leafColors = new int[0];
	/// <summary>
	/// -1 means no leaf is marked.
	/// </summary>
	int hitLeaf = -1;

	public void InitClover(int leafNum, int colorTotal, UISprite sprite, BlockManager blockManager, Block block)
	{
		this.blockManager = blockManager;
		this.block = block;
		this.leafColors = new int[leafNum];
		for (int n=0; n<leafNum; n++)
		{
			// The upper bound is exclusive, so colors run from 0 to colorTotal-1.
			this.leafColors[n] = Random.Range(0, colorTotal);
		}
		for (int n=0; n<this.leafSprites.Count; n++)
		{
			if (n < leafNum)
			{
				// Sprite names count from 1, so color 0 uses "block_42_1".
				this.leafSprites[n].spriteName = leafSpriteName + (this.leafColors[n] + 1);
				// One above the block's depth so the leaves draw on top of it.
				this.leafSprites[n].depth = sprite.depth + 1;
			}
			this.leafSprites[n].gameObject.SetActive(n < leafNum);
		}
	}

	/// <summary>
	/// その色（allFlagなら何色でも）の葉が残っているか。breakFlagならその葉を落とす、でなければ次のColorBreakで落とす葉にする.
	/// </summary>
	public bool ColorCheck(int color, bool breakFlag, bool allFlag)
	{
		for (int n=0; n<this.leafColors.Length; n++)
		{
			// Fallen leaves are skipped, and the first matching leaf in index order is taken.
			if (this.leafColors[n] == -1 || (!allFlag && this.leafColors[n] != color))
			{
				continue;
			}
			if (breakFlag)
			{
				this.BreakLeaf(n);
			}
			else
			{
				// A later call overwrites an earlier mark.
				this.hitLeaf = n;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 当たった葉を落とす。葉が残っていればtrue、なくなればクローバーを集めてfalse.
	/// </summary>
	public bool ColorBreak()
	{
		if (this.hitLeaf != -1)
		{
			this.BreakLeaf(this.hitLeaf);
			this.hitLeaf = -1;
		}
		// Any leaf still colored means the clover survives.
		for (int n=0; n<this.leafColors.Length; n++)
		{
			if (this.leafColors[n] != -1)
			{
				return true;
			}
		}
		this.blockManager.cloverCurrent++;
		this.block.clover = null;
		Destroy(this.gameObject);
		return false;
	}

	void BreakLeaf(int leaf)
	{
		this.leafColors[leaf] = -1;
		// leafNum can exceed the number of sprites, so only existing sprites are hidden.
		if (leaf < this.leafSprites.Count)
		{
			this.leafSprites[leaf].gameObject.SetActive(false);
		}
		ReleaseEffect.Create(this.block);
	}
}
