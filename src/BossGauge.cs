/*
 * Holds a boss gauge's face and gauge sprites and has no behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// ボスの体力ゲージ。BlockManager.CreateBossGaugeで複製され、Block.AddLifeで減る.
/// </summary>
public class BossGauge : MonoBehaviour
{
	public UISprite face;
	public UISprite gauge;
}
