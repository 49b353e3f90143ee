using UnityEngine;

/// <summary>
/// The tiles' counts: a level ends after endGameTrigger hits, the level rule's tiles.
/// </summary>
public class Spawner : MonoBehaviour
{
    public static Spawner s;

    public int spawnCount;
    public int endGameTrigger;
    public int themeId = 1;

    void Awake()
    {
        s = this;
    }
}
