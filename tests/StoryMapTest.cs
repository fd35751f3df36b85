using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryMapTest
{
	static readonly Vector3 Off = new Vector3(2000, 0, 0), HeadOffset = new Vector3(0, 0.81f, -1);
	static Sprite locked, open, shine;

	// The story scene: the controller and its five panels waiting off screen.
	static void BuildStory()
	{
		var story = Play.Add<StoryUIController>("Canvas");
		story.bgMusic = AudioClip.Create("storyMusic", 44100, 2, 44100, false);
		story._storys = Enumerable.Range(0, 5).Select(i => { var p = Play.Obj("Story" + i, story.transform); p.transform.localPosition = Off; return p.transform; }).ToArray();
	}

	// The map: "Canvas" with Map, its touch mask, and "Content" holding the waypoints in id order (each level
	// sits on the odd ids, a plain waypoint between two levels) and the head.
	static void BuildMap()
	{
		var map = Play.Add<Map>("Canvas");
		map.BGMusic = AudioClip.Create("mapMusic", 44100, 2, 44100, false);
		Play.Obj("mapTouchMask", map.transform);
		var content = Play.Obj("Content", map.transform);
		map._levelInfos = new MapLevel[7];
		for (int i = 1; i <= 13; i++)
		{
			var point = Play.Add<LineContralPos>(i % 2 == 1 ? "Level" + (i + 1) / 2 : "Point" + i, content.transform, i * 0.5f - 3.5f, i % 4 == 1 ? -1 : 1);
			point.contralId = i;
			if (i % 2 == 0) continue;
			point.gameObject.AddComponent<SpriteRenderer>();
			point.gameObject.AddComponent<SpriteTouch>();
			var level = map._levelInfos[i / 2] = point.gameObject.AddComponent<MapLevel>();
			level.levelId = (i + 1) / 2;
			level.lockSprite = locked; level.unlockSprite = open; level.LockshineSprite = shine;
		}
		map._head = Play.Add<HeadContral>("Head", content.transform, -3, -0.19f);
	}

	static void Start()
	{
		Play.Begin();
		typeof(HeadContral).GetField("onContralId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Sprite Make(string name) { var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2); s.name = name; return s; }
		locked = Make("lock"); open = Make("unlock"); shine = Make("shine");
		EngineHost.SceneBuilders[MySceneManager.StoryScene] = BuildStory;
		EngineHost.SceneBuilders[MySceneManager.MapScene] = BuildMap;
	}

	static bool Loaded(string scene) => Play.Until(() => Play.Scene == scene && SceneLoading2.current == null, 30);

	static MapLevel Level(int id) => GameObject.Find("Level" + id).GetComponent<MapLevel>();

	static Sprite SpriteOf(int id) => Level(id).GetComponent<SpriteRenderer>().sprite;

	static bool Sparkled(int id) => Level(id).transform.Find("particles_dress1(Clone)") != null;

	// A level's end as the level content does it: the map position saved, then back to the map.
	static void BackToMap(int finished)
	{
		if (finished > 0) GameData.Instance.setCharacterPosition(finished);
		MySceneManager.Instance.replaceSceneNoAds(MySceneManager.MapScene, true, 1.9f);
		Assert.True(Loaded(MySceneManager.MapScene));
		Play.Run(1.5f);
	}

	static void AssertOpen(int upTo)
	{
		for (int id = 1; id <= 7; id++)
		{
			Assert.Equal(id > upTo, Level(id).Locked);
			if (id > upTo) Assert.Same(locked, SpriteOf(id));
		}
	}

	[Fact]
	public void StoryGoesToMapWhereAnOpenLevelStartsAndALockedOneDoesNot()
	{
		Start();
		GameData.Instance.MaxCompleteLevel = 4;
		SceneManager.LoadSceneAsync(MySceneManager.StoryScene);
		Play.Run(0.1f);
		var story = GameObject.Find("Canvas").GetComponent<StoryUIController>();
		Assert.Same(story.bgMusic, AudioManager.Instance.BgMusicSource.clip);
		Assert.True(AudioManager.Instance.BgMusicSource.isPlaying);
		Assert.False(GameData.Instance.ShowAdsInMH);

		Assert.True(Play.Until(() => GameObject.Find("DialogPop(Clone)") != null, 5));
		Assert.True(Play.Until(() => story._storys[1].localPosition == Vector3.zero, 8));
		Assert.Equal(Vector3.zero, story._storys[0].localPosition);
		Assert.NotEqual(Vector3.zero, story._storys[2].localPosition);
		// Panels 2 to 4 slide in as pages 2 to 4 end.
		Assert.True(Play.Until(() => story._storys[4].localPosition == Vector3.zero, 12));
		Assert.Equal(Vector3.zero, story._storys[2].localPosition);
		Assert.Equal(Vector3.zero, story._storys[3].localPosition);
		Assert.Equal(MySceneManager.StoryScene, Play.Scene);

		// The dialogue's four voiced pages end, then the loading overlay brings the map, once.
		Assert.True(Play.Until(() => SceneLoading2.current != null, 20));
		Assert.Null(GameObject.Find("DialogPop(Clone)"));
		Assert.True(Loaded(MySceneManager.MapScene));
		Play.Run(1.5f);
		Assert.NotNull(GameObject.Find("[UIButtonShow]"));
		Assert.Null(GameObject.Find("RateUs"));

		// Level 3 completed: 1 to 4 open and revealed once, 5 to 7 locked.
		AssertOpen(4);
		for (int id = 1; id <= 4; id++)
		{
			Assert.Same(shine, SpriteOf(id));
			Assert.True(Sparkled(id));
			Assert.Equal(15, GameData.Instance.GetLevelIn(id));
		}

		// A locked level only plays its sound.
		Play.Tap(Level(6));
		Play.Run(4);
		Assert.Equal(MySceneManager.MapScene, Play.Scene);
		Assert.Null(SceneLoading2.current);
		Assert.False(GameObject.Find("Canvas").transform.Find("mapTouchMask").gameObject.activeSelf);
		Assert.Null(Level(6).transform.Find("5clickLevel(Clone)"));

		// Level 4: the head walks to it, the map zooms in, and L4MakeRya loads.
		Play.Tap(Level(4));
		Assert.True(GameObject.Find("mapTouchMask").activeSelf);
		Assert.NotNull(Level(4).transform.Find("5clickLevel(Clone)"));
		Assert.True(Play.Until(() => GameData.Instance.CurrentLevelId == 4, 10));
		Assert.Equal(Level(4).transform.localPosition + HeadOffset, GameObject.Find("Head").transform.localPosition);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), GameObject.Find("Content").transform.localScale);
		Assert.Equal(MySceneManager.MapScene, Play.Scene);
		Assert.True(Loaded(MySceneManager.LevelScenes[3]));
		Assert.Equal(4, GameData.Instance.CurrentLevelId);
	}

	[Fact]
	public void FinishedLevelOpensTheNextOnceAndItStaysOpen()
	{
		Start();
		GameData.Instance.setRateUsNum();
		GameData.Instance.setRateUsNum(); // two level starts before this run's one

		// Level 4 finished: level 5 opens and is revealed with its sparkle.
		BackToMap(4);
		AssertOpen(5);
		Assert.Same(shine, SpriteOf(5));
		Assert.True(Sparkled(5));
		Assert.Same(open, SpriteOf(4));
		Assert.Equal(15, GameData.Instance.GetLevelIn(5));
		Assert.Null(GameObject.Find("RateUs"));

		// The third level start; back on the map the rate-us pop-up opens and level 5 is not revealed again.
		Play.Tap(Level(5));
		Assert.True(Loaded(MySceneManager.LevelScenes[4]));
		Assert.Equal(5, GameData.Instance.CurrentLevelId);
		BackToMap(0);
		Assert.NotNull(GameObject.Find("RateUs"));
		Assert.Same(shine, SpriteOf(5));
		Assert.False(Sparkled(5));
		Assert.Equal(Level(5).transform.localPosition + HeadOffset, GameObject.Find("Head").transform.localPosition);

		// A new run reads the progress back: level 5 still open, not revealed again.
		EngineHost.Reset();
		Play.Restart();
		Assert.Equal(5, GameData.Instance.MaxCompleteLevel);
		SceneManager.LoadSceneAsync(MySceneManager.MapScene);
		Play.Run(1.5f);
		AssertOpen(5);
		Assert.Same(shine, SpriteOf(5));
		Assert.False(Sparkled(5));
		Assert.Null(GameObject.Find("RateUs"));

		// The unlock event opens every level, the new ones revealed one after another.
		Messenger.DispatchEvent("event_unlock_levels");
		AssertOpen(7);
		Play.Run(2.5f);
		Assert.True(Sparkled(6) && Sparkled(7));
		Assert.Same(shine, SpriteOf(7));
		Play.Restart();
		Assert.Equal(8, GameData.Instance.MaxCompleteLevel);
	}
}
