using Evrerel.Interface;

public class SpriteText : Control
{
	public string Text
	{
		set { throw new System.NotImplementedException(); }
	}

	public void SetExpectedWidth(float width)
	{
		throw new System.NotImplementedException();
	}
}
