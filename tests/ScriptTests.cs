/*
 * Runs single scripts on objects built by hand, advancing the engine with EngineHost.Run and Frame
 * and checking which texture each renderer shows. The tutorial is driven by typed commands as in
 * play. The Android ad scripts are checked through the calls they print to the captured console.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : GameTest
{
	static string Showing(GameObject go) { return go.renderer.material.mainTexture.name; }

	// Sprite animations.
	[Fact]
	public void PlayerCyclesShowTheirFramesInOrderAndStopReturnsToTheFirst()
	{
		var go = new GameObject("Player");
		go.AddComponent<Renderer>();
		PlayerAnimations player = go.AddComponent<Player1Anims>();
		player.instantiate();

		player.startWalking();
		EngineHost.Run(0.5f);
		Assert.Equal("Player1/Walk/p2", Showing(go));
		EngineHost.Run(0.2f);
		Assert.Equal("Player1/Walk/p1", Showing(go));
		EngineHost.Run(0.8f);
		Assert.Equal("Player1/Walk/p2", Showing(go));
		// Stopping shows the first frame and holds it through the following second.
		player.stopWalking();
		EngineHost.Run(1);
		Assert.Equal("Player1/Walk/p1", Showing(go));

		player.startIdleAnim();
		// The run times add up, so the frames are checked at 2, 2.6, 3.4, 3.9 and 7.4 s after the
		// idle start.
		foreach (var (seconds, frame) in new[] { (2f, "p2"), (0.6f, "p3"), (0.8f, "p4"), (0.5f, "p1"), (3.5f, "p2") })
		{
			EngineHost.Run(seconds);
			Assert.Equal("Player1/Idle/" + frame, Showing(go));
		}
		player.stopIdleAnim();
		EngineHost.Run(1);
		Assert.Equal("Player1/Idle/p1", Showing(go));
	}

	[Fact]
	public void MenuSpiderWalksWhileMovingAndBlinksAtRest()
	{
		var go = new GameObject("MenuSpider");
		go.AddComponent<Renderer>();
		go.AddComponent<Menu_SpiderMovement>();
		EngineHost.Frame();

		go.SendMessage("StartMoving");
		EngineHost.Frame();
		Assert.Equal("MenuSpider/2", Showing(go));
		EngineHost.Run(0.25f);
		Assert.Equal("MenuSpider/3", Showing(go));
		EngineHost.Run(0.5f);
		Assert.Equal("MenuSpider/1", Showing(go));

		go.SendMessage("StopMoving");
		// Stopping shows the first frame at once, without waiting for a frame.
		Assert.Equal("MenuSpider/1", Showing(go));
		EngineHost.Run(1.5f);
		Assert.Equal("MenuSpider/blink", Showing(go));
		EngineHost.Run(0.1f);
		Assert.Equal("MenuSpider/1", Showing(go));
	}

	[Fact]
	public void SpentParticleEffectIsRemoved()
	{
		var blast = EngineHost.NewPrefab("Blast");
		blast.AddComponent<ParticleSystem>().duration = 1;
		blast.AddComponent<DestroyParticleSysClass>();
		// The copy goes once its one-second duration is spent, between 0.9 and 1.1 s, while its
		// prefab stays. Assert.True on an object checks that it has not been destroyed.
		var made = (GameObject)Object.Instantiate(blast);

		EngineHost.Run(0.9f);
		Assert.True(made);
		EngineHost.Run(0.2f);
		Assert.False(made);
		Assert.True(blast);
	}

	// The tutorial.
	[Fact]
	public void TutorialTurnsPagesOnAKeyButSpaceAndThenLoadsTheFirstLevel()
	{
		Play("tutorial");
		Assert.Equal("Tutorial/step1", EngineHost.ScreenView[0].Texture);
		Assert.Contains("Invoker.hideAd(", Output.ToString());

		// Space is the one key that does not turn the page.
		Play("key Space");
		Assert.Equal("Tutorial/step1", EngineHost.ScreenView[0].Texture);
		Play("key Return");
		Assert.Equal("Tutorial/step2", EngineHost.ScreenView[0].Texture);

		Play("key Return");
		Assert.Equal("LoadingAnimation/loading", EngineHost.ScreenView.Last().Texture);
		// Another key while it loads starts no second load.
		Play("key Return");
		Assert.Equal("LevelScene 1_1_0", Application.loadedLevelName);
		Assert.True(Level);
	}

	// Android ads.
	[Fact]
	public void AdsScriptStartsOneHiddenObserverThatShowsABottomBanner()
	{
		new GameObject("Ads").AddComponent<AdsScript>();
		EngineHost.Frame();
		const string banner = "Invoker.showAdBanner(com.unity3d.player.UnityPlayer.currentActivity, YOUR_ADS_APP_ID, False)";
		Assert.Contains(banner, Output.ToString());
		var observer = GameObject.Find("_AdsObserver");
		Assert.Equal(HideFlags.HideAndDontSave, observer.hideFlags);

		// A second Initialize and a level load leave a single untagged object, and the observer
		// survives the load.
		AdsObserver.Initialize(null, false, false);
		Application.LoadLevelAsync("Other");
		EngineHost.Frame();
		Assert.True(observer);
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"));
		Output.GetStringBuilder().Clear();
		AdsObserver.ShowAndroidAd();
		Assert.Contains(banner, Output.ToString());

		AdsObserver.HideAndroidAd();
		Assert.Contains("Invoker.hideAd(com.unity3d.player.UnityPlayer.currentActivity)", Output.ToString());
		Output.GetStringBuilder().Clear();
		// Destroying the observer hides the banner as well.
		Object.Destroy(observer);
		EngineHost.Frame();
		Assert.Contains("Invoker.hideAd(", Output.ToString());
	}
}
