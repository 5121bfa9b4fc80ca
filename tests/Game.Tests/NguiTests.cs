using System.Collections;
using UnityEngine;
using Xunit;

public class NguiTests
{
	class Receiver : MonoBehaviour
	{
		public int finished;
		public object param;

		void MoveEnd(object value) { finished++; param = value; }
	}

	[Fact]
	public void TweenPositionMovesOverItsDurationThenCallsFinishedOnce()
	{
		Engine.Reset();
		TweenPosition tween = new GameObject("tween").AddComponent<TweenPosition>();
		tween.from = Vector3.zero;
		tween.to = new Vector3(100f, 0f, 0f);
		tween.duration = 1f;
		int finished = 0;
		tween.AddOnFinished(() => finished++);
		tween.ResetToBeginning();
		tween.PlayForward();

		Engine.Run(0.5f);
		float x = tween.transform.localPosition.x;
		Assert.InRange(x, 30f, 70f);
		Assert.Equal(0, finished);
		Engine.Run(1f);
		Assert.Equal(100f, tween.transform.localPosition.x);
		Assert.Equal(1, finished);
		Assert.False(tween.enabled);
	}

	[Fact]
	public void ITweenMoveToSendsOnCompleteToAPrivateMethodAfterItsTime()
	{
		Engine.Reset();
		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		GameObject target = new GameObject("target");
		iTween.MoveTo(target, iTween.Hash("y", 50, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "MoveEnd", "oncompletetarget", receiver.gameObject, "oncompleteparams", 7));

		Engine.Run(0.4f);
		Assert.Equal(0, receiver.finished);
		Engine.Run(0.3f);
		Assert.Equal(1, receiver.finished);
		Assert.Equal(7f, receiver.param);
		Assert.Equal(50f, target.transform.localPosition.y);
		Assert.Null(target.GetComponent<iTween>());
	}
}
