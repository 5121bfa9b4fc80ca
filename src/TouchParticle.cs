/*
 * Draws touch effects in the StageSelect000 scene only. A single-finger touch-down moves the
 * sprite and the main particle to the touch point and plays a scale tween. While a finger is held,
 * a pool of 20 particle systems, the base plus 19 clones made in Start, is replayed in turn at the
 * finger. With no touch, activeFalse stays visible only while some particle is still playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TouchParticle : MonoBehaviour {

	public Camera touchCamera;
	public GameObject activeFalse;
	public GameObject move;
	public UISprite sprite;
	public TweenScale tweenScale;
	public ParticleSystem particle;
	public ParticleSystem particleBase;

	private List<ParticleSystem> particleList = new List<ParticleSystem>();

	private Vector3 touchPos;
	private bool touchFlag;
	private bool touchDownFlag;
	private float timer;
	private float particleChangeTime;
	private int index;

	private const int ParticleMax = 20;
	private Touch touch;

	//------------------------------
	// 初期化
	//------------------------------
	void Start()
	{
		ParticleSystem buff = null;

		particleList.Clear();
		particleBase.gameObject.SetActive(true);
		particleList.Add(particleBase);
		particleBase.name = "Particle_0";

		// The gap between pool launches is the lifetime divided by the pool size. Example: a 2 s
		// lifetime gives 0.1 s, so the 20 systems take turns and each has finished its lifetime
		// before it is reused.
		particleChangeTime = particleBase.startLifetime/(float)ParticleMax;

		for( int i=1; i<ParticleMax; ++i )
		{
			buff = Instantiate<ParticleSystem>(particleBase);
			buff.name = "Particle_"+i;
			buff.transform.parent = particleBase.transform.parent;
			buff.transform.localPosition = particleBase.transform.localPosition;
			buff.transform.localScale = particleBase.transform.localScale;
			buff.transform.localEulerAngles = particleBase.transform.localEulerAngles;
			particleList.Add(buff);
		}
	}

	void Update ()
	{
		if( SceneManager.GetActiveScene().name!="StageSelect000" )
		{
			return;
		}

		// touch check
		touchFlag = false;
		touchDownFlag = false;

		if( Input.touchCount > 0 )
		{
			touch = Input.GetTouch(0);
			touchFlag = true;
			touchPos = (Vector3)touch.position;
			// Any touch updates the position, but only exactly one finger in the Began phase
			// counts as a touch-down.
			if( Input.touchCount == 1 && touch.phase == TouchPhase.Began )
			{
				touchDownFlag = true;
			}
		}

		if( touchFlag||touchDownFlag )
		{
			touchPos = touchCamera.ScreenToWorldPoint(touchPos);
		}
		else
		{
			bool isPlaying = particle.isPlaying;

			for( int i=0, max=particleList.Count; i<max; ++i )
			{
				if( particleList[i]==null ) continue;

				if( particleList[i].isPlaying )
				{
					isPlaying = true;
					break;
				}
			}

			// particleが再生中はどんな時でもtouchCameraの所にいるので
			// particleが無くなったらその場に残しておく
			activeFalse.SetActive(isPlaying);
		}

		// ドラッグ開始
		if( touchDownFlag )
		{
			move.transform.position = touchPos;
			activeFalse.SetActive(true);
			sprite.alpha = 0.75f;
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
			particle.Clear();
			particle.Play();
		}

		// Trail particles start only once the main particle has passed half its lifetime.
		if( touchFlag && particle.time>=particle.startLifetime/2f && particleList.Count>0 )
		{
			timer += Time.deltaTime;
			if( timer>=particleChangeTime )
			{
				timer=0;
				// Null pool entries are skipped but still use up a turn, and the index then wraps
				// to 0.
				if( particleList.Count>index && particleList[index]!=null )
				{
					particleList[index].transform.position = touchPos;
					particleList[index].Clear();
					particleList[index].Play();
				}
				index++;
				if( index>=particleList.Count ) index=0;
			}
		}
	}

	public void EndTween()
	{
		// Hides the sprite that a touch-down had set to 0.75 alpha.
		sprite.alpha = 0;
	}
}
