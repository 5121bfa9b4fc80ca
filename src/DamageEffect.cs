/*
 * Plays the damage effect at the block's position, which is passed as both effect points, and then
 * plays the damage sound.
 */
using UnityEngine;

/// <summary>
/// 耐久のあるブロックが削られたときの演出.
/// </summary>
public class DamageEffect : BlockEffect
{
	public void Create(Block block)
	{
		this.CreateEffect(block.transform.position, block.transform.position);
		MainManager.instance.PlaySound(MainManager.SoundType.Damage, true);
	}
}
