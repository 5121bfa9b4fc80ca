/*
 * Launches the shared BlockEffect animation in one of two ways: between two blocks, or from a
 * block to the moves-left display of that block's BlockManager.
 */
using UnityEngine;

/// <summary>
/// タイムボムが爆発したときの演出。残り手数表示へも飛ばす.
/// </summary>
public class TimeBombBlockEffect : BlockEffect
{
	public void Create(Block from, Block to)
	{
		this.CreateEffect(from.transform.position, to.transform.position);
	}

	/// <summary>
	/// ブロックから残り手数表示（BlockManager.restTouch）へ飛ぶ.
	/// </summary>
	public void CreateRestTouch(Block block)
	{
		this.CreateEffect(block.transform.position, block.blockManager.restTouch.transform.position);
	}
}
