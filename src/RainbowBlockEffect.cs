/*
 * Plays the rainbow effect on a block by passing its position as both CreateEffect arguments, then
 * plays the rainbow sound.
 */
using UnityEngine;

/// <summary>
/// 虹ブロックの同色消しの演出.
/// </summary>
public class RainbowBlockEffect : BlockEffect
{
	public void Create(Block block)
	{
		this.CreateEffect(block.transform.position, block.transform.position);
		MainManager.instance.PlaySound(MainManager.SoundType.Rainbow, true);
	}
}
