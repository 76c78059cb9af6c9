/*
 * Runs start-up from the loading screen to the sky and checks what surrounds it. That covers work
 * handed to Dispatcher from another thread, the loading bar, shortcut messages that arrive before
 * the first update, and LODMaterial's deferred destruction. ShortcutReceiver records broadcasts
 * into a static list, so a test that uses it clears the list first.
 */
using System.Collections.Generic;
using System.Linq;
using Evrerel;
using UnityEngine;
using Xunit;

public class ShortcutReceiver : MonoBehaviour
{
	public static List<string> Received = new List<string>();

	void OnShortcutBroadcastCall(string type)
	{
		// Marks calls made while RunApplication is still active, which tells a shortcut delivered
		// during loading from one delivered later.
		Received.Add(type + (RunApplication.IsActive() ? " while loading" : ""));
	}
}

public class StartTests
{
	[Fact]
	public void LoadingScreenLoadsTheSkyAndCloses()
	{
		GameHost.Setup();
		// A finalizer or a native message may hand work over before any frame: it runs on the main loop.
		int mainThread = System.Environment.CurrentManagedThreadId, ranOn = 0;
		// Dispatcher.Add is called on a thread that ends before any frame. ranOn later matching
		// the test's thread shows that the action ran on the main loop.
		var other = new System.Threading.Thread(() => Dispatcher.Add(() => ranOn = System.Environment.CurrentManagedThreadId));
		other.Start();
		other.Join();
		// No Dispatcher game object exists yet when the work is queued.
		Assert.Null(GameObject.Find("Dispatcher"));
		GameHost.StartGame();
		var widths = new List<float>();
		GameObject loadingCamera = null;
		// Runs between frames, sampling the bar's x scale and catching the loading camera before
		// it is switched off.
		bool up = GameHost.RunUntilSkyUp(300, delegate
		{
			var bar = GameObject.Find("LoadingIndicator");
			if (bar != null)
			{
				widths.Add(bar.transform.localScale.x);
				Assert.Equal(new Color(89f / 255f, 195f / 255f, 89f / 255f, 1f), bar.GetComponent<Renderer>().sharedMaterial.color);
			}
			loadingCamera = loadingCamera ?? GameObject.Find("LoadingCamera");
		});

		Assert.True(up);
		Assert.Equal(mainThread, ranOn);
		Assert.Contains("RunApplication Start", EngineHost.Log);
		Assert.Contains("RunApplication.LoadLevel: Sky", EngineHost.Log);
		// The bar grows, stays within the screen width and never shrinks, because the samples are
		// already in sorted order.
		Assert.True(widths.Count >= 2 && widths.Last() > widths.First() && widths.Last() <= Screen.width);
		Assert.Equal(widths.OrderBy(w => w), widths);
		foreach (var path in new[] { "/SkyViewer", "/Selection", "/Interface", "/Sky/Solar", "/HudCamera", "/FlareCamera" })
			Assert.NotNull(GameObject.Find(path));
		// Afterwards the loader and its bar are gone, and the loading camera is still there but
		// inactive.
		Assert.Null(GameObject.Find("RunApplication"));
		Assert.Null(GameObject.Find("LoadingIndicator"));
		Assert.False(RunApplication.IsActive());
		Assert.NotNull(loadingCamera.GetComponent<LoadingCamera>());
		Assert.False(loadingCamera.activeSelf);
	}

	[Theory]
	[InlineData("{\"type\":\"com.example.skyviewer.openskylive\"}", "SkyLive", null, null)]
	[InlineData("{\"type\":\"com.other.app.openskylive\"}", "Sky", null, null)]
	[InlineData("not json", "Sky", null, "Error: RunApplication.OnShortcutCall: can't parse userInfo")]
	[InlineData("{\"type\":\"com.example.skyviewer.search\"}", "Sky", "com.example.skyviewer.search while loading", null)]
	public void ShortcutBeforeTheFirstUpdate(string userInfo, string level, string broadcast, string error)
	{
		GameHost.Setup();
		ShortcutReceiver.Received.Clear();
		// The message reaches the start object before any frame. Only the first inline type loads
		// SkyLive, the same action under another prefix falls back to Sky, and text that is not
		// JSON logs an error.
		GameHost.StartGame().SendMessage("OnShortcutCall", userInfo);
		Assert.True(GameHost.RunUntilSkyUp(300, delegate
		{
			var ui = GameObject.Find("/Interface");
			if (ui != null && ui.GetComponentInChildren<ShortcutReceiver>() == null)
				GameHost.Make("Receiver", ui.transform, typeof(ShortcutReceiver));
		}));

		Assert.Contains("RunApplication.LoadLevel: " + level, EngineHost.Log);
		// The search shortcut is broadcast exactly once, and while RunApplication is still active.
		Assert.Equal(broadcast == null ? new string[0] : new[] { broadcast }, ShortcutReceiver.Received);
		Assert.Equal(error != null, EngineHost.Log.Contains(error));
	}

	class Child : System.IDisposable
	{
		public int Disposed;
		public void Dispose() { Disposed++; }
	}

	class FinalizedMaterial : LODMaterial
	{
		public FinalizedMaterial(Material material, Child child) : base(material, null, new[] { child }) { }
		/// <summary>
		/// Calls Dispose(false) the way a finalizer would, bypassing the public Dispose.
		/// </summary>
		public void RunFinalizer() { Dispose(false); }
	}

	[Fact]
	public void LODMaterialDestroysItsMaterialOnTheNextFrame()
	{
		GameHost.Setup();
		var material = new Material(Shader.Find("Test"));
		var child = new Child();
		var lod = new LODMaterial(material, 1, new[] { child });
		// Disposing twice disposes the child only once and clears Asset at once, but the material
		// lives until the next frame.
		lod.Dispose();
		lod.Dispose();
		Assert.Equal(1, child.Disposed);
		Assert.Null(lod.Asset);
		Assert.True(material);
		EngineHost.Frame();
		Assert.False(material);

		var material2 = new Material(Shader.Find("Test"));
		var child2 = new Child();
		// The finalizer path still destroys the material on the next frame, but leaves the
		// children undisposed.
		new FinalizedMaterial(material2, child2).RunFinalizer();
		Assert.True(material2);
		EngineHost.Frame();
		Assert.False(material2);
		Assert.Equal(0, child2.Disposed);
	}
}
