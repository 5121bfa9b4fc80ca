/*
 * Logs a watched sprite's alpha, transform, depth, size, color, name and enabled and active state
 * every frame, for inspection.
 */
using UnityEngine;

public class TestHamsterAnime : MonoBehaviour {
	public UISprite sprite;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With no sprite assigned, Update returns before any logging, so the component does
		// nothing.
		if ( sprite == null )
		{
			return;
		}
		Debug.Log( "alpha : " + sprite.alpha );
		Debug.Log( "pos : " + sprite.gameObject.transform.localPosition );
		Debug.Log( "rot : " + sprite.gameObject.transform.localEulerAngles );
		Debug.Log( "scl : " + sprite.gameObject.transform.localScale );
		Debug.Log( "depth : " + sprite.depth );
		Debug.Log( "width : " + sprite.width );
		Debug.Log( "height : " + sprite.height );
		Debug.Log( "color : " + sprite.color );
		Debug.Log( "spriteName : " + sprite.spriteName );
		Debug.Log( "enable : " + sprite.enabled );
		Debug.Log( "active : " + sprite.gameObject.activeSelf );
	}
}
