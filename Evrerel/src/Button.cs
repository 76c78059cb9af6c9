using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// A control that takes mouse input by default and reports a click through OnButtonClick.
/// </summary>
public class Button : Control
{
	public delegate void ButtonClickDelegate(Button who);

	public ButtonClickDelegate OnButtonClick;

	public Button()
	{
		mouseControl = true;
	}

	public override void OnClick(Vector2 pos)
	{
		if (OnButtonClick != null)
		{
			OnButtonClick(this);
		}
	}
}
