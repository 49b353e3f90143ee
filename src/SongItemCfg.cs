/// <summary>
/// Look of a song-row kind in SongList's inspector; nothing reads it.
/// </summary>
[System.Serializable]
public class SongItemCfg
{
}
