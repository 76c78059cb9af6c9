/*
 * Exercises interface controls in a 1280x720 scene. It covers layout from anchors, borders, DPI
 * and alpha, mouse and touch input routed through MouseManager, the CurveRoll list, and EditText
 * mirroring a native box through EditTextPlugin. Probe logs each input callback as a string, so a
 * whole sequence can be compared at once. Roll gives CurveRoll a straight line with fixed 40x40
 * items. Root runs first in each test: it rebuilds the scene and clears the static pixel scale
 * before any control is made.
 */
using System.Collections.Generic;
using System.Reflection;
using com.evrerel.unityedittext;
using Evrerel.Interface;
using Evrerel.StarWalk;
using UnityEngine;
using Xunit;
using A = Evrerel.Interface.Control.anchor;

public class UiTests
{
	public class Probe : Control
	{
		/// <summary>
		/// Each entry carries the x part of the delta or speed, which is enough to show direction
		/// and size.
		/// </summary>
		public List<string> Log = new List<string>();
		public override void OnClick(Vector2 pos) { Log.Add("click"); }
		public override void OnMove(Vector2 pos, Vector2 d) { Log.Add("move " + d.x); }
		public override void OnMoveRight(Vector2 pos, Vector2 d) { Log.Add("right " + d.x); }
		public override void OnSlide(Vector2 pos, Vector2 d, float dt) { Log.Add("slide " + d.x); }
		public override void OnMove2(Vector2[] pos, Vector2[] d) { Log.Add("move2 " + d[0].x + " " + d[1].x); }
		public override void OnSlide2(Vector2[] pos, Vector2[] speed) { Log.Add("slide2 " + speed[0].x); }
		public override void OnWheel(float wheel) { Log.Add("wheel " + wheel); }
		public override void OnLoseFocus() { Log.Add("lose"); }
	}

	public class Roll : CurveRoll
	{
		public int clicked = -1, missing = -1;
		/// <summary>
		/// Returns null for the index in missing, which leaves a hole in the list.
		/// </summary>
		public override Control CreateItem(int index) { return index == missing ? null : GameHost.Make("Item" + index, null, typeof(Control)).GetComponent<Control>(); }
		/// <summary>
		/// Items lie on a horizontal line at half the roll's height, at progress times its width.
		/// </summary>
		public override Vector2 CurveOffset(float progress) { return new Vector2(progress * size.x, size.y / 2); }
		public override Vector2 CurveSize(float progress) { return new Vector2(40, 40); }
		public override void OnItemClick(int index) { clicked = index; }
	}

