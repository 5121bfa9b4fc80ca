/*
 * Plays the bomb effect on a block by passing its position as both CreateEffect arguments, then
 * plays the bomb sound.
 */
using UnityEngine;

/// <summary>
/// 爆弾ブロックの周囲消しの演出.
/// </summary>
public class NineReleaseEffect : BlockEffect
{
	public void Create(Block block)
	{
		this.CreateEffect(block.transform.position, block.transform.position);
		MainManager.instance.PlaySound(MainManager.SoundType.Bomb, true);
	}
}
