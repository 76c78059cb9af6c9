using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A column of texts: the content text, the copyright line under it and a "read more" mark
	/// (child "ReadMore"). A text without content is hidden; the texts wrap at the list's width.
	/// </summary>
	public class TextList : Control
	{
		public SpriteText ContentText;
		public SpriteText CopyrightText;

		public bool ShowReadMore
		{
			set {
				Control readMore = GetChild<Control>("ReadMore");
				if (readMore != null) {
					readMore.gameObject.SetActive(value);
				}
			}
		}

		public string Text
		{
			set { SetText(ContentText, value); }
		}

		public string Copyright
		{
			set { SetText(CopyrightText, value); }
		}

		static void SetText(SpriteText text, string value)
		{
			text.Text = value;
			text.gameObject.SetActive(!string.IsNullOrEmpty(value));
		}

		// The texts stand one under the other from the top, each as wide as the list.
		public override void OnLayout()
		{
			float top = 0f;
			foreach (SpriteText text in new SpriteText[] { ContentText, CopyrightText }) {
				if (text == null || !text.gameObject.activeSelf) {
					continue;
				}
				text.SetExpectedWidth(size.x - text.BorderMin.x - text.BorderMax.x);
				text.Anchor = new anchor[] { anchor.MIN_SIDE, anchor.MAX_SIDE };
				text.BorderMax = new Vector2(text.BorderMax.x, top);
				top += text.DesignSize.y;
			}
		}
	}
}
