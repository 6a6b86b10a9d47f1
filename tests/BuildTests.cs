/*
 * Checks two components on an empty scene: the ads manager renames its object and raises its
 * static loaded event on the expand message, and the cube turns by a fixed Euler step in one
 * frame.
 */
using UnityEngine;
using Xunit;

public class BuildTests : EngineTest
{
	[Fact]
	public void AmazonAdsManagerTakesItsClassNameAndRaisesLoadedOnExpand()
	{
		int loaded = 0;
		AmazonAdsManager.onAdLoadedEvent += () => loaded++;
		var manager = new GameObject("ads").AddComponent<AmazonAdsManager>();

		manager.gameObject.SendMessage("onAdExpanded", "");

		Assert.Equal("AmazonAdsManager", manager.name);
		Assert.Equal(1, loaded);
	}

	[Fact]
	public void CubeRotatesEveryFrame()
	{
		var cube = new GameObject("cube").AddComponent<CubeRotation>();

		Host.Frame();

		Assert.True(Quaternion.Angle(Quaternion.Euler(0.2f, 0.5f, 1.0f), cube.transform.rotation) < 0.01f);
	}
}
