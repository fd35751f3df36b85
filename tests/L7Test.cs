/*
 * Tests the level 7 cleaning level from start to finish, and separately tests one of its tool
 * types. Build creates the objects that the level content reads through its fields and joins each
 * tool's events to the content's handlers. It is registered as the L7Clean scene builder, so
 * loading that scene runs it. Spr, Targets and Tool make the sprites, the collider targets and the
 * masked drag tools that Build needs. The first test uses Play's drag, rub and tap helpers to work
 * the tools in the order they open, then reads the saved progress back. The second test sends raw
 * drag events to a lone HoverTimesTool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class L7Test
{
	/// <summary>
	/// The colour is white, so only alpha varies. The renderer starts with no sprite, and the level
	/// is expected to assign one.
	/// </summary>
	static SpriteRenderer Spr(string name, Transform parent, float x = 0, float y = 0, float alpha = 1)
	{
		var r = Play.Add<SpriteRenderer>(name, parent, x, y);
		r.color = new Color(1, 1, 1, alpha);
		return r;
	}

	// A faint sprite the player's tool is dragged onto.
	static Transform Targets(string name, Transform parent, params float[] xy)
	{
		var box = Play.Obj(name, parent).transform;
		// The xy array holds x, y pairs, and each pair becomes one 0.6-sized collider. For
		// example, ("EyeMask", 0.6, 2, 1.4, 2) gives EyeMask0 at (0.6, 2) and EyeMask1 at (1.4,
		// 2).
		for (int i = 0; i < xy.Length; i += 2)
		{
			var t = Play.Target(name + i / 2, box, xy[i], xy[i + 1], 0.6f);
			// Each target starts fully transparent, and the test reads this alpha to see whether
			// the level has shown the target.
			t.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		}
		return box;
	}

	// A plate tool: image, drag, a "Mask" cover (shown while the tool waits its turn), its targets.
	static T Tool<T>(Transform plate, int i, Transform targets) where T : CollisionTriggerTool
	{
		// The tools stack down the plate at x = -4 and y = 3 - 1.2i, so tool 1 sits at 1.8 and
		// tool 5 at -3.
		var go = Play.Obj("tool" + i, plate, -4, 3 - i * 1.2f);
		go.AddComponent<UGUIDrag>();
		// The mask starts hidden; Masked reads its activeSelf, so a tool the level holds back
		// shows up as masked.
		Play.Obj("Mask", go.transform).SetActive(false);
		var t = go.AddComponent<T>();
		t.tool_default_Image = go.AddComponent<Image>();
		// Spot later reads the target positions from this container.
		t.collidersContainer = targets;
		return t;
	}

	// The L7Clean scene as the level's code looks it up, its events joined to the content's handlers.
	static L7CleanContent Build()
	{
		// The Canvas must exist at the root before the two GameObject.Find("/Canvas") calls below.
		Play.Add<Canvas>("Canvas");
		Play.Add<Indicators>("Indicators");
		var c = Play.Add<L7CleanContent>("Content");
		Play.Add<L7PageManager>("PageManager")._scene = c;
		var model = c._HalfAdrMainModel = Play.Add<Bones2D.Armature>("Model", c.transform, 1, 0);
		var clothes = Play.Obj("clothes", model.transform).transform;
		// The underwear renderer sits two levels below clothes, so the test reaches dress2 through
		// parent.parent.
		c._underwearSpr = Spr("underwear", Play.Obj("under", clothes).transform);
		// dress2 starts hidden, and the test expects finishing tool 1 to show it.
		Play.Obj("dress2", clothes).SetActive(false);
		c._hairBackSpr = Spr("hairBack", model.transform);
		c._eyeCloesSpr = Spr("eyeClose", model.transform);
		c._makeupSpr = Spr("makeup", model.transform);
		var eyeMask = Targets("EyeMask", c.transform, 0.6f, 2, 1.4f, 2);
		eyeMask.gameObject.AddComponent<EyeMaskUpdate>();
		c._modelPhonePath = Play.Obj("PhonePath", model.transform, 0.5f, -0.5f).transform;
		var phone = Play.Add<SpriteTouch>("DeskPhone", c.transform, 3.5f, -2.5f);
		// The phone stays disabled until the level enables it; the test waits for that.
		phone.enabled = false;
		phone.gameObject.AddComponent<Animator>();
		phone.onClick.AddListener(c.onDeskPhoneTouch);
		c._deskPhone = phone.transform;
		c._phoneMain = Play.Obj("PhoneMain", c.transform).transform;
		// The big phone starts hidden at zero scale, and the test waits for it to become active
		// and reach full scale.
		c._phoneMain.localScale = Vector3.zero;
		c._phoneMain.gameObject.SetActive(false);
		c._BlackCover = Play.Add<BlackCover>("BlackCover", GameObject.Find("/Canvas").transform);
		Play.Add<Image>("black", c._BlackCover.transform).color = new Color(0, 0, 0, 0);
		Play.Add<Text>("Text", c._BlackCover.transform);
		c._BlackCover.gameObject.SetActive(false);

		var ui = c._UICanver = Play.Add<L7CleanUI>("UI", GameObject.Find("/Canvas").transform);
		// The same ToolsPlate is assigned to both the UI and the content.
		var plate = ui.toolsPlate = c.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", ui.transform, -4, 0);
		c.secondTools = Play.Add<SecondTools>("SecondTools", ui.transform, -3, 0);
		var t1 = Tool<CollisionTriggerTool>(plate.transform, 1, Targets("Body", model.transform, 1, -1.5f));
		t1.onHoverCollisionsEvt.AddListener(c.onTool1Finish);
		var t2 = Tool<HoverTimesTool>(plate.transform, 2, Targets("Face", model.transform, 1, 1.2f));
		t2.OnHoverOverOnceEvent.AddListener(c.ontool2updateOnce);
		t2.OnHoverFinishAllEvent.AddListener(c.onTool2Finish);
		t2.OnDragBeganEvent.AddListener(c.ontool2Began);
		t2.OnDragEndEvent.AddListener(c.ontool2End);
		var t3 = Tool<EyeMaskDragTool>(plate.transform, 3, eyeMask);
		t3.onHoverCollisionsEvt.AddListener(c.ontool3hoveronce);
		t3.OnHoverFinishEvent.AddListener(c.onTool3Hover);
		// Tool 4 brings the foam up on the hair; tool 5 rubs the same spots, which tool 4 turns back on.
		var foam = Targets("Foam", model.transform, 1, 2.9f);
		var t4 = Tool<AlphaChangeTool>(plate.transform, 4, foam);
		t4.OnDragBeganEvent.AddListener(c.ontool4Began);
		t4.OnAlphaFinishEvent.AddListener(c.onTool4Finish);
		Tool<HoverTimesTool>(plate.transform, 5, foam).OnHoverFinishAllEvent.AddListener(c.onTool5finish);
		return c;
	}

	/// <summary>
	/// The cast means this only works for tools derived from CollisionTriggerTool. It returns the
	/// world position of the k-th target child.
	/// </summary>
	static Vector3 Spot(BaseTool t, int k = 0) => ((CollisionTriggerTool)t).collidersContainer.GetChild(k).position;

	static bool Masked(BaseTool t) => t.transform.Find("Mask").gameObject.activeSelf;

	[Fact]
	public void PlaysEveryStepFromTheLockedLevelToTheMap()
	{
		Play.Begin();
		// The levels pack is bought first, so level 7 opens instead of waiting behind the lock.
		Play.Buy(AppConfigs.Iapid_Levels);
		foreach (var k in new[] { "underwear", "HairSytle", "MakeUp" }) DressData.Instance.setData(k, 1);
		L7CleanContent c = null;
		// The builder sets c when the scene load runs it, so c stays null until the new scene is
		// built.
		EngineHost.SceneBuilders["L7Clean"] = () => c = Build();
		GameData.Instance.CurrentLevelId = 7;
		// Index 6 is level 7 in the zero-based scene list.
		MySceneManager.Instance.replaceSceneNoAds(MySceneManager.LevelScenes[6], true, 1.5f);

		// The look of the earlier levels, then the opening dialogue's two pages and the tools.
		Assert.True(Play.Until(() => c != null && c._makeupSpr.sprite != null, 10));
		Assert.Equal("1", c._underwearSpr.sprite.name);
		Assert.Equal("hair1_2", c._hairBackSpr.sprite.name);
		Assert.Equal("hair1_1", c._HalfAdrMainModel.meshTextures["hair0_1"].name);
		Assert.NotNull(c._eyeCloesSpr.sprite);
		var anim = c._HalfAdrMainModel.animator;
		Assert.True(Play.Until(() => anim.currentState == "m7_2", 10));
		BaseTool[] t = new BaseTool[6];
		// Slot 0 is left null so that each index matches its tool number.
		for (int i = 1; i < 6; i++) t[i] = c._UICanver.getTool("tool" + i);
		Assert.True(Play.Until(() => Masked(t[3]), 10));
		Assert.True(Masked(t[4]) && Masked(t[5]) && !Masked(t[1]) && !Masked(t[2]));
		Assert.Equal("m7_M5游戏standby", anim.currentState);
		var buttons = GameObject.Find("[UIButtonShow]");
		Assert.True(buttons.activeSelf);
		// Tool 3 is still masked here, so dragging it onto an eye must leave the eye mask
		// transparent.
		Play.Drag(t[3], Spot(t[3]));
		Assert.Equal(0, c.GetComponentInChildren<EyeMaskUpdate>().GetComponentInChildren<SpriteRenderer>().color.a);

		// Tool 1: the dress.
		Play.Drag(t[1], Spot(t[1]));
		// This extra time comes on top of the 0.5 s that Drag already runs after release.
		Play.Run(0.3f);
		Assert.True(c._underwearSpr.transform.parent.parent.Find("dress2").gameObject.activeSelf);
		Assert.False(c._underwearSpr.transform.parent.gameObject.activeSelf);
		Assert.True(t[1].toolFinished);

		// Tool 2 rubbed until done opens tools 3 and 4.
		Play.Rub(t[2], Spot(t[2]), 4);
		Assert.True(t[2].toolFinished);
		Play.Run(0.3f);
		Assert.False(Masked(t[3]) || Masked(t[4]));
		Assert.True(Masked(t[5]));

		// Tool 3 lays the eye mask on both eyes; its bar fills in time, then the mask goes.
		var mask = c.GetComponentInChildren<EyeMaskUpdate>();
		Play.Drag(t[3], Spot(t[3], 0));
		Play.Drag(t[3], Spot(t[3], 1));
		foreach (var s in mask.GetComponentsInChildren<SpriteRenderer>()) Assert.Equal(1, s.color.a);
		// _proBar is private and is read through reflection.
		var bar = (ProgressBar)Play.Get(mask, "_proBar");
		Assert.True(bar.persent < 100 && !t[3].toolFinished);
		Assert.True(Play.Until(() => t[3].toolFinished, 20));
		Assert.Equal(100, bar.persent);
		Play.Run(0.3f);
		// Unity's overloaded == reports a destroyed object as equal to null.
		Assert.True(mask == null);

		// Tool 4 brings the foam up and opens tool 5, which rubs it away.
		Play.Rub(t[4], Spot(t[4]), 1.5f);
		Assert.True(t[4].toolFinished);
		Play.Run(0.3f);
		Assert.False(Masked(t[5]));
		Play.Rub(t[5], Spot(t[5]), 4);
		Assert.True(t[5].toolFinished);

		// The desk phone rings; a tap brings it to her hand and the big phone plays the message.
		var phone = c._deskPhone.GetComponent<SpriteTouch>();
		Assert.True(Play.Until(() => phone.enabled, 3));
		Assert.Equal("phonemsg", phone.GetComponent<Animator>().currentState);
		Assert.False(buttons.activeSelf);
		Play.Tap(phone);
		Assert.Equal("m7_惊恐看手机", anim.currentState);
		Assert.True(Play.Until(() => c._phoneMain.gameObject.activeSelf, 3));
		Assert.False(phone.gameObject.activeSelf);
		Assert.True(Play.Until(() => c._phoneMain.localScale == Vector3.one, 3));

		// The black cover types its text, then the level saves and the Map loads.
		Assert.True(Play.Until(() => c._BlackCover.gameObject.activeSelf, 10));
		var text = c._BlackCover.transform.Find("Text").GetComponent<Text>();
		Assert.True(Play.Until(() => text.text.EndsWith("next game!"), 30));
		Assert.True(Play.Until(() => Play.Scene == "Map", 20));
		// This rereads the saved data: sitting level 7, 8 as the highest level completed, and 255
		// stored for level 7.
		Play.AssertLevelSaved(7);
	}

	[Fact]
	public void HoverTimesToolCountsAPassAfterMoreThanSpeedHoversAndEndsAfterTimes()
	{
		Play.Begin();
		Play.Add<Canvas>("Canvas");
		var spot = Play.Target("Spot", Play.Obj("Spots").transform, 0, 0);
		var go = Play.Obj("Rag");
		var drag = go.AddComponent<UGUIDrag>();
		var tool = go.AddComponent<HoverTimesTool>();
		// With _Speed 3 and _Times 2, the expected counts below show a pass on the 4th drag event
		// and another on the 8th, where the tool finishes.
		tool._Speed = 3;
		tool._Times = 2;
		tool.isPlaySoundOnHoverT = true;
		tool._DragingSoundT = GameData.Instance.projectPrivateSymbol + "/DialogVo/blank";
		tool.collidersContainer = spot.transform.parent;
		int passes = 0, ends = 0;
		tool.OnHoverOverOnceEvent.AddListener(() => passes++);
		tool.OnHoverFinishAllEvent.AddListener(() => ends++);
		// This gives the tool a short run of frames before any input arrives.
		Play.Run(0.1f);

		// The pointer is placed on the spot at the origin, and the same event is reused for every
		// drag, so it never moves.
		var e = new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(Vector3.zero) };
		drag.OnPointerDown(e);
		drag.OnBeginDrag(e);
		foreach (var expected in new[] { 0, 0, 0, 1, 1, 1, 1, 2, 2 })
		{
			drag.OnDrag(e);
			Assert.Equal(expected, passes);
			Assert.Equal(expected == 2, tool.toolFinished);
		}
		Assert.Equal(1, ends);
		// The looping hover sound stops with the tool.
		Assert.DoesNotContain(AudioManager.Instance.Playing, s => s.loop);
		// Once finished, the tool disables both the target's collider and its own drag.
		Assert.False(spot.enabled);
		Assert.False(drag.enabled);
	}
}
