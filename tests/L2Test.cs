/*
 * Plays level 2's shop scene through the Play helper. Build creates the scene in code and stores
 * the scene component in the static field scene. Open resets that field, registers Build under
 * "L2Shop", buys the Levels pack and loads level 2, then waits for Build to have run, the loading
 * screen to be gone and _IsSkeModel to be cleared. Tools are found through the UI manager's
 * getTool and targets by object name, so every tool and target name must be unique in the scene.
 * The first test uses the five tools in order and follows the level to the Map, the ad and the
 * save. The second checks how picked shoes are stored.
 */
using Bones2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class L2Test
{
	/// <summary>
	/// Static because Build is static. Open nulls it, so a scene left from an earlier test cannot
	/// satisfy the wait.
	/// </summary>
	static L2ShopScene scene;

	static SpriteRenderer Spr(string name, Transform parent, float x = 0, float y = 0) => Play.Add<SpriteRenderer>(name, parent, x, y);

	// A plate tool: image, drag, the tool, its "Mask" cover and its targets.
	static T Tool<T>(string name, Transform plate, float y, Transform targets) where T : CollisionTriggerTool
	{
		// Each tool sits at x -4 on its plate, with its Image, a drag component and a "Mask" child
		// at the same spot.
		var go = Play.Obj(name, plate, -4, y);
		var img = go.AddComponent<Image>();
		go.AddComponent<UGUIDrag>();
		var tool = go.AddComponent<T>();
		tool.tool_default_Image = img;
		tool.collidersContainer = targets;
		Play.Obj("Mask", go.transform, -4, y);
		return tool;
	}

	/// <summary>
	/// Creates a container with one collider child named name plus "Col"; for example
	/// Targets("Feet", …) gives "Feet" holding "FeetCol". The container is returned so tools can
	/// search it.
	/// </summary>
	static Transform Targets(string name, Transform parent, float x, float y, float size)
	{
		var t = Play.Obj(name, parent, x, y).transform;
		Play.Target(name + "Col", t, x, y, size);
		return t;
	}

	// The L2Shop scene: the shop with Adrianna, the bag and the visitors, the tool plate and the menus, joined as the scene joins them.
	static void Build()
	{
		var canvas = Play.Add<Canvas>("Canvas").transform;
		Play.Add<Indicators>("Indicators");
		var s = scene = Play.Add<L2ShopScene>("Scene");
		Play.Add<L2PageManager>("PageManager")._scene = s;
		var root = s.transform;
		s._AdrModel = Play.Add<Armature>("Adr", Play.Obj("AdrRoot", root).transform);
		var adr = s._AdrModel.transform;
		s._IsSkeModel = Play.Add<SkeletonAnimation>("IsSke", root, -2, 0);
		// The back hair renderer sits under a MeshRenderer child of Adr; the test expects it
		// inactive once the hair is done.
		s._mainHairBackSpr = Spr("HairBack", Play.Add<MeshRenderer>("HairMesh", adr).transform);
		s._clothunderSpr = Spr("Underwear", adr);
		s._shoesLeftSpr = Spr("ShoeL", adr, -0.3f, -2.5f);
		s._shoesRightSpr = Spr("ShoeR", adr, 0.3f, -2.5f);
		s._adrWhiteCloth = new[] { Play.Obj("Cloth1", root, -2, 1), Play.Obj("Cloth2", root, -2, 0), Play.Obj("Cloth3", root, -2, -1) };
		s._bagSpr = Spr("Bag", root, 3, -2);
		// The bag area is shared by tool1 and the cloth tool.
		var bag = Targets("BagArea", s._bagSpr.transform, 3, -2, 1.5f);
		s._midaModel = Play.Add<SkeletonAnimation>("Mida", Play.Obj("MidaRoot", root, 7, 0).transform, 7, 0);
		s._ryaModel = Play.Add<SkeletonAnimation>("Rya", root, 8, 0);
		s._leadadingdialog = Play.Obj("LeadingDialog", canvas, 7, 0).transform;

		var ui = s._UICanver = Play.Add<L2ShopUIManager>("UI", canvas);
		var plate = ui.toolsPlate = s.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", canvas, -4, 0);
		s.secondTools = Play.Add<SecondTools>("SecondTools", canvas, 4, 0);
		var p = plate.transform;
		var body = Targets("Body", adr, 0, 0, 2);

		// The cloth tool hangs under Adr rather than the plate and is moved to world (-1, 0, 0)
		// after it is made.
		var cloth = s._adrclothTool = Tool<AdrClothTool>("Cloth", adr, 0, bag);
		cloth.transform.position = new Vector3(-1, 0, 0);
		cloth.OnDragBeganEvent.AddListener(s.OnTool1ClothToolBegan);
		cloth.OnDragEndEvent.AddListener(s.OnTool1ClothToolEnd);
		cloth.OnHoverconfirmEvent.AddListener(s.OnTool1ClothToolHover);
		Tool<BagNoBackTool>("tool1", p, 2, bag).OnHoverconfirmEvent.AddListener(s.OnTool1Hover);
		// Tool3 reports through onHoverCollisionsEvt rather than OnHoverconfirmEvent.
		Tool<CollisionTriggerTool>("tool3", p, 0, body).onHoverCollisionsEvt.AddListener(s.onTool3hoveFinish);
		// Tool2 opens the underwear menu over Body; tool4 opens the shoes menu over Feet, a target
		// of size 1 at (0, -2.5).
		foreach (var (n, y, menu, icon, targets) in new[] { ("tool2", 1f, "/prefab/2ndClothunder", "clothunder", body), ("tool4", -1f, "/prefab/2ndShoes", "shoes", Targets("Feet", adr, 0, -2.5f, 1)) })
		{
			var t = Tool<DragHoverTool>(n, p, y, targets);
			Play.Set(t, "_2ndProfab", menu);
			Play.Set(t, "_2ndIconName", icon);
			t.OnToolsHoverEvent.AddListener(s.onToolsHover);
		}
		var hair = Tool<HoverTimesTool>("tool5", p, -2, Targets("Hair", adr, 0, 2.5f, 3));
		// The hair tool is given 2 for _Times; the test rubs it with 3.
		hair._Times = 2;
		// The lambda passes the hair tool itself to the scene.
		hair.OnDragBeganEvent.AddListener(() => s.onTool5began(hair));
		hair.OnDragEndEvent.AddListener(s.onTool5End);
		hair.OnHoverOverOnceEvent.AddListener(s.onTool5HoverOnce);
		hair.OnHoverFinishAllEvent.AddListener(s.onTool5hoverfinish);
	}

	// A new install with the Levels pack bought; the map opens level 2 and the opening dialogue plays to its end.
	static void Open()
	{
		Play.Begin();
		// The Levels pack is bought before loading, so level 2 opens without a lock.
		Play.Buy(AppConfigs.Iapid_Levels);
		scene = null;
		EngineHost.SceneBuilders["L2Shop"] = Build;
		GameData.Instance.CurrentLevelId = 2;
		MySceneManager.Instance.replaceSceneNoAds("L2Shop", true, 1.5f);
		// The wait ends only when _IsSkeModel is null again, which the test takes as the end of
		// the opening dialogue.
		Assert.True(Play.Until(() => scene != null && SceneLoading2.current == null && scene._IsSkeModel == null, 30));
	}

	static BaseTool Tool(string name) => scene._UICanver.getTool(name);
	static Transform Target(string name) => GameObject.Find(name).transform;

	// Opens a tool's menu by dropping it on its target, taps an item, then the select button.
	static void Pick(string tool, string target, int index)
	{
		// The item index is 1-based. The tool must be dropped on its target for the menu's four
		// items to exist.
		Play.DragTo(Tool(tool), Target(target));
		var items = scene.secondTools.GetComponentsInChildren<CollisionClickTool>();
		Assert.Equal(4, items.Length);
		Play.Tap(items[index - 1]);
		Play.Run(0.5f);
		Play.Tap(scene.secondTools.GetComponentInChildren<ToolsImageLoader>().selectBtn);
		Play.Run(1.5f);
	}

	[Fact]
	public void EveryStepPlayedEndsOnTheMapWithLevel3Open()
	{
		Open();
		var s = scene;
		Assert.Equal("m2_1", s._AdrModel.animator.currentState);
		// Tool2 cannot be dragged until tool1 has been used.
		Assert.False(Tool("tool2").GetComponent<UGUIDrag>().enabled);

		Play.DragTo(Tool("tool1"), Target("BagArea"));
		// The cloth is dragged from (1, -1, 0) into the bag, and one second is then run for the
		// bag step to finish.
		Play.Drag(s._adrclothTool, new Vector3(1, -1, 0), Target("BagArea").position);
		Play.Run(1);
		Assert.True(Tool("tool1").toolFinished);
		// The cloth object is gone once the bag step is done.
		Assert.Null(GameObject.Find("Cloth"));

		Pick("tool2", "Body", 3);
		Assert.True(Tool("tool2").toolFinished);
		Assert.Equal("3", s._clothunderSpr.sprite.name);

		Play.DragTo(Tool("tool3"), Target("Body"));
		Play.Run(1);
		Assert.True(Tool("tool3").toolFinished);
		Assert.Equal("standby2_nohair", s._AdrModel.animator.currentState);

		Pick("tool4", "Feet", 1);
		Assert.Equal("1", s._shoesLeftSpr.sprite.name);

		// The scene zooms in (x1.3, down 2) while the hair tool is held: a point inside the hair before and after.
		Play.Rub(Tool("tool5"), Target("Hair").position + new Vector3(0.5f, -0.5f, 0), 3);
		Play.Run(1);
		Assert.True(Tool("tool5").toolFinished);
		Assert.Equal("standby2_hairnoshoes", s._AdrModel.animator.currentState);
		// The hair mesh slot "hair_up_1" must show the "up_2" texture after the rubbing.
		Assert.Equal("up_2", s._AdrModel.meshTextures["hair_up_1"].name);
		Assert.False(s._mainHairBackSpr.gameObject.activeSelf);

		var atlas = (System.Collections.IDictionary)Play.Get(AtlasResourceManager.Instance, "_objData");
		// The scene's atlas entry is held while playing and must be released after the move to the
		// Map.
		Assert.True(atlas.Contains("L2Shop"));
		// With an ad ready, leaving the level shows it. The loading screen stays until the ad is
		// closed, and AdReady turning false marks the ad as taken.
		Ads.AdsPlugin.AdReady = true;
		Assert.True(Play.Until(() => s._leadadingdialog.localPosition.x == 0, 5));
		Assert.True(Play.Until(() => GameObject.Find("DialogPop(Clone)") != null, 10));
		Assert.True(Play.Until(() => Play.Scene == "Map", 60));
		// Underwear item 3, picked earlier, is stored as 3.
		Assert.Equal(3, DressData.Instance.getdata("underwear"));
		Assert.False(atlas.Contains("L2Shop"));
		Assert.True(Play.Until(() => !Ads.AdsPlugin.AdReady, 10));
		Assert.NotNull(SceneLoading2.current);
		PluginManager.Instance.adsPlugin.CloseAd();
		Play.Run(0.1f);
		Assert.Null(SceneLoading2.current);

		Play.AssertLevelSaved(2);
	}

	[Fact]
	public void PickedShoesAreKeptInDressDataByIndex()
	{
		Open();
		Play.DragTo(Tool("tool4"), Target("Feet"));
		// Shoes already read 1 before anything is picked.
		Assert.Equal(1, DressData.Instance.getdata("shoes"));
		var items = scene.secondTools.GetComponentsInChildren<CollisionClickTool>();
		// Item names count from 0, so the first item is "shoes0".
		Assert.Equal("shoes0", items[0].name);
		Play.Tap(items[1]); // the second item is locked until the Decoration pack is bought
		Assert.Equal(1, DressData.Instance.getdata("shoes"));
		Play.Tap(items[2]);
		Play.Run(0.5f);
		// The third item stores 3, which shows that the stored value is the item's index.
		Assert.Equal(3, DressData.Instance.getdata("shoes"));
		Assert.Equal("3", scene._shoesRightSpr.sprite.name);
	}
}
