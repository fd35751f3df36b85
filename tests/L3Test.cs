/*
 * Builds the scene in code and keeps each part in a field so the tests can drive it and check it.
 * Parts the level reveals start transparent or at zero scale, so the checks look for alpha 1 or
 * scale 1. PlayToCuts loads level 3 with the Levels pack bought, then plays seaweed, rice and
 * caviar, then drops the knife on the board to open the cut pop-up. The first test goes on through
 * six cuts, vegetables, rolling, slicing, plating and eating, ending on the Map with the level
 * saved. The second test closes the pop-up after one cut.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level 3, sushi cooking: the scene as the level's code looks it up, played from the lock to the Map.
public class L3Test
{
	L3CookContent c;
	DragToolAlphTool t12, t11;
	CarviarDragTool t1;
	CollisionTriggerTool t21, t5;
	VegeDragTool t2;
	ChangeColHoverTool t3;
	DishDragTool t4;
	SpriteRenderer seaSedge, rice, dish;
	SpriteRenderer[] caviars, vegs, cutLines, slots;
	RolSprDragTool[] rolls;
	Transform board;
	SpriteTouch roll;
	SpriteMask mask;
	BoxCollider2D cutBoard, eat;
	SkeletonAnimation adr, rya;
	CutMiniGame mini;

	/// <summary>
	/// Sprites start fully transparent, so an alpha of 1 shows the level has placed them. A size
	/// above 0 adds a square collider of that side.
	/// </summary>
	static SpriteRenderer Spr(string name, Transform parent, float x, float y, float size = 0)
	{
		var r = Play.Add<SpriteRenderer>(name, parent, x, y);
		r.color = new Color(1, 1, 1, 0);
		if (size > 0) r.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		return r;
	}

	/// <summary>
	/// Lays n sprites named name0, name1, … down one container at y = top - i * step; the caviars,
	/// for example, sit at y 1 and 0.
	/// </summary>
	static SpriteRenderer[] Column(string name, Transform parent, float x, int n, float top, float step, float size)
	{
		var box = Play.Obj(name, parent).transform;
		return Enumerable.Range(0, n).Select(i => Spr(name + i, box, x, top - i * step, size)).ToArray();
	}

	// A plate tool with its drag, its image and the grey "Mask" the level turns on and off.
	static T Tool<T>(string name, Transform plate, float y, Component targets, bool hidden = false) where T : CollisionTriggerTool
	{
		// Tools sit at x 4.5. A hidden tool starts at zero scale, and the tests wait for scale 1
		// to know it was revealed.
		var go = Play.Obj(name, plate, 4.5f, y);
		Play.Obj("Mask", go.transform, 4.5f, y);
		go.AddComponent<UGUIDrag>();
		var t = go.AddComponent<T>();
		t.tool_default_Image = Play.Add<Image>("img", go.transform, 4.5f, y);
		// The target component's own transform is the collider container, so for seaSedge the
		// sprite itself is searched.
		t.collidersContainer = targets.transform;
		if (hidden) go.transform.localScale = Vector3.zero;
		return t;
	}

	void Build()
	{
		Play.Add<Canvas>("Canvas");
		Play.Add<Indicators>("Indicators");
		c = Play.Obj("Content").AddComponent<L3CookContent>();
		var table = Play.Obj("FullTable", c.transform).transform;
		var panel = Play.Obj("Panel", table).transform;
		seaSedge = Spr("seaSedge", panel, -2, 2, 1);
		rice = Spr("rice", panel, -2, 2, 1);
		caviars = Column("caviars", panel, -3, 2, 1, 1, 0.8f);
		// Each caviar place gets a "caviar" child sprite, whose alpha the test checks after the
		// caviar tool is dropped there.
		foreach (var cv in caviars) Spr("caviar", cv.transform, -3, cv.transform.position.y);
		cutBoard = Play.Target("cutBoard", panel, 0, -2.5f);
		var rb = Play.Obj("roll", panel, -1, -1);
		roll = rb.AddComponent<SpriteTouch>();
		var bam = rb.AddComponent<RollBamContral>();
		bam._bam_1 = Play.Obj("bam_1", rb.transform).transform;
		bam._bam_1_Vege = Play.Obj("bam_1_Vege", rb.transform).transform;
		vegs = Column("veg", bam._bam_1_Vege, -1, 3, 1, 1, 0.8f);
		bam._bam_2 = Spr("bam_2", rb.transform, -1, -1);
		bam._bam_3 = Spr("bam_3", rb.transform, -1, -1);
		bam._boardin = Play.Obj("boardin", panel, -4, -2).transform;
		// The roll mask starts 3 wide and inactive. Each slice is expected to take 0.58 off its
		// width, so after four slices it should be 3 - 2.32 = 0.68, and the mask should be
		// inactive again.
		mask = Play.Add<SpriteMask>("rollBam_4", panel, -2, -2);
		mask.maskSize = new Rect(0, 0, 3, 1);
		Play.Obj("bam", mask.transform, -2, -2);
		mask.gameObject.SetActive(false);
		bam._bam_4 = mask.transform;
		roll.onClick.AddListener(bam.onRollTouch);
		// Four cut lines at x -2.9, -2.3, -1.7 and -1.1, y -3.
		cutLines = Enumerable.Range(0, 4).Select(i => Spr("cut" + i, panel, -2.9f + i * 0.6f, -3, 0.4f)).ToArray();
		board = Play.Obj("board", panel, -3.5f, 0).transform;
		var toDish = Play.Obj("RollsToDish", panel).transform;
		// Five rolls at y 1.6 down to -1.6 in steps of 0.8, the same heights as the slots, on the
		// other side of the table.
		rolls = Enumerable.Range(0, 5).Select(i => Spr("roll" + i, toDish, -3.5f, 1.6f - i * 0.8f, 0.5f).gameObject).Select(g =>
		{
			var r = g.AddComponent<RolSprDragTool>();
			g.AddComponent<SpriteDrag>();
			r.onHoverCollisions.AddListener(c.onTool4DragRoll);
			return r;
		}).ToArray();
		var dishs = Play.Obj("dishs", panel, 1.5f, 0).transform;
		dish = Spr("dish", dishs, 2.5f, -2);
		Play.Target("col", dish.transform, 2.5f, -2);
		slots = Column("slots", dishs, 1, 5, 1.6f, 0.8f, 0.5f);
		// Every roll searches the same slots container.
		foreach (var r in rolls) r.collidersContainer = slots[0].transform.parent;
		eat = Play.Target("eat", c.transform, 0, 2.8f);
		adr = Play.Add<SkeletonAnimation>("Adr", c.transform, 2, 0);
		rya = Play.Add<SkeletonAnimation>("Rya", c.transform, -2, 0);
		c._AdrModel = adr; c._RyaModel = rya;
		c._seaSedge = seaSedge; c._rice = rice; c._board = board; c._dishs = dishs;
		c._DishPath = Play.Obj("DishPath", c.transform).transform;
		// Found by name, so the Canvas created at the start of Build must already exist.
		c._ShineCover = Play.Add<Image>("ShineCover", GameObject.Find("Canvas").transform);
		c._ShineCover.color = new Color(1, 1, 1, 0);
		c._ShineCover.gameObject.SetActive(false);

		var ui = Play.Obj("UI").AddComponent<L3CookUI>();
		var plate = Play.Add<ToolsPlate>("ToolsPlate", ui.transform);
		ui.toolsPlate = c.toolsPlate = plate;
		c._UICanver = ui;
		// Tools step down the plate by 0.8 from y 3. Rice, caviar and vegetable tools start
		// hidden.
		t12 = Tool<DragToolAlphTool>("tool1_2", plate.transform, 3, seaSedge);
		t11 = Tool<DragToolAlphTool>("tool1_1", plate.transform, 2.2f, rice, true);
		t1 = Tool<CarviarDragTool>("tool1", plate.transform, 1.4f, caviars[0].transform.parent, true);
		t21 = Tool<CollisionTriggerTool>("tool2_1", plate.transform, 0.6f, cutBoard);
		t2 = Tool<VegeDragTool>("tool2", plate.transform, -0.2f, bam._bam_1_Vege, true);
		t3 = Tool<ChangeColHoverTool>("tool3", plate.transform, -1, cutLines[0]);
		// The first cut line is the knife's collider; the other three are handed over as
		// _changeTargets.
		t3._changeTargets = cutLines.Skip(1).Select(l => l.transform).ToArray();
		t4 = Tool<DishDragTool>("tool4", plate.transform, -1.8f, dish);
		t5 = Tool<CollisionTriggerTool>("tool5", plate.transform, -2.6f, eat);
		t12.OnHoverconfirmEvent.AddListener(() => c.onTool1_2Hover(t12));
		t11.OnHoverconfirmEvent.AddListener(() => c.onTool1_1Hover(t11));
		t1.OnHoverconfirmEvent.AddListener(c.onTool1Hover);
		t21.onHoverCollisionsEvt.AddListener(c.onTool2_1Hover);
		t2.OnHoverconfirmEvent.AddListener(c.onTool2Finish);
		t3.OnHoverconfirmEvent.AddListener(c.onTool3Hover);
		t4.OnHoverconfirmEvent.AddListener(c.onTool4Hover);
		t5.onHoverCollisionsEvt.AddListener(c.onTool5Hover);

		// The page manager is added last, after the content and UI fields are set.
		Play.Add<L3PageManager>("PageManager")._scene = c;
	}

	/// <summary>
	/// A tool counts as usable when its UGUIDrag is enabled.
	/// </summary>
	static bool Drags(Component t) => t.GetComponent<UGUIDrag>().enabled;

	// From the Map's choice of level 3 to the cut pop-up opened by the knife (tool 2_1).
	void PlayToCuts()
	{
		Play.Begin();
		Play.Buy(AppConfigs.Iapid_Levels);
		EngineHost.SceneBuilders["L3Cook"] = Build;
		GameData.Instance.CurrentLevelId = 3;
		MySceneManager.Instance.replaceSceneNoAds("L3Cook", true, 1.5f);
		// Rya's "lv3-2" animation marks the scene as running.
		Assert.True(Play.Until(() => rya != null && rya.state.GetCurrent(0)?.AnimationName == "lv3-2", 30));
		Assert.True(Play.Until(() => GameObject.Find("[UIButtonShow]") != null, 30));
		// With the Levels pack bought, no lock pop-up appears.
		Assert.Null(GameObject.Find("/Canvas/SceneLocked(Clone)"));
		// At the start the knife is masked, and neither it nor tool5 can be dragged.
		Assert.True(t21.transform.Find("Mask").gameObject.activeSelf && !Drags(t21) && !Drags(t5));

		Play.DragTo(t12, seaSedge);
		// Each finished step reveals the next tool by bringing its scale to 1.
		Assert.True(Play.Until(() => t11.transform.localScale.x == 1));
		Assert.Equal(1f, seaSedge.color.a);
		Play.DragTo(t11, rice);
		Assert.True(Play.Until(() => t1.transform.localScale.x == 1));
		Assert.Equal(1f, rice.color.a);
		Assert.True(t12.toolFinished && t11.toolFinished);
		foreach (var cv in caviars) Play.DragTo(t1, cv);
		Assert.All(caviars, cv => Assert.Equal(1f, cv.transform.Find("caviar").GetComponent<SpriteRenderer>().color.a));
		Assert.True(Play.Until(() => Drags(t21)));
		// The caviar tool stops dragging once all places are filled, when the knife becomes
		// usable.
		Assert.False(Drags(t1));

		Play.DragTo(t21, cutBoard);
		var pop = GameObject.Find("CutMiniGame(Clone)");
		Assert.NotNull(pop);
		mini = pop.GetComponent<CutMiniGame>();
		Play.Run(1);
	}

	void Cut(int n)
	{
		var knife = mini.GetComponentInChildren<PopKnifeTool>();
		// Even cuts go to Cut1Box and run 1 second; odd cuts go to Cut2Box and run 2.5 seconds, so
		// six cuts make three pairs.
		Play.DragTo(knife, mini.transform.Find(n % 2 == 0 ? "PopUp/Cut1Box" : "PopUp/Cut2Box"));
		Play.Run(n % 2 == 1 ? 2.5f : 1f);
	}

	[Fact]
	public void EveryStepPlayedSavesProgressAndLoadsTheMap()
	{
		PlayToCuts();
		for (int n = 0; n < 6; n++) Cut(n);
		// The vegetable tool is revealed only after the sixth cut, when the pop-up has closed and
		// the knife no longer drags.
		Assert.True(Play.Until(() => t2.transform.localScale.x == 1));
		Assert.Null(GameObject.Find("CutMiniGame(Clone)"));
		Assert.False(Drags(t21));

		foreach (var v in vegs) Play.DragTo(t2, v);
		Assert.All(vegs, v => Assert.Equal(1f, v.color.a));
		for (int i = 0; i < 5; i++)
		{
			// Each of the five taps waits for the roll to accept touches again; after the last tap
			// the roll is hidden.
			Assert.True(Play.Until(() => roll.enabled, 5));
			Play.Tap(roll);
		}
		Assert.False(roll.gameObject.activeSelf);
		Assert.True(t2.toolFinished);

		Assert.True(Play.Until(() => Drags(t3)));
		for (int i = 0; i < 4; i++)
		{
			Play.DragTo(t3, cutLines[i]);
			Play.Run(1.8f);
			// For i = 0 this expects 3 - 0.58 = 2.42; for i = 3 it expects 0.68.
			Assert.Equal(3 - (i + 1) * 0.58f, mask.maskSize.width, 4);
		}
		Assert.False(mask.gameObject.activeSelf);
		Assert.All(rolls, r => Assert.Equal(1f, r.GetComponent<SpriteRenderer>().color.a));

		Assert.True(Play.Until(() => Drags(t4)));
		Assert.True(t3.toolFinished);
		Play.DragTo(t4, dish);
		Assert.Equal(1f, dish.color.a);
		for (int i = 0; i < 5; i++) Play.DragTo(rolls[i], slots[i]);
		Assert.All(slots, s => Assert.Equal(1f, s.color.a));
		// The board's destruction is seen through Unity's null comparison; tool5 becomes usable at
		// the same point.
		Assert.True(Play.Until(() => board == null && Drags(t5)));
		Assert.True(t4.toolFinished);

		Ads.AdsPlugin.AdReady = true;
		Play.DragTo(t5, eat);
		Assert.True(Play.Until(() => adr.state.GetCurrent(0).AnimationName == "m3_5", 40));
		// After eating, the table is gone and the dishes are moved under DishPath.
		Assert.Null(c.transform.Find("FullTable"));
		Assert.Same(c._DishPath, c._dishs.parent);
		// The move to the Map and the ad being taken are awaited together; the loading screen
		// stays until the ad is closed.
		Assert.True(Play.Until(() => Play.Scene == "Map" && !Ads.AdsPlugin.AdReady, 30));
		Assert.NotNull(SceneLoading2.current);
		PluginManager.Instance.adsPlugin.CloseAd();
		Assert.True(Play.Until(() => SceneLoading2.current == null, 5));

		Play.AssertLevelSaved(3);
	}

	[Fact]
	public void CutPopUpClosedEarlyReportsFalseAndKnifeStaysUnfinished()
	{
		PlayToCuts();
		Cut(0);
		// The pop-up's own join counts one cut once.
		Assert.Equal(1, (int)Play.Get(mini, "knifeHover"));
		Play.Tap(mini.transform.Find("PopUp/Close"));
		Assert.True(Play.Until(() => GameObject.Find("CutMiniGame(Clone)") == null, 5));
		// Closing early leaves the knife unfinished but draggable again, and the vegetable tool is
		// still hidden.
		Assert.False(t21.toolFinished);
		Assert.True(Drags(t21));
		Assert.Equal(0f, t2.transform.localScale.x);
	}
}
