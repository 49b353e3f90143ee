/// <summary>
/// A popup; the latest one to wake is reachable through instance.
/// </summary>
public class UnlockNewSong : PopupUI
{
    public static UnlockNewSong instance;

    void Awake()
    {
        instance = this;
    }
}
