/*
 * Scales the object up and down in a sine wave around the scale it had in Awake; disabling it
 * restores that scale and restarts the cycle.
 */
using UnityEngine;

/// <summary>
/// 呼吸するように拡大縮小を繰り返す.
/// </summary>
public class BreathMove : MonoBehaviour
{
	public float speed = 4f;
	public float range = 0.05f;

	Vector3 defaultScale;
	float timer;

	void Awake()
	{
		this.defaultScale = this.transform.localScale;
	}

	void OnDisable()
	{
		this.transform.localScale = this.defaultScale;
		this.timer = 0f;
	}

	void Update()
	{
		this.timer += Time.deltaTime;
		// With range 0.05 the scale swings between 0.95 and 1.05 times the default.
		this.transform.localScale = this.defaultScale * (1f + Mathf.Sin(this.timer * this.speed) * this.range);
	}
}
