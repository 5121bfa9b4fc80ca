/*
 * Runs full-screen black fades as a per-frame state machine. StartFadeIn or StartFadeOut picks a
 * Set mode, which enables the background and creates a Fade. The next mode advances that Fade
 * until it finishes, and the Finish mode then notifies SceneManager. A fade-in hides the
 * background and returns to None; a fade-out leaves the screen black.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour
{
	public const float FADE_TIME = 0.5f;

	public UISprite background;
	public SceneManager scene;
	
	public Fade fade;
	/// <summary>
	/// Starts in FadeIn with fade null, so nothing moves until a Set mode runs.
	/// </summary>
	public Mode mode = Mode.FadeIn;
	public enum Mode
	{
		None,
		FadeInSet,
		FadeIn,
		FinishFadeIn,
		FadeOutSet,
		FadeOut,
		FinishFadeOut,
	}
	
	// ▲enum

	void Update ()
	{
		switch (mode)
		{
			case Mode.None:
			None();
			break;
			
			case Mode.FadeInSet:
			FadeInSet();
			break;
			
			case Mode.FadeIn:
			FadeIn();
			break;
			
			case Mode.FinishFadeIn:
			FinishFadeIn();
			break;
			
			case Mode.FadeOutSet:
			FadeOutSet();
			break;
			
			case Mode.FadeOut:
			FadeOut();
			break;
			
			case Mode.FinishFadeOut:
			FinishFadeOut();
			break;
			
		}
		
	}
	
	void None()
	{
	}
	
	void FadeInSet()
	{
		background.enabled = true;
		
		fade = new Fade(background, FADE_TIME, new Color(0f, 0f, 0f, 1), new Color(0f, 0f, 0f, 0f));
		
		mode = Mode.FadeIn;
	}

	void FadeIn()
	{
		if (fade != null && fade.Update())
		{
			mode = Mode.FinishFadeIn;
		}
	}

	void FinishFadeIn()
	{
		background.enabled = false;
		
		scene.FinishFadeIn();
		
		mode = Mode.None;
	}

	void FadeOutSet()
	{
		background.enabled = true;
		
		fade = new Fade(background, FADE_TIME, new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1));
		
		mode = Mode.FadeOut;
	}

	void FadeOut()
	{
		if (fade != null && fade.Update())
		{
			mode = Mode.FinishFadeOut;
		}
	}

	void FinishFadeOut()
	{		
		// Mode stays FinishFadeOut, so this call repeats every frame until something else changes
		// mode.
		scene.FinishFadeOut();
	}

	public void StartFadeOut()
	{
		mode = Mode.FadeOutSet;
	}

	public void StartFadeIn()
	{
		mode = Mode.FadeInSet;
	}
	
//■ class Fade
	public class Fade
	{
		public UISprite sprite;
		public float time;
		public Color startColor;
		public Color endColor;
		
		public float startTime;
		public float progressTime;
		
		public Fade(UISprite sprite, float time, Color startColor, Color endColor)
		{
			this.sprite = sprite;
			this.time = time;
			this.startColor = startColor;
			this.endColor = endColor;
			
			this.sprite.color = this.startColor;
			
			progressTime = Time.realtimeSinceStartup;
		}
		
		public bool Update()
		{
			// Uses real time, so Time.timeScale has no effect. With time 0.5, 0.25 s elapsed gives
			// the halfway color, and Lerp clamps anything past the end.
			sprite.color = Color.Lerp(startColor, endColor, (Time.realtimeSinceStartup - progressTime) / time);
			
			if (time <= Time.realtimeSinceStartup - progressTime)
			{
				return true;
			}
			
			return false;
		}
	}
}
