using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class L4Test
{
	static L4MakeRyaContent content;
	static readonly Dictionary<string, BoxCollider2D> targets = new Dictionary<string, BoxCollider2D>();

	// Level 4's scene: the boy under the content (which zooms), the plate of five tools and their targets on the boy.
	static void Build()
	{
		targets.Clear();
		var canvas = Play.Obj("Canvas");
		Play.Add<Indicators>("Indicators");
		var c = content = Play.Add<L4MakeRyaContent>("Content");
		c._MainModel = Play.Add<SkeletonAnimation>("boy", c.transform);
		c._MainModel.gameObject.AddComponent<DressChangeSlotTexContral>();
		c._hankerchief = Play.Add<SpriteRenderer>("handkerchief", c.transform, 0.6f, 0.3f);
		c._tieSpr = Play.Add<SpriteRenderer>("tieShine", c.transform, 0, 1.2f);
		var ui = c._UICanver = Play.Add<L4MakeRyaUI>("UI", canvas.transform);
		c.toolsPlate = ui.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", ui.transform, 4.5f, 0);
		c.secondTools = Play.Add<SecondTools>("SecondTools", ui.transform, -4.5f, 0);
		var t1 = Tool<T1DragCheck>(1, "hair", 0, 2, 2);
		t1._AllNum = 2;
		t1.OnDragBeganEvent.AddListener(() => c.onTool1_2Began(t1));
		t1.OnDragEndEvent.AddListener(c.onTool1_2End);
		t1.onFinishOnceEvent.AddListener(() => c.onTool1DryerHair(t1));
		t1.onAllFinishEvent.AddListener(c.onTool1AllFinish);
		Tool<L4DragTool>(2, "shoes", 0, -3, 1).OnHoverconfirmEvent.AddListener(c.onTool2Hover);
		Tool<L4DragTool>(3, "tie", 0, 0.8f, 0.6f).OnHoverconfirmEvent.AddListener(c.onTool3Hover);
		Tool<L4DragTool>(4, "pocket", 0.6f, 0.3f, 0.5f).OnHoverconfirmEvent.AddListener(c.OnTool4Hover);
		var t5 = Tool<L4DragTool>(5, "bowTie", 0, 1.2f, 0.6f);
		t5.OnHoverconfirmEvent.AddListener(() => c.OnTool5Hover(t5));
		Play.Add<L4PageManger>("PageManager")._scene = c;
	}

	// A plate tool with its grey "Mask" child and its own target on the boy.
	static T Tool<T>(int i, string target, float x, float y, float size) where T : CollisionTriggerTool
	{
		var tool = Play.Add<T>("tool" + i, content.toolsPlate.transform, 4.5f, 3.6f - i * 1.2f);
		tool.gameObject.AddComponent<UGUIDrag>();
		Play.Obj("Mask", tool.transform).SetActive(false);
		tool.collidersContainer = Play.Obj("targets" + i, content.transform).transform;
		targets[target] = Play.Target(target, tool.collidersContainer, x, y, size);
		if (tool is L4DragTool drop) drop._isEnableCol = true;
		return tool;
	}

	static BaseTool ToolN(int i) => content._UICanver.getTool("tool" + i);
	static bool Masked(int i) => ToolN(i).transform.Find("Mask").gameObject.activeSelf;
	static Spine.Slot Slot(string name) => content._MainModel.skeleton.FindSlot(name);
	static string Skin(string slot) => content._MainModel.GetComponent<DressChangeSlotTexContral>().slotSkins.TryGetValue(slot, out var t) ? t.name : null;
	static string Anim() => content?._MainModel.state.GetCurrent(0)?.AnimationName;

	// Taps a pop-up's touch spot once for each step picture after the first, as the player does.
	static void TapSteps(string popup, string touch)
	{
		var pop = GameObject.Find(popup + "(Clone)");
		Assert.NotNull(pop);
		Play.Run(1);
		for (int i = 0; i < 2; i++)
		{
			Play.Tap(pop.transform.Find(touch));
			Play.Run(0.6f);
		}
	}

	[Fact]
	public void DressingTheBoyEndsOnTheMapWithLevel5Open()
	{
		Play.Begin();
		Play.Buy(AppConfigs.Iapid_Levels);
		DressData.Instance.setData("shoes", 1);
		var mapMusic = AudioClip.Create("map", 44100, 1, 44100, false);
		AudioManager.Instance.PlayBgMusic(mapMusic);
		EngineHost.SceneBuilders["L4MakeRya"] = Build;
		content = null;
		GameData.Instance.CurrentLevelId = 4;
		MySceneManager.Instance.replaceSceneNoAds(MySceneManager.LevelScenes[3]);

		// Each frame notes the boy's animations, the largest zoom, the animation on when the music changes and the clip then playing.
		var anims = new List<string>();
		string musicChangedOn = null, newMusic = null;
		float zoom = 0;
		Action watch = () =>
		{
			var a = Anim();
			if (a != null && (anims.Count == 0 || anims[anims.Count - 1] != a)) anims.Add(a);
			var bgm = AudioManager.Instance.BgMusicSource;
			if (musicChangedOn == null && bgm.clip != mapMusic) { musicChangedOn = a; newMusic = bgm.isPlaying ? bgm.clip.name : null; }
			if (content != null) zoom = Math.Max(zoom, content.transform.localScale.x);
		};
		EngineHost.AfterUpdate += watch;
		try { PlayLevel(); } finally { EngineHost.AfterUpdate -= watch; }
		Assert.Equal(new[] { "m4_1", "boy_standby1", "boy_standby2" }, anims.Take(3));
		Assert.Equal(1.3f, zoom, 3);
		var closing = Enumerable.Range(2, 12).Select(i => "m4_" + i).ToArray();
		Assert.Equal(closing, anims.SkipWhile(a => a != "m4_2").ToArray());
		Assert.Equal("m4_3", musicChangedOn);
		Assert.Equal("lv4_1", newMusic);
		Assert.Equal(1, Slot("boy/bow_tie2").a);

		Play.AssertLevelSaved(4);
	}

	// Every step as the player plays it, from the opening dialogue to the Map.
	static void PlayLevel()
	{
		// The opening dialogue, then the plate with tools 4 and 5 greyed out; the shoes from level 2 are on.
		Assert.True(Play.Until(() => Anim() == "boy_standby1", 30));
		Assert.Equal("1", Skin("shoes"));
		Assert.Equal("1", Skin("shoes2"));
		Assert.Equal(0, Slot("boy/handkerchief_u").a);
		Assert.Equal(0, Slot("boy/bow_tie2").a);
		Assert.True(Masked(4) && Masked(5) && !Masked(1));
		Play.DragTo(ToolN(4), targets["pocket"]);
		Assert.Null(GameObject.Find("ChiefMiniGame(Clone)"));

		// Tool 1, the dryer, rubbed on the hair in two stages; the model zooms in while it is held.
		var dryer = (T1DragCheck)ToolN(1);
		var hair = new Vector3(0, 1.2f, 0);
		Play.Rub(dryer, hair, 6);
		Assert.Equal(1, dryer.CurrentChangeNum);
		Assert.Equal("1", Skin("boy/乱头发1"));
		Play.Rub(dryer, hair, 6);
		Assert.True(dryer.toolFinished);
		Assert.Equal(0, Slot("boy/乱头发1").a);
		Assert.True(Play.Until(() => content.transform.localScale == Vector3.one && !ToolN(1).GetComponent<UGUIDrag>().enabled, 5));

		// Tool 2 opens the shoe-lace pop-up; two taps tie the laces.
		Play.DragTo(ToolN(2), targets["shoes"]);
		TapSteps("ShoesMiniGame", "PopUp/maskModel/ToolPanel/Touchp");
		Assert.True(Play.Until(() => ToolN(2).toolFinished && !ToolN(2).GetComponent<UGUIDrag>().enabled, 5));
		Assert.Equal("left", Skin("boy/trousers/6"));
		Assert.Equal("right", Skin("boy/trousers/7"));
		Assert.Null(GameObject.Find("ShoesMiniGame(Clone)"));

		// Tool 3, the tie: the boy turns round; tool 4 opens.
		Play.DragTo(ToolN(3), targets["tie"]);
		Assert.Equal("boy_standby2", Anim());
		Assert.True(Play.Until(() => !Masked(4), 5));
		Assert.True(Masked(5));

		// Tool 4, the pocket square: its pop-up folds it in two taps, and it flies into the pocket.
		Play.DragTo(ToolN(4), targets["pocket"]);
		TapSteps("ChiefMiniGame", "PopUp/GtoolPanel/Touchp");
		Assert.True(Play.Until(() => Slot("boy/handkerchief_u").a == 1, 5));
		Assert.True(ToolN(4).toolFinished);

		// Tool 5, the bow tie, opens once tools 1 to 4 are done; then the closing dialogue and the Map.
		Assert.True(Play.Until(() => !Masked(5), 5));
		Play.DragTo(ToolN(5), targets["bowTie"]);
		Assert.True(ToolN(5).toolFinished);
		Assert.True(Play.Until(() => Play.Scene == MySceneManager.MapScene, 90));
	}

	static PointerEventData At(Vector3 world) => new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(world) };

	[Fact]
	public void DryerStageNeedsMoreThanPerRateTicksAndToolAllStages()
	{
		Play.Begin();
		Play.Obj("Canvas");
		var tool = Play.Add<T1DragCheck>("dryer", null, 3, 0);
		var drag = tool.gameObject.AddComponent<UGUIDrag>();
		tool.collidersContainer = Play.Obj("targets").transform;
		Play.Target("hair", tool.collidersContainer, 0, 0);
		tool._perRate = 3;
		tool._AllNum = 2;
		int stages = 0, finished = 0;
		tool.onFinishOnceEvent.AddListener(() => stages++);
		tool.onAllFinishEvent.AddListener(() => finished++);
		EngineHost.Frame();
		drag.OnPointerDown(At(tool.transform.position));
		drag.OnBeginDrag(At(tool.transform.position));
		// One tick: three hover reports within 0.1 s count once, then the 0.2 s wait ends.
		void Tick()
		{
			for (int i = 0; i < 3; i++) { drag.OnDrag(At(Vector3.zero)); EngineHost.Frame(); }
			Play.Run(0.2f);
		}
		// A stage takes _perRate + 1 = 4 ticks; the tool ends with the second stage, at tick 8.
		for (int t = 1; t <= 8; t++)
		{
			Tick();
			Assert.Equal(t / (tool._perRate + 1), stages);
			Assert.Equal(stages, tool.CurrentChangeNum);
			Assert.Equal(t == 8, tool.toolFinished);
			Assert.Equal(t == 8 ? 1 : 0, finished);
		}
		Tick();
		Assert.Equal(2, stages);
		Assert.False(drag.enabled);
	}
}
