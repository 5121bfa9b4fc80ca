/*
 * Create uses the last instance whose Awake ran, kept in a static field. Calling it before any
 * instance has awoken throws NullReferenceException.
 */
using UnityEngine;

/// <summary>
/// ブロックが消えるときの演出.
/// </summary>
public class ReleaseEffect : BlockEffect
{
	static ReleaseEffect instance;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public static void Create(Block block)
	{
		instance.CreateEffect(block.transform.position, block.transform.position);
	}
}
