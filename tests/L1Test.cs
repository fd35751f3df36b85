/*
 * Plays level 1's room-decoration scene end to end through the Play helper. Build creates the
 * scene's objects in code, and Start registers Build under "L1Decoration" before loading that
 * scene, so Build fills c, tools and targets during the load; the helpers below read those fields.
 * Open, Pick and Select drag a tool onto its target, tap a menu item and confirm. The first test
 * uses all five tools in order, then Next, and checks animations, atlas release and the level
 * save. The second test checks that the star tool stays shut until the curtain tool is finished.
 */
using System.Collections;
using Bones2D;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class L1Test
{
	/// <summary>
	/// Index i is tool i+1. The kind names that tool's collider container, its targets, its menu
	/// prefab and its icon; for example "cake" gives "cakeCols", "cakeCol" and
	/// "/prefab/L1_2ndCake".
	/// </summary>
	static readonly string[] Kinds = { "curtain", "flower", "star", "cake", "drink" };
	// Where each tool's targets stand: curtain, flower, star area, table, then the four drink places.
	static readonly Vector2[][] Spots = {
		new[] { new Vector2(-2.5f, 1.5f) }, new[] { new Vector2(2.5f, 1) }, new[] { new Vector2(-2.5f, 2) }, new[] { new Vector2(0, -0.5f) },
		new[] { new Vector2(-1.5f, -1.5f), new Vector2(-0.5f, -1.5f), new Vector2(0.5f, -1.5f), new Vector2(1.5f, -1.5f) } };

	L1DecorationContent c;
	readonly DragHoverTool[] tools = new DragHoverTool[5];
	/// <summary>
	/// Parallel to Spots: targets[i][j] is the collider placed at Spots[i][j].
	/// </summary>
	readonly Transform[][] targets = new Transform[5][];

	// The scene "L1Decoration" as the level's code finds it.
	void Build()
	{
		Play.Obj("Canvas");
		Play.Add<Indicators>("Indicators");
		c = Play.Add<L1DecorationContent>("Content");
		Play.Add<L1Page>("L1Page")._scene = c;
		var ui = c._UICanver = Play.Add<L1DecorationUI>("UICanvas");
		c.toolsPlate = ui.toolsPlate = Play.Add<ToolsPlate>("ToolsPlate", null, 4.3f, 0);
		c.secondTools = Play.Add<SecondTools>("SecondTools", null, 0, -3);
		c._btnNext = Play.Add<UIButtonDown>("btn_Next", null, 0, -2);
		// Next starts hidden at zero scale; the first test waits for its x scale to pass 0.99
		// before tapping it.
		c._btnNext.transform.localScale = Vector3.zero;
		c._AdrModel = Play.Add<Armature>("Adr", Play.Obj("AdrRoot", null, 3, 0).transform, 3, 0);
		c._isabelModel = Play.Add<SkeletonAnimation>("Isabel", Play.Obj("IsabelRoot", null, 10, 0).transform, 10, 0);
		c._curtains = Play.Obj("Curtains", null, -2.5f, 0).transform;
		var curtain = Play.Obj("curtain", c._curtains, -2.5f, 0).transform;
		c._curtainSpr = curtain.gameObject.AddComponent<SpriteRenderer>();
		Play.Obj("ContralPos_1", curtain, -4.5f, 3.5f);
		Play.Obj("ContralPos_2", curtain, -0.5f, 0.5f);
		c._flowerSpr = Play.Add<SpriteRenderer>("flower", null, 2.5f, 1);
		c._cakeSpr = Play.Add<SpriteRenderer>("cake", null, 0, -0.5f);
		var can = Play.Add<TrashCanContral>("TrashCan", Play.Obj("TrashRoot", null, 3, -2.5f).transform, 3, -2.5f);
		// The trash collider is a child of the can, so the test reads the can's offset through
		// _trashColBox.parent.
		c._trashColBox = Play.Target("trashCan", can.transform, 3, -2.5f, 1.2f).transform;
		for (int i = 0; i < 5; i++)
		{
			var cols = Play.Obj(Kinds[i] + "Cols").transform;
			targets[i] = new Transform[Spots[i].Length];
			for (int j = 0; j < Spots[i].Length; j++)
			{
				// Drink targets are named "drink1" to "drink4"; the others take the kind plus
				// "Col", such as "curtainCol".
				var box = Play.Target(i == 4 ? "drink" + (j + 1) : Kinds[i] + "Col", cols, Spots[i][j].x, Spots[i][j].y, 0.8f);
				// Each drink place gets a renderer so the test can read which picture landed on
				// it.
				if (i == 4) box.gameObject.AddComponent<SpriteRenderer>();
				targets[i][j] = box.transform;
			}
			// Tools stack down the plate with y = 2 - i: tool1 at 2, tool5 at -2.
			var go = Play.Obj("tool" + (i + 1), c.toolsPlate.transform, 4.3f, 2 - i);
			go.AddComponent<UGUIDrag>();
			var tool = tools[i] = go.AddComponent<DragHoverTool>();
			tool.collidersContainer = cols;
			Play.Set(tool, "_2ndProfab", "/prefab/L1_2nd" + char.ToUpper(Kinds[i][0]) + Kinds[i].Substring(1));
			Play.Set(tool, "_2ndIconName", Kinds[i]);
			tool.OnToolsHoverEvent.AddListener(c.onToolsHover);
			// Only the star tool gets a Mask, and it is made inactive here. The tests expect it
			// active once the scene has loaded and inactive after the curtain tool finishes.
			if (i == 2) Play.Obj("Mask", go.transform).SetActive(false);
		}
	}

	void Start()
	{
		Play.Begin();
		// The builder must be registered before the scene is requested, so that loading runs
		// Build.
		EngineHost.SceneBuilders["L1Decoration"] = Build;
		MySceneManager.Instance.replaceSceneNoAds("L1Decoration");
		// The "[UIButtonShow]" object is taken as the sign that the scene is ready; the wait has a
		// limit of 20.
		Assert.True(Play.Until(() => GameObject.Find("[UIButtonShow]") != null, 20));
		Play.Run(0.5f);
	}

	/// <summary>
	/// This is null while no second-level menu is open, which the star-tool test relies on.
	/// </summary>
	ToolsImageLoader Menu => c.secondTools.GetComponentInChildren<ToolsImageLoader>();
	GameObject Mask3 => tools[2].transform.Find("Mask").gameObject;
	static string Pic(SpriteRenderer r) => r.sprite == null ? null : r.sprite.name;

	// Drags tool n onto its target and checks the tool's menu opened with one icon per item.
	void Open(int n, int target = 0)
	{
		// n is 1-based, matching tool names. items[1] must be named kind plus "1", so item names
		// count from 0.
		Play.Drag(tools[n - 1], targets[n - 1][target].position);
		var items = Menu.GetComponentsInChildren<CollisionClickTool>();
		Assert.Equal(4, items.Length);
		Assert.Equal(Kinds[n - 1] + "1", items[1].name);
		Assert.NotNull(items[3].tool_default_Image.sprite);
	}

	void Pick(int index)
	{
		// index is 1-based and counts the menu's items in child order.
		Play.Tap(Menu.GetComponentsInChildren<CollisionClickTool>()[index - 1]);
		Play.Run(0.5f);
	}

	void Select()
	{
		Play.Tap(Menu.selectBtn);
		Play.Run(1.5f);
	}

	[Fact]
	public void DecoratesTheRoomAndGoesToTheMap()
	{
		Start();
		var adr = c._AdrModel.animator;
		Assert.Equal("m1_1", adr.currentState);
		Assert.True(Mask3.activeSelf);

		Open(1);
		Assert.Equal("1", Pic(c._curtainSpr));
		Pick(3);
		Assert.Equal("3", Pic(c._curtainSpr));
		Select();
		// Finishing the curtain tool is what uncovers the star tool.
		Assert.True(tools[0].toolFinished);
		Assert.False(Mask3.activeSelf);

		Open(2);
		Pick(1);
		Assert.Equal("1", Pic(c._flowerSpr));
		Select();

		// Star stickers: one on the curtain, one into the trash can.
		Open(3);
		// The can starts at local x 0 and is expected at 1.4 once the star tool is confirmed.
		Assert.Equal(0, c._trashColBox.parent.localPosition.x, 2);
		Play.Run(1);
		Assert.NotNull(GameObject.Find("FingerTips"));
		Pick(3);
		var star1 = GameObject.Find("stardrag_1");
		var star3 = GameObject.Find("stardrag_3");
		// The star's own z is kept, so the distance check measures only the move in the screen
		// plane.
		var spot = new Vector3(-1.5f, 1, star3.transform.position.z);
		Play.Drag(star3.transform, spot);
		Assert.True(Vector3.Distance(spot, star3.transform.position) < 0.01f);
		Assert.Null(GameObject.Find("FingerTips"));
		Play.Drag(star1.transform, c._trashColBox.position);
		// Unity's == on objects reports a destroyed star as null.
		Assert.True(star1 == null);
		Select();
		Assert.Equal(1.4f, c._trashColBox.parent.localPosition.x, 2);
		Assert.True(tools[2].toolFinished);

		// The cake's second item is locked until the Decoration pack is bought.
		Open(4);
		Pick(2);
		// Item 2 is locked, so the cake still shows "1" until the purchase.
		Assert.Equal("1", Pic(c._cakeSpr));
		Play.Buy(AppConfigs.Iapid_Decoration);
		Play.Run(0.5f);
		Pick(2);
		Assert.Equal("2", Pic(c._cakeSpr));
		Select();

		// The drinks fill the four places, one drag each, nearest first.
		for (int j = 3; j >= 0; j--)
		{
			Assert.False(tools[4].toolFinished);
			Open(5, j);
			Pick(j + 1);
			Select();
			Assert.Equal((j + 1).ToString(), Pic(targets[4][j].GetComponent<SpriteRenderer>()));
		}
		Assert.True(tools[4].toolFinished);

		// A menu opened and closed again once all are done: one tap on Next still starts one dialogue.
		Open(2);
		Pick(1);
		Select();
		Assert.True(Play.Until(() => c._btnNext.transform.localScale.x > 0.99f, 2));
		Play.Tap(c._btnNext);
		Assert.True(Play.Until(() => GameObject.Find("DialogPop(Clone)") != null, 5));
		// Renaming the first pop-up and then finding no other "(Clone)" shows that only one
		// dialogue was spawned.
		GameObject.Find("DialogPop(Clone)").name = "DialogPop";
		Assert.Null(GameObject.Find("DialogPop(Clone)"));
		Assert.True(Play.Until(() => Play.Scene == "Map", 40));
		Assert.Equal("m1_6", adr.currentState);
		Assert.Equal("standby", c._isabelModel.state.GetCurrent(0).AnimationName);
		// After the move to the Map, the atlas store no longer holds the scene's key.
		Assert.False(((IDictionary)Play.Get(AtlasResourceManager.Instance, "_objData")).Contains("L1Decoration"));
		Play.AssertLevelSaved(1);
	}

	[Fact]
	public void StarToolOpensOnlyOnceCurtainToolIsFinished()
	{
		Start();
		Play.Drag(tools[2], targets[2][0].position);
		Assert.Null(Menu);
		Assert.True(Mask3.activeSelf);

		Open(1);
		Pick(1);
		Select();
		Assert.False(Mask3.activeSelf);
		Open(3);
		Assert.NotNull(GameObject.Find("stardrag_1"));
	}
}
