/*
 * Cycles through a list of objects, showing one at a time and switching every changeTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAnimation : MonoBehaviour {
	public List< GameObject> animationList = new List<  GameObject >( );
	public float changeTime = 1.0f; 
	float		timer;
	public int	index	= 0;
	// Use this for initialization
	void Start () {
		for ( int i = 0, n = animationList.Count; i < n; ++ i )
		{
			if ( animationList[ i] == null )
			{
				continue;
			}
			animationList[ i].SetActive( index == i );
		}
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if ( timer >= changeTime )
		{
			timer = 0.0f;
			++ index;
			if ( index >= animationList.Count )
			{
				index = 0;
			}
			// Calls Start again to reapply visibility: only the entry at index is shown, and null
			// entries are skipped.
			Start( );
		}
	}
}
