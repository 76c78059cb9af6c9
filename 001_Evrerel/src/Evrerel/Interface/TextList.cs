namespace Evrerel.Interface
{
	public class TextList : Control
	{
		public SpriteText ContentText;
		public SpriteText CopyrightText;

		public bool ShowReadMore
		{
			set { throw new System.NotImplementedException(); }
		}

		public string Text
		{
			set { throw new System.NotImplementedException(); }
		}

		public string Copyright
		{
			set { throw new System.NotImplementedException(); }
		}
	}
}
