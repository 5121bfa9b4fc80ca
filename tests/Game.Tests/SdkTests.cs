using UnityEngine;
using Xunit;

public class SdkTests
{
	[Fact]
	public void IronSourceVideoRunsTheRewardActionOnceOnTheFrameLoop()
	{
		Engine.Reset();
		IronSourceManager.Instance = null;
		IronSourceManager manager = new GameObject("IronSourceManager").AddComponent<IronSourceManager>();
		int rewards = 0;
		manager.useVideo = true;
		manager.rewardAction = () => rewards++;
		Engine.Step();
		Engine.Step();
		Assert.True(manager.HasVideo);
		manager.ShowRewardedVideo();
		Engine.Step();
		Engine.Step();
		Engine.Step();
		Assert.Equal(1, rewards);
		Assert.False(manager.HasVideo);
	}

	[Fact]
	public void AdMobVideoLoadsAgainAfterItClosesAndRewardsEachShowOnce()
	{
		Engine.Reset();
		AdmobVideoMediationManager manager = new GameObject("AdmobVideoMediationManager").AddComponent<AdmobVideoMediationManager>();
		int rewards = 0;
		manager.SetAction(() => rewards++);
		for (int show = 1; show <= 2; show++)
		{
			Engine.Step();
			manager.Show();
			Engine.Step();
			Assert.Equal(show, rewards);
		}
	}
}
