// Stand-in for the AndroidPermissionsManager plug-in (its C# side and the Java side behind it).
// Not the maker's code. The device grants every permission, at once.
using System;

public class AndroidPermissionCallback
{
    Action<string> onGranted;

    // The device never denies, so onDeniedCallback is never called.
    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
    }

    internal void Grant(string permissionName)
    {
        onGranted(permissionName);
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName)
    {
        return true;
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permissionName in permissionNames)
        {
            callback.Grant(permissionName);
        }
    }
}
