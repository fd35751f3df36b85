using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ManagersTest
{
	// A level page (the generic LevelManager) started on a locked level, with its lock pop-up up.
	static ScenLockedController OpenLockedLevel(int levelId)
	{
		Play.Begin();
		GameData.Instance.CurrentLevelId = levelId;
		var canvas = Play.Obj("Canvas");
		Play.Add<LevelManager>("PageManager");
		Assert.True(Play.Until(() => canvas.GetComponentInChildren<ScenLockedController>() != null, 5));
		Play.Run(0.1f);
		return canvas.GetComponentInChildren<ScenLockedController>();
	}

	// A level page behind the level lock: the lock pop-up stays while the purchase is unpaid,
	// and the level begins once a purchase the test approved goes through.
	[Fact]
	public void LevelLockHoldsUntilLevelsPackIsBought()
	{
		var popup = OpenLockedLevel(3);
		bool began = false;
		var removed = popup.removed;
		popup.removed = () => { began = true; removed(); };

		Play.Tap(popup.transform.Find("BuyButton"));
		Play.Run(0.5f);
		Assert.False(began);
		Assert.True(popup != null);
		Assert.True(UnlockManager.instance.Islocked(UnlockManager.UnLockTime.UnLockInTime, "Level_3", StoreManager.MiniStoreType.LEVEL_SCENE));

		Billing.BillingService.Approve(AppConfigs.Iapid_Levels);
		Play.Tap(popup.transform.Find("BuyButton"));
		Play.Run(0.5f);
		Assert.True(began);
		Assert.True(popup == null);
		Assert.True(UnlockManager.instance.isLevelsUnlocked);
		Assert.Equal("", Play.Scene);
	}

	[Fact]
	public void LockPopupClosedUnpaidGoesBackToMap()
	{
		Play.Tap(OpenLockedLevel(5).transform.Find("CloseButton"));
		Assert.True(Play.Until(() => Play.Scene == MySceneManager.MapScene, 10));
	}

	[Fact]
	public void DialogueTablePlaysPageByPageToItsEnd()
	{
		Play.Begin();
		Play.Obj("Canvas");
		var steps = new List<string>();
		var at = new List<float>();
		bool ended = false;
		var popup = DialogPopManager.Show(GameData.Instance.projectPrivateSymbol + "/DialogConfigLevel_story1", () => ended = true,
			step => { steps.Add("play " + step); at.Add(Time.time); }, step => { steps.Add("stop " + step); at.Add(Time.time); });
		// A voiced page ends by itself its clip's length plus 0.5 s after the bubble has shown.
		var clip = Resources.Load<AudioClip>(GameData.Instance.projectPrivateSymbol + "/DialogVo/blank");
		Assert.True(Play.Until(() => steps.Count == 3, 10));
		Assert.Equal(clip.length + 0.5f, at[1] - at[0], 0.05f);
		// A NextButton tap ends the next page at once, and its timer no longer runs; with the
		// button enabled again a tap still counts once.
		popup.setNextBtnEnable(true);
		Play.Tap(popup.transform.Find("pushOut/NextButton"));
		Assert.Equal("stop 2", steps[3]);
		Assert.True(Play.Until(() => ended, 60));
		Assert.Equal(new[] { "play 1", "stop 1", "play 2", "stop 2", "play 3", "stop 3", "play 4", "stop 4" }, steps);
		Assert.True(popup == null);
	}

	// A table with a blank line and a row without its last cells still plays each page.
	[Fact]
	public void DialogueTableWithBlankLineAndShortRowPlays()
	{
		Play.Begin();
		Play.Obj("Canvas");
		var name = GameData.Instance.projectPrivateSymbol + "/DialogConfigTest";
		System.IO.File.WriteAllText(System.IO.Path.Combine(EngineHost.ResourcesPath, name + ".txt"),
			"page@words@voPath@voTime@leftOrRight@enableMask\r\n1@Hi@DialogVo/blank@1@@\r\n\r\n2@Bye@DialogVo/blank\r\n\r\n");
		var steps = new List<int>();
		bool ended = false;
		DialogPopManager.Show(name, () => ended = true, steps.Add);
		Assert.True(Play.Until(() => ended, 20));
		Assert.Equal(new[] { 1, 2 }, steps);
	}

	// A page's random voice with a single clip plays it again instead of waiting for another.
	[Fact]
	public void RandomSoundWithOneClipPlaysItAgain()
	{
		Play.Begin();
		var page = Play.Add<L1Page>("PageManager");
		page.SetSounds(new[] { GameData.Instance.projectPrivateSymbol + "/DialogVo/blank" });
		Assert.True(System.Threading.Tasks.Task.Run(() => { page.PlayRandomSoundImmediately(); page.PlayRandomSoundImmediately(); }).Wait(5000));
	}

	// The page buttons ask before they leave: no keeps the scene, yes goes to the map. Without a
	// Canvas no dialog is shown.
	[Fact]
	public void ConfirmDialogAnswersNoThenYes()
	{
		Play.Begin();
		Assert.Null(DialogChooseContral.ShowDialogChoose());
		EngineHost.SceneBuilders["L1Decoration"] = () => Play.Obj("Canvas");
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("L1Decoration");
		Play.Run(0.1f);
		UIButtonShow.ShowUIButton();
		var map = GameObject.Find("MapButton").GetComponent<UIButtonDown>();

		Play.Tap(map);
		Play.Run(1);
		Play.Tap(GameObject.Find("2No").transform);
		Play.Run(3);
		Assert.Equal("L1Decoration", Play.Scene);
		Assert.Null(GameObject.Find("2No"));

		Play.Tap(map);
		Play.Run(1);
		Play.Tap(GameObject.Find("1Yes").transform);
		Assert.True(Play.Until(() => Play.Scene == MySceneManager.MapScene, 10));
	}
}
