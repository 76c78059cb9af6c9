namespace Evrerel.Interface
{
	public class NavigationBar : Control
	{
		public void ForceInit()
		{
			throw new System.NotImplementedException();
		}
	}
}
