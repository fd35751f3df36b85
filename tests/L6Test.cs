/*
 * Builds level 6's table scene by hand as the registered builder and keeps its parts in instance
 * fields and two name-keyed dictionaries, so helpers can reach each tool and drop spot. The main
 * test plays the steps in the order the tools unlock: two menu picks, two dish pop-ups, two napkin
 * pop-ups, then wine and candle. Pick, Dishes and Napkin each drop a tool and finish the pop-up or
 * menu it opens. Swipe sends a pointer down and then a pointer up offset by the wanted vector, and
 * the napkin fold is judged from those two points alone.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Level 6, table setting: the level played from the lock to the Map, and the napkin fold's swipe check for either hand.
public class L6Test
{
	/// <summary>
	/// Filled by Build; xUnit makes a new instance for each test, so these fields are not shared
	/// between tests.
	/// </summary>
	L6TableContent content;
	Transform secondTools;
	UIButtonDown tableTouch;
	Image shine;
	readonly Dictionary<string, BaseTool> tools = new Dictionary<string, BaseTool>();
	/// <summary>
	/// Name to collider, covering the mats' own boxes and every Play.Target spot; the helpers drag
	/// tools onto these.
	/// </summary>
	readonly Dictionary<string, Component> spots = new Dictionary<string, Component>();

	// The napkin's seven folds: the swipe each step wants, 100 px long.
	static readonly Vector2[] Folds = { new Vector2(0, 100), new Vector2(100, 0), new Vector2(-71, -71), new Vector2(0, -100),
		new Vector2(100, 0), new Vector2(-100, 0), new Vector2(71, -71) };

	static SpriteRenderer Spr(string name, Transform parent, float x = 0, float y = 0, float alpha = 1)
	{
		var s = Play.Add<SpriteRenderer>(name, parent, x, y);
		// Alpha 0 hides sprites that later steps must fade in; the main test checks they reach 1.
		s.color = new Color(1, 1, 1, alpha);
		return s;
	}

	Transform Spot(string name, Transform parent, float x, float y) => (spots[name] = Play.Target(name, parent, x, y)).transform;

	T Tool<T>(string name, Transform plate, float x, Transform targets) where T : CollisionTriggerTool
	{
		var t = Play.Add<T>(name, plate, x, -3.2f);
		t.gameObject.AddComponent<UGUIDrag>();
		t.tool_default_Image = t.gameObject.AddComponent<Image>();
		// Inactive at start; Masked reads this child to tell whether a tool is still locked.
		Play.Obj("Mask", t.transform).SetActive(false);
		// Colliders under this transform are where the tool can be dropped.
		t.collidersContainer = targets;
		tools[name] = t;
		return t;
	}

	// The L6Table scene: models, the table with its targets, the plate with its six tools, joined as the scene joins them.
	void Build()
	{
		var canvas = Play.Add<Canvas>("Canvas").transform;
		Play.Add<Indicators>("Indicators");
		content = Play.Add<L6TableContent>("Content");
		var c = content.transform;
		Play.Add<L6PageManager>("PageManager")._scene = content;
		var rya = content._RyaModel = Play.Add<SkeletonAnimation>("Rya", Play.Obj("RyaRoot", c, -6).transform, -6);
		rya.gameObject.AddComponent<DressChangeSlotTexContral>();
		content._AdrMainModel = Play.Add<Bones2D.Armature>("Adr", Play.Obj("AdrRoot", c, 6).transform, 6);
		content._shoesLeftSpr = Spr("shoesL", rya.transform);
		content._shoesRightSpr = Spr("shoesR", rya.transform);
		content._mainMakeupSpr = Spr("makeup", rya.transform);
		content._mainEyeshadowSpr = Spr("eyeshadow", rya.transform);
		content._mainHairBackSpr = Spr("hairBack", rya.transform);

		var table = content._tableTrs = Play.Obj("Table", Play.Obj("TableView", c).transform).transform;
		content._tableClothSpr = Spr("cloth", table);
		var mats = Play.Obj("Mats", table).transform;
		content._dishplaceSpr1 = Spr("mat1", mats, -2, 0.5f);
		content._dishplaceSpr2 = Spr("mat2", mats, 2, 0.5f);
		// The mats get their own boxes and become the spots "mat1" and "mat2", which tool 2's menu
		// is opened on.
		foreach (var m in mats.GetComponentsInChildren<SpriteRenderer>()) spots[m.name] = m.gameObject.AddComponent<BoxCollider2D>();
		content._dish1 = Spr("dish_1", table, -2, 0.5f, 0);
		content._dish2 = Spr("dish_2", table, 2, 0.5f, 0);
		content._dishchief1 = Spr("chief_1", table, -2, -0.6f, 0);
		content._dishchief2 = Spr("chief_2", table, 2, -0.6f, 0);
		content._WineSpr = Spr("wine", table, 0, 1.6f, 0);
		content._CandelSpr = Spr("candle", table, 0, 0.4f, 0);
		var clothArea = Play.Obj("ClothArea", table).transform;
		Spot("clothSpot", clothArea, 0, -1.5f);
		var dishes = Play.Obj("DishTargets", table).transform;
		var napkins = Play.Obj("ChiefTargets", table).transform;
		// x -2 gives dish_1 and chief_1, x 2 gives dish_2 and chief_2, at the same places as the
		// hidden dish and napkin sprites.
		foreach (var x in new[] { -2, 2 })
		{
			Spot(x < 0 ? "dish_1" : "dish_2", dishes, x, 0.5f);
			Spot(x < 0 ? "chief_1" : "chief_2", napkins, x, -0.6f);
		}
		// The wine and candle spots sit under their sprites, whose transforms are the drop
		// containers of tools 5_1 and 5.
		Spot("wineSpot", content._WineSpr.transform, 0, 1.6f);
		Spot("candleSpot", content._CandelSpr.transform, 0, 0.4f);

		shine = content._shineWhite = Play.Add<Image>("ShineWhite", canvas);
		shine.color = new Color(1, 1, 1, 0);
		// Transparent and inactive until the table tap; the main test checks it fades in and then
		// out.
		shine.gameObject.SetActive(false);
		content._blackHoleMask = Play.Obj("BlackHole", canvas).transform;
		content._blackHoleMask.gameObject.SetActive(false);
		var ui = content._UICanver = Play.Add<L6TableUI>("UI", canvas);
		tableTouch = Play.Add<UIButtonDown>("TableTouch", ui.transform, 0.8f, 0);
		var plate = content.toolsPlate = ui.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", ui.transform, 0, -3.2f);
		secondTools = (content.secondTools = Play.Add<SecondTools>("SecondTools", ui.transform, 4, 0)).transform;

		// Tool 1 drops on the cloth area and tool 2 on the mats; both open a menu and report to
		// the same handler.
		foreach (var (name, menu, icon, x, targets) in new[] { ("tool1", "2ndTableCloth", "tablecloth", -3f, clothArea), ("tool2", "2ndDishPlace", "dishplace", -1.8f, mats) })
		{
			var t = Tool<DragHoverTool>(name, plate.transform, x, targets);
			Play.Set(t, "_2ndProfab", "/prefab/" + menu);
			Play.Set(t, "_2ndIconName", icon);
			t.OnToolsHoverEvent.AddListener(content.onToolsHover);
		}
		var t3 = Tool<L6DishDragTool>("tool3", plate.transform, -0.6f, dishes);
		// The lambdas pass each tool because the handler needs to know which dish tool fired.
		t3.OnHoverconfirmEvent.AddListener(() => content.onTool3Hover(t3));
		var t4 = Tool<L6DishDragTool>("tool4", plate.transform, 0.6f, napkins);
		t4.OnHoverconfirmEvent.AddListener(() => content.onTool4Hover(t4));
		// The wine is poured by the dish tool that fades in the sprite above its target.
		Tool<DishDragTool>("tool5_1", plate.transform, 1.8f, content._WineSpr.transform).OnHoverconfirmEvent.AddListener(content.onTool5_1Hover);
		var t5 = Tool<CollisionTriggerTool>("tool5", plate.transform, 1.8f, content._CandelSpr.transform);
		t5.onHoverCollisionsEvt.AddListener(content.onTool5Hover);
		// The candle tool starts scaled to zero; the main test waits for it to grow to about 1
		// after the wine is poured.
		t5.transform.localScale = Vector3.zero;
	}

	bool Masked(string tool) => tools[tool].transform.Find("Mask").gameObject.activeSelf;

	// Drops a menu tool on its target, taps the menu's item and then the select button.
	void Pick(string tool, string target, int item)
	{
		Play.DragTo(tools[tool], spots[target]);
		var menu = secondTools.GetComponentInChildren<ToolsImageLoader>();
		var items = menu.GetComponentsInChildren<CollisionClickTool>();
		// Six items, with the second locked. item is 0-based and picks sprite item + 1: item 2
		// gives cloth "3", item 4 gives mat "5".
		Assert.Equal(6, items.Length);
		Assert.True(items[1].isLocked && !items[item].isLocked);
		Play.Tap(items[item]);
		Play.Run(0.4f);
		Play.Tap(menu.selectBtn);
		Play.Run(1.5f);
	}

	// The main-dish pop-up: its six dishes dragged from the middle to their places.
	void Dishes(string target, string placemat)
	{
		Play.DragTo(tools["tool3"], spots[target]);
		var game = GameObject.Find("DishMiniGame(Clone)");
		var dishes = game.GetComponentsInChildren<L5DragTool>();
		// The pop-up's front cover must clear before its dishes take input.
		Assert.True(Play.Until(() => !game.transform.Find("frontMask").gameObject.activeSelf, 5));
		// The pop-up shows the mat picked for that place, so dish_2 expects "5".
		Assert.Equal(placemat, game.transform.Find("PopUp/GlassPanel/circle").GetComponent<Image>().sprite.name);
		for (int i = 0; i < dishes.Length; i++)
		{
			Play.DragTo(dishes[i], dishes[i].collidersContainer);
			Play.Run(0.3f);
			// The pop-up's own join counts each dish once.
			Assert.Equal(i + 1, (int)Play.Get(game.GetComponent<DishMiniGame>(), "finishnum"));
		}
		// A destroyed Unity object compares equal to null, so this waits for the pop-up to close.
		Assert.True(Play.Until(() => game == null, 5));
	}

	static void Swipe(DishChiefDrag touch, Vector2 by)
	{
		// Any fixed start works, since only the offset between down and up is sent.
		var at = new Vector2(512, 384);
		touch.OnPointerDown(new PointerEventData(null) { position = at });
		touch.OnPointerUp(new PointerEventData(null) { position = at + by });
		Play.Run(1);
	}

	void Napkin(string target)
	{
		Play.DragTo(tools["tool4"], spots[target]);
		var game = GameObject.Find("DishchiefMiniGame(Clone)");
		Play.Run(1);
		// The seven folds are swiped in order, fetching the touch area anew for each.
		foreach (var by in Folds) Swipe(game.GetComponentInChildren<DishChiefDrag>(), by);
		Assert.True(Play.Until(() => game == null, 5));
	}

	[Fact]
	public void PlaysEveryStepThenSavesAndLoadsTheMap()
	{
		Play.Begin();
		Play.Buy(AppConfigs.Iapid_Levels);
		DressData.Instance.setData("shoes", 2);
		DressData.Instance.setData("MakeUp", 3);
		// Choices from earlier levels are stored first, so the dressing checks can see them.
		DressData.Instance.setData("HairSytle", 1);
		EngineHost.SceneBuilders["L6Table"] = Build;
		GameData.Instance.CurrentLevelId = 6;
		MySceneManager.Instance.replaceSceneNoAds("L6Table", true, 1.5f);

		// Dressed as chosen before; the opening dialogue ends with a hint on the table.
		Assert.True(Play.Until(() => content != null && Play.Get(content, "m_fingerTips") != null, 20));
		Assert.Equal("2", content._shoesLeftSpr.sprite.name);
		Assert.Equal("3", content._mainMakeupSpr.sprite.name);
		Assert.Equal("3", content._mainEyeshadowSpr.sprite.name);
		Assert.Equal("hair1_2", content._mainHairBackSpr.sprite.name);
		Assert.Equal("hair1_1", content._AdrMainModel.meshTextures["hair_up_1"].name);
		Assert.Equal("left", content._RyaModel.GetComponent<DressChangeSlotTexContral>().slotSkins["trousers/6"].name);

		// The table tap: the white flash fades in, then out (not cut), and the tools come.
		Play.Tap(tableTouch);
		Assert.True(Play.Until(() => shine.color.a >= 1, 2));
		Play.Run(0.7f);
		// A mid-range alpha 0.7 seconds after full white shows the flash fades out rather than
		// being cut.
		Assert.InRange(shine.color.a, 0.05f, 0.95f);
		Assert.True(Play.Until(() => !shine.gameObject.activeSelf, 2));
		Assert.True(Masked("tool3") && Masked("tool4") && Masked("tool5_1"));

		Pick("tool1", "clothSpot", 2);
		Assert.Equal("3", content._tableClothSpr.sprite.name);
		Assert.True(tools["tool1"].toolFinished);
		Pick("tool2", "mat1", 0);
		// One mat is not enough; tool 2 finishes only after both are set.
		Assert.False(tools["tool2"].toolFinished);
		Pick("tool2", "mat2", 4);
		Assert.Equal("1", content._dishplaceSpr1.sprite.name);
		Assert.Equal("5", content._dishplaceSpr2.sprite.name);
		Assert.True(tools["tool2"].toolFinished && !Masked("tool3"));

		Dishes("dish_1", "1");
		Dishes("dish_2", "5");
		Assert.True(Play.Until(() => !Masked("tool4"), 3));
		Assert.True(tools["tool3"].toolFinished && content._dish1.color.a == 1 && content._dish2.color.a == 1);

		Napkin("chief_1");
		Napkin("chief_2");
		// Both napkins done unlocks the wine tool.
		Assert.True(Play.Until(() => !Masked("tool5_1"), 3));
		Assert.True(content._dishchief1.color.a == 1 && content._dishchief2.color.a == 1);

		Play.DragTo(tools["tool5_1"], spots["wineSpot"]);
		Assert.True(Play.Until(() => tools["tool5"].transform.localScale.x >= 0.99f, 3));
		Assert.Equal(1f, content._WineSpr.color.a);
		Play.DragTo(tools["tool5"], spots["candleSpot"]);
		Assert.Equal(1f, content._CandelSpr.color.a);

		// The closing dialogue's six pages (she goes back to standby as it ends), then the zoom to the candle and the Map.
		Assert.True(Play.Until(() => content._blackHoleMask.gameObject.activeSelf, 40));
		// The closing dialogue must end with her on m6_3 and Rya back on standby before the zoom
		// to the candle.
		Assert.Equal("m6_3", content._AdrMainModel.animator.currentState);
		Assert.Equal("standby", content._RyaModel.state.GetCurrent(0).AnimationName);
		Assert.True(Play.Until(() => Play.Scene == "Map", 20));
		Play.AssertLevelSaved(6);
	}

	[Fact]
	public void NapkinSwipeTooShortOrOffDirectionLeavesTheFold()
	{
		Play.Begin();
		// Opens the napkin pop-up on its own, without loading the level.
		var game = DishchiefMiniGame.ShowMiniGame();
		var touch = game.GetComponentInChildren<DishChiefDrag>();
		var folds = game.transform.Find("PopUp/maskModel/Panel").GetComponentsInChildren<Image>();
		Play.Run(1);
		// A 40 px swipe is too short, and a 100 px swipe right is the wrong way for the first
		// fold, which wants up; neither counts.
		Swipe(touch, new Vector2(0, 40));
		Swipe(touch, new Vector2(100, 0));
		Assert.Equal(0, (int)Play.Get(game.GetComponent<DishchiefMiniGame>(), "touchNum"));
		// The first fold picture still shows and the second is hidden.
		Assert.True(folds[0].color.a == 1 && folds[1].color.a == 0);
		Swipe(touch, Folds[0]);
		Assert.True(folds[0].color.a == 0 && folds[1].color.a == 1);

		// For the other hand the panel is mirrored, and so is the swipe each fold wants.
		game.GetComponent<DishchiefMiniGame>().handDirection = -1;
		Swipe(touch, Folds[1]);
		Assert.Equal(1, folds[1].color.a);
		Swipe(touch, new Vector2(-Folds[1].x, Folds[1].y));
		Assert.True(folds[1].color.a == 0 && folds[2].color.a == 1);
	}
}
