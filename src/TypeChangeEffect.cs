/*
 * Keeps the most recently awakened instance in a static field, so any code can start the
 * type-change animation at a block or ask whether it is playing. Create needs an instance to
 * exist, while CheckActive gives false without one.
 */
using UnityEngine;

/// <summary>
/// ブロックの種類が変わるときの演出.
/// </summary>
public class TypeChangeEffect : BlockEffect
{
	static TypeChangeEffect instance;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public static void Create(Block block)
	{
		instance.CreateEffect(block.transform.position, block.transform.position);
	}

	/// <summary>
	/// 演出中ならtrue.
	/// </summary>
	public static bool CheckActive()
	{
		return instance != null && instance.activeFlag;
	}
}
