using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A bar with a title ("InfoTitle") between controls at its sides; the title gets the width the
	/// widest side control leaves on both sides.
	/// </summary>
	public class NavigationBar : Control
	{
		// Lays the bar out at once, so that its title and buttons have their places before the first frame.
		public void ForceInit()
		{
			Layout(get_parent());
		}

		public override void OnLayout()
		{
			SpriteText title = GetChild<SpriteText>("InfoTitle");
			if (title == null) {
				return;
			}
			float side = 0f;
			foreach (Transform child in transform) {
				Control control = child.GetComponent<Control>();
				if (control != null && control != title) {
					side = Mathf.Max(side, control.DesignSize.x);
				}
			}
			title.SetExpectedWidth(Mathf.Max(0f, size.x - 2f * side));
		}
	}
}
