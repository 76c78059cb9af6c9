// Stand-in for the Android native text box plugin that EditText drives; the host types into it with Type().
using UnityEngine;

namespace com.evrerel.unityedittext
{
	public class EditTextPlugin
	{
		public static EditTextPlugin Last { get; private set; }

		public string Receiver { get; private set; }
		public bool Destroyed { get; private set; }
		public int[] Margins { get; private set; } = new int[4];
		public bool Visible { get; private set; } = true;
		public float TextSize { get; private set; }
		public Color Color { get; private set; }
		public string Text { get; private set; } = "";
		// Selection ends as the user left them: start may lie after end.
		public int SelectionStart { get; set; }
		public int SelectionEnd { get; set; }

		public EditTextPlugin() { Last = this; }

		public void Init(string gameObjectName) { Receiver = gameObjectName; }
		public void Destroy() { Destroyed = true; }
		public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
		public void SetVisibility(bool visible) { Visible = visible; }
		public void SetTextSize(float size) { TextSize = size; }
		public void SetColor(float r, float g, float b, float a) { Color = new Color(r, g, b, a); }
		public string GetText() { return Text; }
		public int GetSelectionStart() { return SelectionStart; }
		public int GetSelectionEnd() { return SelectionEnd; }
		public void SetText(string text) { SetText(text, (text ?? "").Length); }

		public void SetText(string text, int caret)
		{
			text = text ?? "";
			SelectionStart = SelectionEnd = System.Math.Clamp(caret, 0, text.Length);
			if (text == Text)
				return;
			Text = text;
			GameObject receiver = Destroyed || Receiver == null ? null : GameObject.Find(Receiver);
			if (receiver != null)
				receiver.SendMessage("TextChangedMessage", text);
		}

		// What the phone's keyboard does: the typed text replaces the selection and the caret follows it.
		public void Type(string typed)
		{
			int start = System.Math.Min(SelectionStart, SelectionEnd), end = System.Math.Max(SelectionStart, SelectionEnd);
			SetText(Text.Remove(start, end - start).Insert(start, typed), start + typed.Length);
		}
	}
}
