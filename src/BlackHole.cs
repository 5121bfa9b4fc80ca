/*
 * Unity component with only public fields and no behavior of its own.
 */
using UnityEngine;

public class BlackHole : MonoBehaviour {
	public UISprite sprite;
	public Vector3 move;
	public float timerX;
	public float timerY;
	public BlockManager.Type changeType;
}
