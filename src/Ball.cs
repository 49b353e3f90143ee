/*
 * Keeps the most recently woken Ball in the static b, together with a hit counter.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public static Ball b;

    public int hitCount;

    void Awake()
    {
        b = this;
    }
}
