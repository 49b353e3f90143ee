using System.Collections;
using UnityEngine;

/// <summary>
/// The last start-up step of the Init scene: once the config step ended and the song list is in,
/// the game is loaded and goes Home. On a reload of Init the kept singletons are already loaded.
/// </summary>
public class GameLoader : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        while (!RemoteCfg.instance.isLoaded || RemoteFilesData.instance.songList.Count == 0)
        {
            yield return null;
        }
        Configuration.instance.gameloaded = true;
        AnalyticHelper.instance.GameLoaded();
        Util.GoHome();
    }
}
