// Stand-in for the Unity player: loads the launch page as its scene would and runs the frame loop in real time.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main()
	{
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		EngineHost.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		EngineHost.Reset();

		var launch = new GameObject("LanchPage").AddComponent<LanchPageViewController>();
		launch.bgMusic = AudioClip.Create("bgMusic", 44100 * 120, 2, 44100, false);

		const float frame = 1f / 30;
		bool music = false, loaded = false;
		var clock = Stopwatch.StartNew();
		// Unlike the Unity player, which runs until quit, this loop exits: 0 once Home loads and
		// the overlay goes, 1 after 30 seconds.
		while (clock.Elapsed.TotalSeconds < 30)
		{
			EngineHost.Frame(frame);
			if (!music && AudioManager.Instance.BgMusicSource != null && AudioManager.Instance.BgMusicSource.isPlaying)
			{
				music = true;
				Console.WriteLine("[Player] background music playing");
			}
			if (!loaded && SceneManager.GetActiveScene().name == MySceneManager.HomeScene)
			{
				loaded = true;
				Console.WriteLine("[Player] scene \"Home\" loaded");
			}
			if (loaded && SceneLoading2.current == null)
			{
				Console.WriteLine("[Player] loading overlay removed; screen event sent: " + ModuleManager.Instance.LastModule);
				return 0;
			}
			Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, frame * Time.frameCount - clock.Elapsed.TotalSeconds)));
		}
		Console.WriteLine("[Player] Home was not reached");
		return 1;
	}
}
