/*
 * Chooses which of five cat Animator objects is visible from the keys held each frame, and drives
 * the diagonal cat's animations. Start turns parameter names into hashes once; Update reads the
 * input and, for S and E, also fires triggers on that same diagonal Animator.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour
{
	public Animator catStand;
	
	public Animator catdiagonal;
	
	public Animator catFront;

	public Animator catSide;

	public Animator catStandUp;

	public int eatId;

	public int SleeId;

	public int GetupId;

	public Animation catAnimation;
	// Use this for initialization
	void Start ()
	{
		eatId = Animator.StringToHash("Eat");
		SleeId = Animator.StringToHash("Sleep");
		GetupId = Animator.StringToHash("Getup");
	}
	
	// Update is called once per frame
	
	void Update ()
	{
		// The else-if chain gives the keys the priority I, W, S, E, so with several keys held only
		// the first one applies. GetKey stays true on every frame a key is down, so a branch
		// repeats each frame.
		if (Input.GetKey(KeyCode.I))
		{
			catStand.gameObject.SetActive(true);
			catdiagonal.gameObject.SetActive(false);
			catFront.gameObject.SetActive(false);
			catSide.gameObject.SetActive(false);
			catStandUp.gameObject.SetActive(false);
		}
		else if (Input.GetKey(KeyCode.W))
		{
			catStand.gameObject.SetActive(false);
			catdiagonal.gameObject.SetActive(true);
			catFront.gameObject.SetActive(false);
			catSide.gameObject.SetActive(false);
			catStandUp.gameObject.SetActive(false);
		}
		else if (Input.GetKey(KeyCode.S))
		{
			catStand.gameObject.SetActive(false);
			catdiagonal.gameObject.SetActive(true);
			catFront.gameObject.SetActive(false);
			catSide.gameObject.SetActive(false);
			catStandUp.gameObject.SetActive(false);
			catdiagonal.SetTrigger("Sleep");
		}
		else if (Input.GetKey(KeyCode.E))
		{
			catStand.gameObject.SetActive(false);
			catdiagonal.gameObject.SetActive(true);
			catFront.gameObject.SetActive(false);
			catSide.gameObject.SetActive(false);
			catStandUp.gameObject.SetActive(false);
			// Clears the bool through the hash computed in Start, before the Eat trigger is fired.
			catdiagonal.SetBool(SleeId, false);
			catdiagonal.SetTrigger("Eat");
		}
		else if (Input.GetKey(KeyCode.J))
		{

		}
	}
	
}
