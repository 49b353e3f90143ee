/*
 * Only the first instance survives across scenes, and a later copy destroys itself. Each sound is
 * loaded by name from Resources/Sounds on every call and played through the one AudioSource that
 * this first instance adds to itself.
 */
using UnityEngine;

/// <summary>
/// Persistent player of the short UI sounds, silent while sound is off in the settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    AudioSource audioSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlayGameButton()
    {
        Play("GameButton");
    }

    public void PlaySelect()
    {
        Play("Select");
    }

    public void PlayCoins()
    {
        Play("Coins");
    }

    public void PlayBuy()
    {
        Play("Buy");
    }

    void Play(string clip)
    {
        if (Configuration.instance.SoundIsOn())
        {
            // PlayOneShot lets a new clip overlap one still sounding instead of cutting it off.
            audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clip));
        }
    }
}
