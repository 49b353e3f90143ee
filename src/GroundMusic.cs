using System.Collections;
using UnityEngine;

/// <summary>
/// Home screen music: the current song, looped, while music is on. A remote song plays only once
/// downloaded.
/// </summary>
public class GroundMusic : MonoBehaviour
{
    public void PlayMusic()
    {
        if (!Configuration.instance.MusicIsOn())
        {
            return;
        }

        Item song = CoreData.instance.GetCurrentSong();
        if (RemoteFilesData.instance.IsLocalSong(song.path))
        {
            StartCoroutine(Play(song.path));
        }
        else if (!RemoteFilesData.instance.IsNewData(song.path))
        {
            StartCoroutine(Play(RemoteFilesData.LocalPath(song.path)));
        }
    }

    // Loaded without playing at once, so that once ready it fades in.
    IEnumerator Play(string path)
    {
        SuperpoweredSDK.instance.LoadMusic(path, false, true);
        while (!SuperpoweredSDK.instance.IsReady())
        {
            yield return null;
        }
        SuperpoweredSDK.instance.SmoothPlay(0.5f, 1f);
    }

    public void StopMusic()
    {
        StopAllCoroutines();
        SuperpoweredSDK.instance.PauseMusic();
    }
}