	// A scene with InterfaceScript (it pumps MouseManager) and a root control filling the screen.
	static Control Root(float dpi = 320)
	{
		GameHost.Setup(1280, 720, dpi);
		// Zeroing the private static pixelScale keeps a value from an earlier test out; each test
		// then expects PixelScale to follow its own dpi.
		typeof(Control).GetField("pixelScale", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
		GameHost.Make("Interface", null, typeof(InterfaceScript));
		var root = GameHost.Make("Root", null, typeof(Control)).GetComponent<Control>();
		// BOTH_SIDE on both axes stretches the root over the whole screen.
		root.Anchor = new[] { A.BOTH_SIDE, A.BOTH_SIDE };
		EngineHost.Frame();
		return root;
	}

	static T Add<T>(Component parent, float w, float h, A ax = A.CENTER, A ay = A.CENTER, string name = "C") where T : Control
	{
		var c = GameHost.Make(name, parent.transform, typeof(T)).GetComponent<T>();
		c.DesignSize = new Vector2(w, h);
		c.Anchor = new[] { ax, ay };
		return c;
	}

	static void Mouse(float x, float y, int button = 0, bool down = true)
	{
		// Sets the pointer and button state, then runs one frame for MouseManager to see it, so a
		// press, a move and a release take a frame each.
		EngineHost.SetMouse(new Vector2(x, y));
		EngineHost.SetMouseButton(button, down);
		EngineHost.Frame();
	}

	static Touch TouchAt(float x, float dx, TouchPhase phase)
	{
		return new Touch { position = new Vector2(x, 360), deltaPosition = new Vector2(dx, 0), deltaTime = 0.25f, phase = phase };
	}

	static void Near(float x, float y, Vector3 v)
	{
		Assert.Equal(x, v.x, 3);
		Assert.Equal(y, v.y, 3);
	}

	[Fact]
	public void LayoutFollowsScreenDpiAlphaAndActivation()
	{
		var root = Root(240);
		root.alpha = 0.5f;
		var box = Add<Control>(root, 100, 50, A.MIN_SIDE, A.MAX_SIDE);
		box.alpha = 0.5f;
		var label = Add<Colored>(box, 10, 10);
		label.color = new Color(1, 0.5f, 0, 1);
		label.gameObject.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		root.Layout(null);
		// 240 dpi gives PixelScale 1.5, so the root's logical size is 1280/1.5 by 720/1.5.
		Assert.Equal(1.5f, Control.PixelScale);
		Near(1280 / 1.5f, 720 / 1.5f, root.get_size());
		// Anchored to min x and max y, the box centre sits half its size in from the top-left,
		// times 1.5: -640 + 50·1.5 and 360 - 25·1.5.
		Near(-640 + 75, 360 - 37.5f, box.transform.localPosition);
		Near(-640 + 75, 360 - 37.5f, label.transform.position);
		// FinalAlpha is 0.5·0.5 = 0.25, and every channel of the colour is scaled by it: (1, 0.5,
		// 0, 1)·0.25.
		Assert.Equal(0.25f, label.FinalAlpha);
		Assert.Equal(new Color(0.25f, 0.125f, 0, 0.25f), label.GetComponent<Renderer>().material.color);
		// A size change made while inactive applies on activation. Doubling the width moves the
		// centre to -640 + 100·1.5.
		box.SetActive(false);
		box.DesignSize = new Vector2(200, 50);
		box.SetActive(true);
		Near(-640 + 150, 360 - 37.5f, box.transform.localPosition);
	}

	[Fact]
	public void AnchorsBordersProportionsAndRounding()
	{
		var root = Root();
		// The 320x180 design size is half the root's real 640x360 logical size, which the RATIO
		// anchors and keepProportions scale against.
		root.DesignSize = root.InitialSize = new Vector2(320, 180);
		var min = Add<Control>(root, 100, 50, A.MIN_SIDE, A.MAX_SIDE);
		min.BorderMin = new Vector2(10, 0);
		min.BorderMax = new Vector2(0, 20);
		var both = Add<Control>(root, 0, 40, A.BOTH_SIDE, A.CENTER);
		both.BorderMin = new Vector2(20, 10);
		both.BorderMax = new Vector2(40, 0);
		var ratio = Add<Control>(root, 50, 20, A.RATIO, A.RATIO);
		ratio.BorderMin = new Vector2(10, 10);
		var kept = Add<Control>(root, 0, 0, A.BOTH_SIDE, A.BOTH_SIDE);
		kept.keepProportions = true;
		kept.InitialSize = new Vector2(100, 50);
		var round = Add<Control>(root, 10, 10);
		round.roundPixel = true;
		round.BorderMin = new Vector2(0.3f, 0.8f);
		root.Layout(null);
		// At 320 dpi the scale is 2: x = -640 + (10 + 50)·2 = -520 and y = 360 - (20 + 25)·2 =
		// 270.
		Near(-520, 270, min.transform.localPosition);
		// BOTH_SIDE stretches to 640 - 20 - 40 = 580, centred at (20 - 40)/2·2 = -20.
		Near(580, 40, both.get_size());
		Near(-20, 10, both.transform.localPosition);
		// RATIO scales size and border by 640/320 = 2: size 100x40, x = -640 + (20 + 50)·2 = -500,
		// y = -360 + (20 + 20)·2 = -280.
		Near(100, 40, ratio.get_size());
		Near(-500, -280, ratio.transform.localPosition);
		// keepProportions fits the 2:1 initial shape into 640x360, so the width limits it to
		// 640x320.
		Near(640, 320, kept.get_size());
		// With roundPixel, the 0.3 and 0.8 borders end up as 0 and 1.
		Near(0, 1, round.transform.localPosition);
	}

	[Fact]
	public void InputReachesControlsThroughMouseManager()
	{
		var root = Root();
		var probe = Add<Probe>(root, 100, 100);
		probe.MouseControl = true;
		var button = Add<Button>(root, 40, 40, A.MIN_SIDE, A.MIN_SIDE);
		Button clicked = null;
		button.OnButtonClick = delegate(Button b) { clicked = b; };
		root.Layout(null);
		// Each gesture is a press, a move and a release. A 40-pixel drag still clicks, a 100-pixel
		// drag becomes move then slide, and a right drag gives right then slide. The wheel goes to
		// the control under the pointer, and a click on the button takes focus from the probe.
		Mouse(640, 360); Mouse(680, 360); Mouse(680, 360, 0, false);
		Mouse(640, 360); Mouse(740, 360); Mouse(740, 360, 0, false);
		Mouse(640, 360, 1); Mouse(540, 360, 1); Mouse(540, 360, 1, false);
		EngineHost.SetMouse(new Vector2(600, 400));
		EngineHost.SetScroll(2);
		EngineHost.Frame();
		Mouse(40, 40); Mouse(40, 40, 0, false);
		Assert.Equal(new[] { "move 40", "click", "move 100", "slide 100", "right -100", "slide -100", "wheel 2", "lose" }, probe.Log);
		Assert.Same(button, clicked);
	}

	[Fact]
	public void ClickToleranceFollowsDpiAndFocusStaysForChild()
	{
		var root = Root(160);
		var probe = Add<Probe>(root, 200, 200);
		var child = Add<Probe>(probe, 50, 50);
		var other = Add<Probe>(root, 50, 50, A.MIN_SIDE, A.MIN_SIDE);
		probe.MouseControl = child.MouseControl = other.MouseControl = true;
		root.Layout(null);
		// At 160 dpi a 30-pixel drag still clicks but 34 pixels does not, so the tolerance lies
		// between the two.
		Mouse(560, 360); Mouse(590, 360); Mouse(590, 360, 0, false);
		Mouse(560, 360); Mouse(594, 360); Mouse(594, 360, 0, false);
		// A click on the child reaches only the child; the parent log stays at four entries.
		Mouse(640, 360); Mouse(640, 360, 0, false);
		Assert.Equal(new[] { "move 30", "click", "move 34", "slide 34" }, probe.Log);
		Assert.Equal(new[] { "click" }, child.Log);
		// Clicking other sends lose to the child, and the parent gets nothing.
		Mouse(10, 10); Mouse(10, 10, 0, false);
		Assert.Equal(new[] { "click", "lose" }, child.Log);
		Assert.Equal(4, probe.Log.Count);
	}

	[Fact]
	public void TwoFingersBeginAtTheMidpointAndSlideOnRelease()
	{
		var root = Root();
		var probe = Add<Probe>(root, 40, 40);
		probe.MouseControl = true;
		root.Layout(null);
		EngineHost.SetMouse(new Vector2(540, 360));
		EngineHost.SetMouseButton(0, true);
		// Neither finger is on the 40x40 probe at 640, but their midpoint is, so the probe
		// receives the gesture.
		EngineHost.SetTouches(TouchAt(540, 4, TouchPhase.Moved), TouchAt(740, -4, TouchPhase.Moved));
		EngineHost.Frame();
		EngineHost.SetTouches(TouchAt(530, 0, TouchPhase.Moved), TouchAt(750, 0, TouchPhase.Stationary));
		EngineHost.Frame();
		EngineHost.SetTouches(TouchAt(520, 0, TouchPhase.Ended), TouchAt(760, 0, TouchPhase.Stationary));
		EngineHost.Frame();
		Mouse(540, 360, 0, false);
		// The first frame reports the given deltas and the second the actual 10-pixel spread.
		// Releasing one finger ends in slide2 at -40, the last -10 step over 0.25 s.
		Assert.Equal(new[] { "move2 4 -4", "move2 -10 10", "slide2 -40" }, probe.Log);
	}

	[Fact]
	public void CurveRollLaysItemsScrollsSettlesAndDestroys()
	{
		var root = Root();
		var roll = Add<Roll>(root, 500, 100);
		roll.MouseControl = true;
		root.Layout(null);
		for (int i = 0; i < 5; i++)
			Near(-400 + 200 * i, 0, roll.GetItem(i).transform.position);
		Assert.Null(roll.GetItem(5));
		// Screen x 840 is world 200, which is item 3's position.
		Mouse(840, 360); Mouse(840, 360, 0, false);
		Assert.Equal(3, roll.clicked);
		// An index with no item is passed over: the nearest item that exists takes the click.
		roll.missing = 1;
		roll.ResetContent();
		root.Layout(null);
		// World -180 is nearest index 1, which has no item, so index 2 at 0 wins over index 0 at
		// -400.
		Mouse(460, 360); Mouse(460, 360, 0, false);
		Assert.Equal(2, roll.clicked);
		var first = roll.GetItem(0);
		Mouse(640, 360); Mouse(500, 360);
		// A 140-pixel drag to the left moves scrollPosition to about 0.7.
		Assert.InRange(roll.scrollPosition, 0.69f, 0.71f);
		Mouse(500, 360, 0, false);
		EngineHost.RunFrames(70);
		// After release it settles at exactly 5 within 70 frames.
		Assert.Equal(5f, roll.scrollPosition, 3);
		root.Layout(null);
		EngineHost.Frame();
		// Unity's overloaded == reports the destroyed first item as null. Item 3 is gone, and item
		// 5 now sits where item 0 was.
		Assert.True(first == null);
		Assert.Null(roll.GetItem(3));
		Near(-400, 0, roll.GetItem(5).transform.position);
	}

	// An EditText named "Search" with its ClearButton and PlaceHolder children, and its native box.
	static EditText Field(Control root, out EditTextPlugin plugin)
	{
		var go = GameHost.Make("Search", root.transform);
		Add<Button>(go.transform, 20, 20, A.MAX_SIDE, A.CENTER, "ClearButton");
		Add<SpriteText>(go.transform, 100, 20, A.CENTER, A.CENTER, "PlaceHolder");
		var edit = go.AddComponent<EditText>();
		edit.DesignSize = new Vector2(200, 30);
		// Last is read right after AddComponent, so the test gets the box this EditText created.
		plugin = EditTextPlugin.Last;
		return edit;
	}

	[Fact]
	public void EditTextRelaysTheNativeTextBox()
	{
		var root = Root();
		root.alpha = 0.5f;
		EditTextPlugin p;
		var edit = Field(root, out p);
		var texts = new List<string>();
		edit.color = new Color(1, 0, 0, 1);
		edit.OnTextChanged = delegate(EditText who, string text) { texts.Add(text); };
		Assert.True(edit.placeHolder.gameObject.activeSelf);
		Assert.False(edit.clearButton.gameObject.activeSelf);
		root.Layout(null);
		EngineHost.Frame();
		// At scale 2 the 200x30 field is 400x60, so the margins are (1280 - 400)/2 = 440 and (720
		// - 60)/2 = 330.
		Assert.Equal(new[] { 440, 330, 440, 330 }, p.Margins);
		// The text colour carries the root's 0.5 alpha on every channel.
		Assert.Equal(new Color(0.5f, 0, 0, 0.5f), p.Color);
		Assert.Equal(20f, p.TextSize);
		// Hiding the control hides the native box, yet typing still reaches the control and swaps
		// the placeholder for the clear button.
		edit.SetVisibility(false);
		Assert.False(p.Visible);
		p.Type("abc");
		Assert.True(edit.clearButton.gameObject.activeSelf);
		Assert.False(edit.placeHolder.gameObject.activeSelf);
		EngineHost.PressKey(KeyCode.Backspace);
		EngineHost.Frame();
		Assert.Equal("ab", edit.GetText());
		// x 820 is the centre of the 40-pixel ClearButton at the field's right edge, 840. Clicking
		// it empties the text and reports "".
		Mouse(820, 360); Mouse(820, 360, 0, false);
		Assert.Equal("", edit.GetText());
		Assert.Equal(new[] { "abc", "ab", "" }, texts);
		Assert.True(edit.placeHolder.gameObject.activeSelf);
		Assert.False(edit.clearButton.gameObject.activeSelf);
	}

	[Fact]
	public void BackspaceDeletesAReversedSelectionOrNothingAtTheStart()
	{
		var root = Root();
		EditTextPlugin p;
		var edit = Field(root, out p);
		p.Type("abcdef");
		// Select(4, 1) puts the start after the end. Backspace still removes bcd, leaving aef with
		// the selection end at 1.
		p.Select(4, 1);
		EngineHost.PressKey(KeyCode.Backspace);
		EngineHost.Frame();
		Assert.Equal("aef", edit.GetText());
		Assert.Equal(1, p.GetSelectionEnd());
		// With the caret at 0 and nothing selected, Backspace changes nothing.
		p.Select(0, 0);
		EngineHost.PressKey(KeyCode.Backspace);
		EngineHost.Frame();
		Assert.Equal("aef", edit.GetText());
	}
}
