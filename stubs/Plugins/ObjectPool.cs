// Stand-in for the ObjectPool plug-in's Recycle() extension. Not the plug-in's code: returning an object
// to the pool deactivates it, ready to be used again.
using UnityEngine;

public static class ObjectPool
{
    public static void Recycle<T>(this T obj) where T : Component { obj.gameObject.SetActive(false); }
}
