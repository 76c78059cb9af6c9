/// <summary>
/// Lets a possibly null Action be invoked, doing nothing when it is null.
/// </summary>
public static class ActionExtensions
{
	public static void Raise(this System.Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}
