using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The shared test helper: a clean start, objects as a scene holds them, and the player's touches.
public static class Play
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// A fresh install: empty PlayerPrefs, no objects, the game's data read anew, as after a restart.
	public static void Begin()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		EngineHost.SceneBuilders.Clear();
		EngineHost.Reset();
		Restart();
	}

	// The game's data as a new run of the game reads it from PlayerPrefs.
	public static void Restart()
	{
		typeof(GameData).GetField("m_instance", Any).SetValue(null, null);
		typeof(DressData).GetField("m_instance", Any).SetValue(null, null);
		GameData.Instance.loadDatas();
		UnlockManager.instance.loadData();
	}

	// A level's end as a new run reads it: the player sits on that level and the next one is open.
	public static void AssertLevelSaved(int level)
	{
		Restart();
		Assert.Equal(level, GameData.Instance.CharacterSitLevelId);
		Assert.Equal(level + 1, GameData.Instance.MaxCompleteLevel);
		Assert.Equal(255, GameData.Instance.GetLevelIn(level));
	}

	public static string Scene => SceneManager.GetActiveScene().name;

	public static void Run(float seconds) => EngineHost.Run(seconds);

	public static bool Until(Func<bool> done, float seconds = 60) => EngineHost.RunUntil(done, seconds);

	// Buys a pack through the billing stand-in, as the store does once the player pays.
	public static void Buy(string productId)
	{
		Billing.BillingService.Approve(productId);
		UnlockManager.instance.Purchase(productId, null);
	}

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	// A target the tools can touch: a box collider of the given size.
	public static BoxCollider2D Target(string name, Transform parent, float x, float y, float size = 1)
	{
		var box = Add<BoxCollider2D>(name, parent, x, y);
		box.size = new Vector2(size, size);
		return box;
	}

	// Sets a field or property the scene would set, public or not, on the object's class or its bases.
	public static T Set<T>(T obj, string member, object value)
	{
		for (var t = obj.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(obj, value); return obj; }
			var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
			if (p != null && p.CanWrite) { p.SetValue(obj, value); return obj; }
		}
		throw new MissingMemberException(obj.GetType().Name, member);
	}

	public static object Get(object obj, string member)
	{
		for (var t = obj.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(obj);
			var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
			if (p != null) return p.GetValue(obj);
		}
		throw new MissingMemberException(obj.GetType().Name, member);
	}

	static PointerEventData At(Vector3 world) => new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(world) };

	static void Send<T>(GameObject go, Action<T> call) where T : class
	{
		foreach (var h in go.GetComponents<T>()) call(h);
	}

	// A tap: pointer down, up and click on the object, at its position.
	public static void Tap(Component target)
	{
		var go = target.gameObject;
		var e = At(go.transform.position);
		Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
		Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
		Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
		EngineHost.Frame();
	}

	// A drag of the tool from where it stands through the given world points, then the release and the way back.
	public static void Drag(Component tool, params Vector3[] path)
	{
		var go = tool.gameObject;
		var start = go.transform.position;
		Send<IPointerDownHandler>(go, h => h.OnPointerDown(At(start)));
		Send<IBeginDragHandler>(go, h => h.OnBeginDrag(At(start)));
		EngineHost.Frame();
		var from = start;
		foreach (var to in path)
		{
			for (int i = 1; i <= 4; i++)
			{
				var e = At(from + (to - from) * (i / 4f));
				Send<IDragHandler>(go, h => h.OnDrag(e));
				EngineHost.Frame();
			}
			from = to;
		}
		var end = At(from);
		Send<IEndDragHandler>(go, h => h.OnEndDrag(end));
		Send<IPointerUpHandler>(go, h => h.OnPointerUp(end));
		EngineHost.Run(0.5f);
	}

	// Holds the tool over a point for a while, moving a little each frame, as a finger rubs.
	public static void Rub(Component tool, Vector3 at, float seconds)
	{
		var go = tool.gameObject;
		Send<IPointerDownHandler>(go, h => h.OnPointerDown(At(go.transform.position)));
		Send<IBeginDragHandler>(go, h => h.OnBeginDrag(At(go.transform.position)));
		for (float t = 0; t < seconds; t += Time.deltaTime > 0 ? Time.deltaTime : 1f / 30)
		{
			var e = At(at + new Vector3((float)Math.Sin(t * 20) * 0.1f, 0, 0));
			Send<IDragHandler>(go, h => h.OnDrag(e));
			EngineHost.Frame();
		}
		Send<IEndDragHandler>(go, h => h.OnEndDrag(At(at)));
		EngineHost.Run(0.5f);
	}

	public static void DragTo(Component tool, Component target) => Drag(tool, target.transform.position);
}
