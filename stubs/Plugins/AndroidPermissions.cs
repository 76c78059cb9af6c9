// Stand-in for the Android runtime-permission plugin: only its result delegate is named by the game.
public static class AndroidPermissions
{
    public delegate void PermissionResult(string permission, bool granted);
}
