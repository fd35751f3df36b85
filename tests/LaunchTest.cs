/*
 * Checks that a launch page created after a fresh start reaches the home scene, clears the loading
 * overlay, and plays its background music.
 */
using UnityEngine;
using Xunit;

public class LaunchTest
{
	[Fact]
	public void LaunchPageGoesHomeWithMusicAndNoOverlay()
	{
		Play.Begin();
		var launch = new GameObject("LanchPage").AddComponent<LanchPageViewController>();
		// The clip is 120 seconds long, so it should still be playing when checked.
		launch.bgMusic = AudioClip.Create("bgMusic", 44100 * 120, 2, 44100, false);

		Assert.True(Play.Until(() => Play.Scene == MySceneManager.HomeScene && SceneLoading2.current == null, 20));
		Assert.True(AudioManager.Instance.BgMusicSource.isPlaying);
		Assert.Same(launch.bgMusic, AudioManager.Instance.BgMusicSource.clip);
		Assert.Equal(EventHelper.ScreenName_Home, ModuleManager.Instance.LastModule);
	}
}
