/*
 * Moves the widget's alpha up and down between minAlpha and 1 in a sine wave.
 */
using UnityEngine;

/// <summary>
/// 呼吸するように透明度を上げ下げする.
/// </summary>
public class BreathMoveColor : MonoBehaviour
{
	public float speed = 4f;
	public float minAlpha = 0.3f;

	UIWidget widget;
	float timer;

	void Awake()
	{
		this.widget = this.GetComponent<UIWidget>();
	}

	void Update()
	{
		this.timer += Time.deltaTime;
		// The sine is mapped from -1..1 to 0..1, so with minAlpha 0.3 the alpha runs from 0.3 to
		// 1.
		this.widget.alpha = this.minAlpha + (1f - this.minAlpha) * (0.5f + Mathf.Sin(this.timer * this.speed) * 0.5f);
	}
}
