public static class Localization
{
	public static string Localize(string key)
	{
		throw new System.NotImplementedException();
	}
}
