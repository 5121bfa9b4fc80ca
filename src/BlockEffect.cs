/*
 * Spawns copies of a hidden template object and, each frame, moves each copy from its start point
 * toward its end point while growing and fading it, destroying it once effectTime has passed.
 * Subclasses start effects through CreateEffect, and Update advances them. Four parallel lists
 * hold each copy's object, endpoints and elapsed time, and they must stay index-aligned.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 盤面エフェクトの共通部分。テンプレートを複製してブロックの位置で再生し、effectTimeで消す.
/// </summary>
public class BlockEffect : MonoBehaviour
{
	public GameObject effectBase;
	public float effectTime = 0.5f;

	List<GameObject> effectList = new List<GameObject>();
	List<Vector3> fromList = new List<Vector3>();
	List<Vector3> toList = new List<Vector3>();
	List<float> timerList = new List<float>();

	protected virtual void Awake()
	{
		// The template is hidden so that only the clones show; an overriding Awake has to call
		// this one or the template stays visible.
		this.effectBase.SetActive(false);
	}

	/// <summary>
	/// fromからtoへ動きながら広がって消える.
	/// </summary>
	protected void CreateEffect(Vector3 from, Vector3 to)
	{
		GameObject effect = Instantiate(this.effectBase);
		// The clone shares the template's parent so that it lives in the same hierarchy and keeps
		// its scale.
		effect.transform.parent = this.effectBase.transform.parent;
		effect.transform.localScale = this.effectBase.transform.localScale;
		effect.transform.position = from;
		effect.SetActive(true);
		ParticleSystem particle = effect.GetComponent<ParticleSystem>();
		if (particle != null)
		{
			particle.Play();
		}
		this.effectList.Add(effect);
		this.fromList.Add(from);
		this.toList.Add(to);
		this.timerList.Add(0f);
	}

	/// <summary>
	/// 再生中のエフェクトがあるか.
	/// </summary>
	public bool activeFlag
	{
		get{ return this.effectList.Count > 0; }
	}

	void Update()
	{
		// Iterating backwards lets RemoveAt drop finished entries without skipping the next one.
		for (int n=this.effectList.Count - 1; n>=0; n--)
		{
			this.timerList[n] += Time.deltaTime;
			// With effectTime 0.5 and a timer of 0.25, rate is 0.5, which puts the copy halfway
			// along its path at 1.5 times the template scale with alpha 0.5.
			float rate = this.timerList[n] / this.effectTime;
			if (rate >= 1f)
			{
				Destroy(this.effectList[n]);
				this.effectList.RemoveAt(n);
				this.fromList.RemoveAt(n);
				this.toList.RemoveAt(n);
				this.timerList.RemoveAt(n);
				continue;
			}
			this.effectList[n].transform.position = Vector3.Lerp(this.fromList[n], this.toList[n], rate);
			this.effectList[n].transform.localScale = this.effectBase.transform.localScale * (1f + rate);
			UIWidget widget = this.effectList[n].GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.alpha = 1f - rate;
			}
		}
	}
}
