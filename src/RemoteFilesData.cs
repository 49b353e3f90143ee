using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The song list of the content server, the songs added from the device (kept in songlocal.csv) and
/// the download of a song (.mp3) and its note data (.bin) into persistentDataPath.
/// </summary>
public class RemoteFilesData : MonoBehaviour
{
    public static RemoteFilesData instance;
    public delegate void SongListLoadedHandler();
    public event SongListLoadedHandler onSongListLoaded;

    // The content server's folder, ending with "/".
    public string baseUrl;

    public Dictionary<string, Item> songList = new Dictionary<string, Item>();
    public Dictionary<string, Item> localSongList = new Dictionary<string, Item>();

    [HideInInspector]
    public FILE_DATA_STATUS currentFileStatus;
    // The current song's .bin as the server gives it; null for a song without one.
    [HideInInspector]
    public byte[] noteData;

    const string SONG_LIST = "songlist.csv";
    const string LOCAL_LIST = "songlocal.csv";
    string error;
    WWW download;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            if (File.Exists(LocalPath(LOCAL_LIST)))
            {
                localSongList = ReadSongs(File.ReadAllText(LocalPath(LOCAL_LIST)));
            }
            StartCoroutine(LoadSongList());
        }
        else
        {
            Destroy(gameObject);
        }
    }

    IEnumerator LoadSongList()
    {
        WWW www = new WWW(baseUrl + SONG_LIST);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Song list: " + www.error);
            yield break;
        }
        songList = ReadSongs(www.text);
        if (onSongListLoaded != null)
        {
            onSongListLoaded();
        }
    }

    static Dictionary<string, Item> ReadSongs(string csv)
    {
        Dictionary<string, Item> songs = new Dictionary<string, Item>();
        string[,] grid = CSVReader.SplitCsvGrid(csv, true);
        // Row 0 is the header.
        for (int row = 1; row < grid.GetUpperBound(1); row++)
        {
            Item item = new Item(grid, row);
            songs[item.path] = item;
        }
        return songs;
    }

    public void SaveLocalSongs()
    {
        List<string> lines = new List<string> { Item.HEADER };
        foreach (Item item in localSongList.Values)
        {
            lines.Add(item.ToCsvLine());
        }
        File.WriteAllLines(LocalPath(LOCAL_LIST), lines);
    }

    public bool IsLocalSong(string id)
    {
        return localSongList.ContainsKey(id);
    }

    /// <summary>
    /// True when the song or its note data is not on the device, or is older than the list's. Else
    /// the song is the one whose files are ready (SceneFader then waits for READY).
    /// </summary>
    public bool IsNewData(string song)
    {
        bool isNew = !File.Exists(LocalPath(song)) || !File.Exists(LocalPath(Util.SongToMidi(song)))
            || CoreData.GetSongVersion(song) < songList[song].version;
        if (!isNew)
        {
            currentFileStatus = FILE_DATA_STATUS.READY;
        }
        return isNew;
    }

    /// <summary>
    /// Downloads the song and its note data. Both files are written only once both arrived, so a
    /// failed update leaves an older copy whole (NEED_UPDATE with an error: SceneFader plays that).
    /// </summary>
    public void PrepareRemoteData(string song)
    {
        error = null;
        download = null;
        currentFileStatus = File.Exists(LocalPath(song)) ? FILE_DATA_STATUS.NEED_UPDATE : FILE_DATA_STATUS.DOWNLOADING;
        StartCoroutine(Download(song));
    }

    IEnumerator Download(string song)
    {
        string[] files = { song, Util.SongToMidi(song) };
        WWW[] done = new WWW[files.Length];
        for (int i = 0; i < files.Length; i++)
        {
            done[i] = new WWW(baseUrl + files[i]);
            if (i == 0)
            {
                // The song is nearly all of the bytes: its progress is the download's.
                download = done[i];
            }
            yield return done[i];
            if (done[i].error != null)
            {
                error = done[i].error;
                AnalyticHelper.DownloadFailed(baseUrl + files[i], error, 1);
                yield break;
            }
        }
        for (int i = 0; i < files.Length; i++)
        {
            File.WriteAllBytes(LocalPath(files[i]), done[i].bytes);
        }
        CoreData.SetSongVersion(song, songList[song].version);
        currentFileStatus = FILE_DATA_STATUS.READY;
    }

    public string GetError()
    {
        return error;
    }

    public float GetProgress()
    {
        return download == null ? 0 : download.progress;
    }

    public static string LocalPath(string song)
    {
        return Application.persistentDataPath + "/" + song;
    }

    public static void DeleteLocalFile(string song)
    {
        File.Delete(LocalPath(song));
    }

    public static string GetLanguageData()
    {
        return Resources.Load<TextAsset>("localization").text;
    }

    /// <summary>
    /// Reads the note data of CoreData's current song; a local song has none (null).
    /// </summary>
    public void LoadCurrentNoteData()
    {
        string song = CoreData.instance.GetCurrentSong().path;
        string path = LocalPath(Util.SongToMidi(song));
        noteData = !IsLocalSong(song) && File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
