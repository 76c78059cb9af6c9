// Stand-in for the Android native text box plugin that EditText drives; the host types into it with Type() and selects with Select().
using UnityEngine;

namespace com.evrerel.unityedittext
{
	public class EditTextPlugin
	{
		// The box last created, as the host finds it on the screen.
		public static EditTextPlugin Last { get; private set; }

		public int[] Margins { get; private set; } = new int[4];
		public bool Visible { get; private set; } = true;
		public float TextSize { get; private set; }
		public Color Color { get; private set; }

		string receiver, text = "";
		bool destroyed;
		// Selection ends as the user left them: start may lie after end.
		int selectionStart, selectionEnd;

		public EditTextPlugin() { Last = this; }

		public void Init(string gameObjectName) { receiver = gameObjectName; }
		public void Destroy() { destroyed = true; }
		public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
		public void SetVisibility(bool visible) { Visible = visible; }
		public void SetTextSize(float size) { TextSize = size; }
		public void SetColor(float r, float g, float b, float a) { Color = new Color(r, g, b, a); }
		public string GetText() { return text; }
		public int GetSelectionStart() { return selectionStart; }
		public int GetSelectionEnd() { return selectionEnd; }
		public void SetText(string text) { SetText(text, (text ?? "").Length); }

		public void SetText(string text, int caret)
		{
			text = text ?? "";
			selectionStart = selectionEnd = System.Math.Clamp(caret, 0, text.Length);
			if (text == this.text)
				return;
			this.text = text;
			GameObject target = destroyed || receiver == null ? null : GameObject.Find(receiver);
			if (target != null)
				target.SendMessage("TextChangedMessage", text);
		}

		// What the phone's keyboard does: the typed text replaces the selection and the caret follows it.
		public void Type(string typed)
		{
			int start = System.Math.Min(selectionStart, selectionEnd), end = System.Math.Max(selectionStart, selectionEnd);
			SetText(text.Remove(start, end - start).Insert(start, typed), start + typed.Length);
		}

		// What the user's finger does: selects from start to end (end may lie before start).
		public void Select(int start, int end) { selectionStart = start; selectionEnd = end; }
	}
}
