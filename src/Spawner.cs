using UnityEngine;

/// <summary>
/// The tiles' counts (the spawning itself is not written): a level ends after endGameTrigger hits.
/// </summary>
public class Spawner : MonoBehaviour
{
    public static Spawner s;

    public int spawnCount;
    public int endGameTrigger = 50;
    public int themeId = 1;

    void Awake()
    {
        s = this;
    }
}
