/// <summary>
/// Phase and state enums for gesture handling; the phase enums start at None = 0.
/// </summary>
public enum ContinuousGesturePhase
{
	None = 0,
	Started,
	Updated,
	Ended,
}

public enum FingerHoverPhase
{
	None = 0,
	Enter,
	Exit,
}

public enum FingerMotionPhase
{
	None = 0,
	Started,
	Updated,
	Ended,
}

public enum GestureRecognitionState
{
	Ready,
	Started,
	InProgress,
	Failed,
	Ended,
	/// <summary>
	/// Recognized shares Ended's value.
	/// </summary>
	Recognized = Ended,
}

public enum GestureResetMode
{
	Default,
	NextFrame,
	EndOfTouchSequence,
}
