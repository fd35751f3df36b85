/*
 * Plays level 5 against a hand-built copy of its scene and checks what each player step leads to.
 * Build is registered as the builder for "L5MakeAdr", so loading the scene creates these objects
 * wired to L5MakeAdrContent's handlers and stores the content in the static field that Tool,
 * CanDrag and the tests read. ToMakeup drives the part both tests share: the phone, the opening
 * dialogue, the face wipe and the mask. Pick then handles each tool's item menu, and Zigzag gives
 * the drag paths that paint or wipe the face.
 */
using System.Collections;
using System.Collections.Generic;
using Bones2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class L5Test
{
	/// <summary>
	/// Cleared by ToMakeup before the load and set by Build, so a non-null value shows the scene
	/// has been built.
	/// </summary>
	static L5MakeAdrContent scene;

	static SpriteRenderer Spr(string name, Transform parent, float x = 0, float y = 0) => Play.Add<SpriteRenderer>(name, parent, x, y);

	// A plate tool: image, drag, the tool and its "Mask" cover.
	static T Tool<T>(string name, Transform plate, float y) where T : BaseTool
	{
		var go = Play.Obj(name, plate, -4, y);
		var img = go.AddComponent<Image>();
		go.AddComponent<UGUIDrag>();
		var tool = go.AddComponent<T>();
		// Keeps the tool's own Image on the tool.
		tool.tool_default_Image = img;
		// Tests find this child by the exact name "Mask" to tell whether a tool is greyed out.
		Play.Obj("Mask", go.transform, -4, y);
		return tool;
	}

	// A 2x2 box on the face.
	static GameObject Face(string name, Transform parent) => Play.Target(name, parent, 0, 1, 2).gameObject;

	// A 2x2 canvas on the face: a painter, its coverage checker and its collider.
	static RenderTexturePainter Canvas2(string name, Transform parent)
	{
		var go = Face(name, parent);
		// The checker must sit on the painter's object, because tools 1 and 3 fetch it by
		// GetComponent on the painter.
		go.AddComponent<PaintCompleteChecker>();
		return go.AddComponent<RenderTexturePainter>();
	}

	// A touchable sprite, off until the level turns it on.
	static SpriteTouch Touch(GameObject go, UnityEngine.Events.UnityAction onClick)
	{
		var t = go.AddComponent<SpriteTouch>();
		// Starts off; ToMakeup waits for the phone's touch to turn on as the sign that the level
		// is ready for input.
		t.enabled = false;
		t.onClick.AddListener(onClick);
		return t;
	}

	// The L5MakeAdr scene: Adrianna full and half, the desk phone, the car, the tool plate and the menus, joined as the scene joins them.
	static void Build()
	{
		var canvas = Play.Add<Canvas>("Canvas").transform;
		Play.Add<Indicators>("Indicators");
		var s = scene = Play.Add<L5MakeAdrContent>("Content");
		Play.Add<L5PageManager>("PageManager")._scene = s;
		var root = s.transform;
		// The full model sits under its own root; the tests read that root's x (it stays at 10)
		// and later expect the model to move under the car path.
		var adr = (s._AdrMainModel = Play.Add<Armature>("Adr", Play.Obj("AdrRoot", root).transform)).transform;
		s._shoesLeftSpr = Spr("ShoeL", adr, -0.3f, -3);
		s._shoesRightSpr = Spr("ShoeR", adr, 0.3f, -3);
		s._mainMakeupSpr = Spr("Makeup", adr);
		s._mainEyeshadowSpr = Spr("Eyeshadow", adr);
		s._mainHairBackSpr = Spr("HairBack", adr);
		// The half model's root is what slides to x 0 when the game part starts.
		var half = (s._HalfAdrMainModel = Play.Add<Armature>("Half", Play.Obj("HalfRoot", root).transform)).transform;
		s._hairBackspr = Spr("HalfHairBack", half);
		s._makeupPaint = Canvas2("MakeupPaint", half);
		// This painter gets no checker, so only the make-up canvas decides whether tool 3's paint
		// counts as complete.
		s._eyeClosePaint = Play.Add<RenderTexturePainter>("EyeClose", half, 0, 1);
		var face = Canvas2("Face", half);
		// Tool 1's strokes erase this canvas instead of painting on it, so wiping the whole face
		// completes it.
		face.isErase = true;
		s._faceMaskSpr = Touch(Face("FaceMask", half), s.onMaskTouch);
		// Fully transparent at first; dropping tool 2 on the mask must raise its alpha to 1.
		s._faceMaskSpr.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		var hair = Play.Target("Hair", half, 0, 2.7f).transform;
		var spray = Play.Target("HairSpray", half, 1.5f, 2.7f).transform;
		s._deskPhone = Touch(Play.Obj("Phone", root, 3, -2), s.onDeskPhoneTouch).transform;
		s._deskPhone.gameObject.AddComponent<Animator>();
		Play.Add<MaskUpdate>("MaskTimer", root);
		s._ryaModel = Play.Add<SkeletonAnimation>("Rya", Play.Obj("RyaRoot", root, 10).transform, 10);
		s._AdrCarPath = Play.Obj("CarPath", root, -2).transform;
		s._carbgspr = Play.Obj("CarBg", root);
		s._carspr = Play.Obj("Car", root);
		// Car and background stay hidden until the closing part, whose start the full test detects
		// by the car becoming active.
		s._carbgspr.SetActive(false);
		s._carspr.SetActive(false);

		var ui = s._UICanver = Play.Add<L5MakeAdrUI>("UI", canvas);
		var p = (ui.toolsPlate = s.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", canvas, -4)).transform;
		s.secondTools = Play.Add<SecondTools>("SecondTools", canvas, 3, -3);
		s._shineCover = Play.Add<Image>("ShineCover", canvas);
		s._shineCover.color = new Color(1, 1, 1, 0);
		s._shineCover.gameObject.SetActive(false);

		var t1 = Tool<ScribleCheckCleanTool>("tool1", p, 2);
		t1.painterCanvas = new[] { face };
		t1._checkers = face.GetComponent<PaintCompleteChecker>();
		t1.OnDragBeganEvent.AddListener(s.ontool1Began);
		t1.OnDragEndEvent.AddListener(s.ontool1End);
		t1.onAllFinishEvent.AddListener(s.ontool1AllFinish);
		var t2 = Tool<MaskDragTool>("tool2", p, 1);
		// Tool 2's drop target is the mask object itself, a 2x2 box on the face.
		t2.collidersContainer = s._faceMaskSpr.transform;
		t2.OnHoverconfirmEvent.AddListener(s.onTool2Hover);
		var t3 = Tool<MakePaintOnTool>("tool3", p, 0);
		t3.painterCanvas = new[] { s._makeupPaint, s._eyeClosePaint };
		t3._checkers = s._makeupPaint.GetComponent<PaintCompleteChecker>();
		t3.colliders = s._makeupPaint.transform;
		t3._2ndtoolname = "makeup";
		t3._2ndProfabname = "/prefab/L5_2ndMakeup";
		// Painting alone does not finish tool 3; in the full run it reports finished only after a
		// menu item is chosen.
		t3._isShouldFinish = false;
		// The lambda passes t3 because this event carries no argument, while OnToolsHoverEvent
		// hands its tool to onToolsHover directly.
		t3.onPaintOnceFinishEvt.AddListener(() => s.onToolsHover(t3));
		var t4 = Tool<DragHoverTool>("tool4", p, -1);
		t4.collidersContainer = hair;
		// Play.Set writes the private menu prefab path and icon prefix; Pick expects the first
		// item's sprite to be named with this prefix plus "_1".
		Play.Set(t4, "_2ndProfab", "/prefab/L5_2ndHairstyle");
		Play.Set(t4, "_2ndIconName", "hairstyle");
		t4.OnToolsHoverEvent.AddListener(s.onToolsHover);
		var t5 = Tool<T5dragParTool>("tool5", p, -2);
		t5.collidersContainer = spray;
		t5._particleSystem = Play.Add<ParticleSystem>("Spray", t5.transform);
		// Stopped at build time, so the full test's isPlaying check shows that dropping tool 5
		// started the spray.
		t5._particleSystem.Stop();
		t5.OnHoverconfirmEvent.AddListener(s.onTool5Hover);
	}

	static BaseTool Tool(string name) => scene._UICanver.getTool(name);
	/// <summary>
	/// A tool counts as usable when its drag component is enabled; the tests read locking and
	/// unlocking this way.
	/// </summary>
	static bool CanDrag(string name) => Tool(name).GetComponent<UGUIDrag>().enabled;
	static Transform Target(string name) => GameObject.Find(name).transform;

	// Rows 0.25 apart across the 2x2 face, from its bottom up to `top` (1 = the whole face).
	static Vector3[] Zigzag(float top = 1)
	{
		var pts = new List<Vector3>();
		// The face spans y 0 to 2. With top 1, k runs 0 to 8 (the last row at -1 + 8 × 0.25 = 1),
		// giving nine rows from y 0 to 2; with top 0, k runs 0 to 4, covering only the bottom
		// half.
		for (int k = 0; -1 + k * 0.25f <= top; k++)
		{
			// The +1 shifts rows from face-local to the face's centre at y 1, and alternating x
			// makes each row start where the previous one ended.
			float y = 1 + (-1 + k * 0.25f), x = k % 2 == 0 ? -1 : 1;
			pts.Add(new Vector3(x, y, 0));
			pts.Add(new Vector3(-x, y, 0));
		}
		return pts.ToArray();
	}

	// A new install with the Levels pack bought and the shoes picked in level 2; the map opens level 5, the phone is
	// answered, the opening dialogue plays, the face is wiped and the face mask put on and taken off.
	static void ToMakeup()
	{
		Play.Begin();
		Play.Buy(AppConfigs.Iapid_Levels);
		DressData.Instance.setData("shoes", 2);
		scene = null;
		EngineHost.SceneBuilders["L5MakeAdr"] = Build;
		GameData.Instance.CurrentLevelId = 5;
		MySceneManager.Instance.replaceSceneNoAds("L5MakeAdr", true, 1.5f);
		var phone = (SpriteTouch)null;
		// The phone is captured inside the wait, because the scene exists only once the builder
		// has run.
		Assert.True(Play.Until(() => scene != null && (phone = scene._deskPhone.GetComponent<SpriteTouch>()).enabled, 30));
		var s = scene;
		Assert.Equal("2", s._shoesLeftSpr.sprite.name);
		Assert.Equal("2", s._shoesRightSpr.sprite.name);
		Assert.Equal("phoneShake", phone.GetComponent<Animator>().currentState);
		// After five seconds of shaking the phone is still tappable and no dialogue has opened, so
		// the dialogue waits for the tap.
		Play.Run(5);
		Assert.True(phone.enabled);
		Assert.Null(GameObject.Find("DialogPop(Clone)"));
		Play.Tap(phone);
		Assert.True(Play.Until(() => !phone.gameObject.activeSelf, 2));
		Assert.Equal("m5_1", s._AdrMainModel.animator.currentState);
		Assert.True(Play.Until(() => s._AdrMainModel.animator.currentState == "m5_5", 20));
		Assert.True(Play.Until(() => !CanDrag("tool2"), 20));
		Assert.True(Play.Until(() => s._HalfAdrMainModel.transform.parent.localPosition.x == 0, 2));
		// Only the half model moves in; the full model's root stays off screen at x 10.
		Assert.Equal(10, s._AdrMainModel.transform.parent.localPosition.x);
		Assert.Equal("m7_M5游戏standby", s._HalfAdrMainModel.animator.currentState);
		Assert.True(CanDrag("tool1"));
		Assert.True(Tool("tool2").transform.Find("Mask").gameObject.activeSelf);

		Play.Drag(Tool("tool1"), Zigzag());
		Play.Run(1);
		Assert.True(Tool("tool1").toolFinished);
		Assert.False(CanDrag("tool1"));
		Assert.True(CanDrag("tool2"));

		// The mask goes on; its timer bar fills (at 60 fps) before the mask can be tapped off.
		var mask = s._faceMaskSpr;
		Play.DragTo(Tool("tool2"), mask);
		Assert.Equal(1, mask.GetComponent<SpriteRenderer>().color.a);
		// Play.Get reads the timer's private progress bar.
		var bar = (ProgressBar)Play.Get(s.GetComponentInChildren<MaskUpdate>(), "_proBar");
		// Steps at 60 frames a second for up to nine seconds until the bar reaches 100; the mask
		// stays untappable until then.
		Assert.True(EngineHost.RunUntil(() => bar.persent >= 100, 9, 1 / 60f));
		Assert.False(mask.enabled);
		Assert.True(EngineHost.RunUntil(() => mask.enabled, 5, 1 / 60f));
		Play.Tap(mask);
		Assert.True(Play.Until(() => CanDrag("tool3") && CanDrag("tool4"), 3));
		// Tapping the mask removes its object; tools 3 and 4 open while tool 5 stays locked.
		Assert.Null(GameObject.Find("FaceMask"));
		Assert.True(Tool("tool2").toolFinished);
		Assert.False(CanDrag("tool5"));
	}

	// The tool's menu is open: the locked item ignores a tap, the chosen one is put on, then the select button closes the menu.
	static void Pick(string prefix, int index)
	{
		var items = scene.secondTools.GetComponentsInChildren<CollisionClickTool>();
		// Four items; the second and fourth are locked even with the Levels pack bought.
		Assert.Equal(4, items.Length);
		Assert.Equal(prefix + "_1", items[0].tool_default_Image.sprite.name);
		Assert.True(items[1].isLocked && items[3].isLocked && !items[0].isLocked && !items[2].isLocked);
		Play.Tap(items[1]);
		Play.Run(0.5f);
		// Tapping a locked item must leave the stored choice at 255. The keys are spelled "MakeUp"
		// and "HairSytle" as the data uses them.
		Assert.Equal(255, DressData.Instance.getdata(prefix == "makeup" ? "MakeUp" : "HairSytle"));
		// index is 1-based: Pick("makeup", 3) taps items[2].
		Play.Tap(items[index - 1]);
		Play.Run(0.5f);
		Play.Tap(scene.secondTools.GetComponentInChildren<ToolsImageLoader>().selectBtn);
		Play.Run(1.5f);
	}

	[Fact]
	public void EveryStepPlayedEndsOnTheMapWithLevel6Open()
	{
		ToMakeup();
		var s = scene;

		Play.Drag(Tool("tool3"), Zigzag());
		Play.Run(0.5f);
		Pick("makeup", 3);
		// Choice 3 is saved and both face painters switch to texture "3".
		Assert.Equal(3, DressData.Instance.getdata("MakeUp"));
		Assert.Equal("3", s._makeupPaint.sourceTexture.name);
		Assert.Equal("3", s._eyeClosePaint.sourceTexture.name);
		Assert.True(Tool("tool3").toolFinished);
		Assert.False(CanDrag("tool5"));

		Play.DragTo(Tool("tool4"), Target("Hair"));
		Pick("hairstyle", 1);
		Assert.Equal(1, DressData.Instance.getdata("HairSytle"));
		Assert.Equal("hair1_2", s._hairBackspr.sprite.name);
		// The hairstyle choice reaches both the back-hair sprite and the half model's mesh
		// texture.
		Assert.Equal("hair1_1", s._HalfAdrMainModel.meshTextures["hair0_1"].name);
		Assert.True(Tool("tool4").toolFinished);
		// Tool 5 unlocks only once tools 3 and 4 are both finished.
		Assert.True(CanDrag("tool5"));

		Play.DragTo(Tool("tool5"), Target("HairSpray"));
		Assert.True(Play.Until(() => Tool("tool5").toolFinished, 3));
		Assert.True(((T5dragParTool)Tool("tool5"))._particleSystem.isPlaying);

		Assert.True(Play.Until(() => s._carspr.activeSelf, 5));
		// The full model has been moved under the car path and the half model destroyed.
		Assert.Same(s._AdrCarPath, s._AdrMainModel.transform.parent);
		Assert.Null(GameObject.Find("Half"));
		Assert.Equal("standby", s._ryaModel.state.GetCurrent(0).AnimationName);
		// After 0.2 seconds the full model shows the same make-up and hairstyle chosen on the half
		// model.
		Play.Run(0.2f);
		Assert.Equal("3", s._mainMakeupSpr.sprite.name);
		Assert.Equal("3", s._mainEyeshadowSpr.sprite.name);
		Assert.Equal("hair1_2", s._mainHairBackSpr.sprite.name);
		Assert.Equal("hair1_1", s._AdrMainModel.meshTextures["hair_up_1"].name);
		Assert.True(Play.Until(() => s._ryaModel.state.GetCurrent(0).AnimationName == "lv5-1", 5));
		Assert.True(Play.Until(() => AudioManager.Instance.Playing.Exists(a => a.clip.name == "honk"), 10));
		// The private atlas table holds the level's atlas while the level runs; it must be gone
		// once the Map loads.
		var atlas = (IDictionary)Play.Get(AtlasResourceManager.Instance, "_objData");
		Assert.True(atlas.Contains("L5MakeAdr"));

		Assert.True(Play.Until(() => Play.Scene == "Map", 30));
		Assert.False(atlas.Contains("L5MakeAdr"));
		Play.AssertLevelSaved(5);
	}

	[Fact]
	public void MakeUpLeftUnfinishedKeepsTheLevelFromEnding()
	{
		ToMakeup();
		// The make-up is painted on half the face only: no menu, the tool stays unfinished.
		Play.Drag(Tool("tool3"), Zigzag(0));
		Play.Run(1);
		Assert.Empty(scene.secondTools.GetComponentsInChildren<CollisionClickTool>());
		Play.DragTo(Tool("tool4"), Target("Hair"));
		Pick("hairstyle", 3);
		Assert.True(Tool("tool4").toolFinished);
		Assert.False(Tool("tool3").toolFinished);

		Play.DragTo(Tool("tool5"), Target("HairSpray"));
		// Twenty seconds after tool 5 is dropped the spray has not finished it, the car has not
		// appeared and the level is still running.
		Play.Run(20);
		Assert.False(Tool("tool5").toolFinished);
		Assert.False(scene._carspr.activeSelf);
		Assert.Equal("L5MakeAdr", Play.Scene);
		Play.Restart();
		// After the restart, level 6 has not been recorded as completed.
		Assert.NotEqual(6, GameData.Instance.MaxCompleteLevel);

		// The mask's timer started again fills its bar from zero.
		var timer = scene.GetComponentInChildren<MaskUpdate>();
		timer.StartUpdate();
		// Half a second at 60 frames a second should fill only part of the bar, so a value between
		// 1 and 20 shows it restarted from zero.
		EngineHost.Run(0.5f, 1 / 60f);
		Assert.InRange(((ProgressBar)Play.Get(timer, "_proBar")).persent, 1, 20);
	}
}
