// The host's part: what the Unity player does when it starts the game (README).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
