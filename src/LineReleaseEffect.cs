/*
 * Plays the line-clear effect at the block's position and the line release sound.
 */
using UnityEngine;

/// <summary>
/// 光りブロックの一列消しの演出。横と縦で別のテンプレートを持つ.
/// </summary>
public class LineReleaseEffect : BlockEffect
{
	public void Create(Block block)
	{
		this.CreateEffect(block.transform.position, block.transform.position);
		MainManager.instance.PlaySound(MainManager.SoundType.LineRelease, true);
	}
}
