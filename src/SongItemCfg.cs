/// <summary>
/// The look of a song-row kind, set in SongList's inspector.
/// </summary>
[System.Serializable]
public class SongItemCfg
{
}
