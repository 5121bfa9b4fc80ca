/*
 * The last EnemyExplosion to run Awake becomes the static instance, so Create works only after one
 * has awakened; it then plays the explosion effect and sound at the block.
 */
using UnityEngine;

/// <summary>
/// 敵ブロックを倒したときの爆発.
/// </summary>
public class EnemyExplosion : BlockEffect
{
	static EnemyExplosion instance;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public static void Create(Block block)
	{
		instance.CreateEffect(block.transform.position, block.transform.position);
		MainManager.instance.PlaySound(MainManager.SoundType.EnemyExplosion, true);
	}
}
