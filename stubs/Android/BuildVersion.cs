// Stand-in for the Java side's android.os.Build$VERSION, reached through AndroidJavaClass.
// Not the maker's code.
using UnityEngine;

namespace Android
{
    [JavaClass("android.os.Build$VERSION")]
    public static class BuildVersion
    {
        // The device's Android API level: a setting (28 is Android 9).
        public static int SDK_INT = 28;
    }
}
