/*
 * Exercises the drag tools in a scripted scene. Each test starts a fresh scene with Play.Begin,
 * builds targets and a tool, and runs frames so the components start. It then drives drags and
 * taps and checks positions, events and state. The Tool helper gives each plain drag tool the same
 * start of (-3, -2), which later assertions compare against.
 */
using UnityEngine;
using Xunit;

public class ToolsTest
{
	static DragHoverTool Tool(Transform plate, Transform targets)
	{
		var tool = Play.Add<DragHoverTool>("tool1", plate, -3, -2);
		tool.gameObject.AddComponent<UGUIDrag>();
		// Targets are looked up under this container; in the first test the bed at (2, 1) is the
		// only one, so the drag to (0, 2) hits nothing.
		tool.collidersContainer = targets;
		return tool;
	}

	// A drop that misses sends the tool back; a drop on its target raises the level's handler.
	[Fact]
	public void DropOnTargetRaisesHandlerAndMissGoesBack()
	{
		Play.Begin();
		Play.Add<Indicators>("Indicators");
		var targets = Play.Obj("Targets").transform;
		var bed = Play.Target("bed", targets, 2, 1);
		var tool = Tool(Play.Obj("Plate").transform, targets);
		DragHoverTool hovered = null;
		tool.OnToolsHoverEvent.AddListener(t => hovered = t);
		// Frames run before any drag so the added components have started.
		Play.Run(0.1f);

		Play.Drag(tool, new Vector3(0, 2, 0));
		Assert.Null(hovered);
		Assert.Equal(new Vector3(-3, -2, 0), tool.transform.position);

		Play.DragTo(tool, bed);
		Assert.Same(tool, hovered);
		Assert.Same(bed, tool.HoverCol);
		// Even a hit returns the tool to (-3, -2); only the handler and HoverCol show where it
		// landed.
		Assert.Equal(new Vector3(-3, -2, 0), tool.transform.position);
		// A second-level item dropped on its target is pasted there.
		var item = Play.Add<CollisionClickTool>("curtain_1", null, -3, 2);
		item.gameObject.AddComponent<UGUIDrag>();
		var window = Play.Target("window", Play.Obj("Windows").transform, 0, 3);
		// The window's parent is Windows, so this item searches that container and not Targets.
		item.collidersContainer = window.transform.parent;
		Collider2D pastedOn = null;
		item.OnPastered += (t, col) => pastedOn = col;
		Play.Run(0.1f);
		Play.DragTo(item, window);
		Assert.Same(window, pastedOn);
	}

	// A tool locked by the store (L1's lockTool) can't be dragged until its pack is bought.
	[Fact]
	public void StoreLockedToolDragsOnlyOnceItsPackIsBought()
	{
		Play.Begin();
		Play.Obj("Content");
		var targets = Play.Obj("Targets").transform;
		var bed = Play.Target("bed", targets, 2, 1);
		var ui = Play.Add<L1DecorationUI>("UI");
		var tool = Tool(ui.transform, targets);
		bool hovered = false;
		tool.OnToolsHoverEvent.AddListener(t => hovered = true);
		// The lock id is asked of the UI itself, so the test holds no id of its own.
		ui.lockTool(tool, ui.get2ndToolLockId(tool), StoreManager.MiniStoreType.DECORATION);
		Play.Run(0.1f);

		Play.DragTo(tool, bed);
		Play.Tap(tool);
		Assert.False(hovered);
		Assert.True(tool.isLocked);

		// The lock is checked again only after a tap and a half-second run that follow the
		// approval.
		Billing.BillingService.Approve(AppConfigs.Iapid_Decoration);
		Play.Tap(tool);
		Play.Run(0.5f);
		Assert.False(tool.isLocked);
		Play.DragTo(tool, bed);
		Assert.True(hovered);
	}

	// The watering can visits each of its points, tilting and dropping water, then goes back;
	// the drop animation's event plays the drop sound.
	[Fact]
	public void WateringCanWatersEachPointThenGoesBack()
	{
		Play.Begin();
		Play.Add<Indicators>("Indicators");
		var targets = Play.Obj("Targets").transform;
		var plant = Play.Target("plant", targets, 2, 0);
		var can = Play.Add<DragWaterDropTool>("can", null, -3, -2);
		can.gameObject.AddComponent<UGUIDrag>();
		can.collidersContainer = targets;
		can.tool_default_Image = Play.Add<UnityEngine.UI.Image>("image", can.transform);
		var water = Play.Add<Animator>("water", can.transform);
		var drop = water.gameObject.AddComponent<WaterDropEvt>();
		// Reaching (3, 1), the last point, shows the can travelled through p1 before p2.
		can._movePosTrans = new[] { Play.Obj("p1", null, 1, 1).transform, Play.Obj("p2", null, 3, 1).transform };
		bool watered = false;
		can.OnHoverconfirmEvent.AddListener(() => watered = true);
		Play.Run(0.1f);

		Play.DragTo(can, plant);
		// The drop disables the collider it hit.
		Assert.False(plant.enabled);
		Assert.True(Play.Until(() => can.transform.position == new Vector3(3, 1, 0), 3));
		Assert.Equal("waterDrop", water.currentState);
		Assert.True(Play.Until(() => watered, 10));
		Assert.True(can.toolFinished);
		// When watering is done, the water animator is back in its idle state, named "New State".
		Assert.Equal("New State", water.currentState);
		Play.Run(0.5f);
		Assert.Equal(new Vector3(-3, -2, 0), can.transform.position);

		// The animation event is called directly instead of waiting for the clip to reach it.
		drop.onAnimEventTouch();
		Assert.Contains(AudioManager.Instance.Playing, s => s.clip.name == "drop");
	}
}
