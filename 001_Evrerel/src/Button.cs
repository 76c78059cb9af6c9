using Evrerel.Interface;

public class Button : Control
{
	public delegate void ButtonClickDelegate(Button who);

	public ButtonClickDelegate OnButtonClick;
}
