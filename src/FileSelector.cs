/*
 * Lets the player browse device folders and add an .mp3 as an open local song. Start shows the
 * starting folder. Each ShowFolder call destroys the previous rows and clones the row template
 * once per entry, wiring the clone's button either to browse again or to AddSong. AddSong reads
 * the tempo and start time, stores the song in RemoteFilesData's local list and saves it, charges
 * diamonds when the paid upload button was used, then reloads the song list and closes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks an .mp3 on the device as a local song. Browses from the SD card folder: one row a
/// readable sub-folder (".." goes up) or an .mp3 file, each made from the row template.
/// </summary>
public class FileSelector : PopupUI
{
    public static FileSelector instance;

    public Text pathText;
    public GameObject row;
    /// <summary>
    /// Only the clones shown at the moment; the template is never added, so ShowFolder never
    /// destroys it.
    /// </summary>
    List<GameObject> rows = new List<GameObject>();

    void Start()
    {
        ShowFolder(Util.GetAndroidExternalStoragePath());
    }

    void ShowFolder(string folder)
    {
        foreach (GameObject go in rows)
        {
            Destroy(go);
        }
        rows.Clear();
        pathText.text = folder;

        string parent = Util.GetParentFolder(folder);
        // A ".." row appears only when the parent exists and can be read, so browsing cannot climb
        // into a folder it could not list.
        if (parent != null && Util.CanReadDirectory(parent))
        {
            AddRow("..").onClick.AddListener(() => ShowFolder(parent));
        }
        foreach (string dir in Directory.GetDirectories(folder).OrderBy(d => d))
        {
            if (Util.CanReadDirectory(dir))
            {
                AddRow(Path.GetFileName(dir) + "/").onClick.AddListener(() => ShowFolder(dir));
            }
        }
        // ToLower lets ".MP3" match as well; files and folders are each sorted by full path.
        foreach (string file in Directory.GetFiles(folder).Where(f => f.ToLower().EndsWith(".mp3")).OrderBy(f => f))
        {
            AddRow(Path.GetFileName(file)).onClick.AddListener(() => AddSong(file));
        }
    }

    Button AddRow(string text)
    {
        GameObject go = Instantiate(row, row.transform.parent);
        go.SetActive(true);
        // Each clone sits rows.Count row heights below the template: the third row (Count 2) is 2
        // × itemHeight_inner down.
        go.transform.localPosition = row.transform.localPosition + Vector3.down * SongList.itemHeight_inner * rows.Count;
        go.GetComponentInChildren<Text>().text = text;
        rows.Add(go);
        return go.GetComponent<Button>();
    }

    void AddSong(string path)
    {
        // Element 0 becomes the song's bmp (tempo) and element 1 its startTime.
        float[] bpm = SuperpoweredSDK.instance.GetBPM(path);
        Item item = new Item();
        item.path = path;
        item.name = Util.FileNameToTitle(Path.GetFileName(path));
        item.type = SONGTYPE.OPEN.ToString();
        item.bmp = bpm[0];
        item.startTime = bpm[1];
        // Keyed by path, so adding the same file twice replaces the earlier entry instead of
        // duplicating it.
        RemoteFilesData.instance.localSongList[path] = item;
        RemoteFilesData.instance.SaveLocalSongs();

        // Button3 of the upload row sells the add for diamonds (SongList.UploadButton_Click).
        if (SongList.instance.buttonType == 3)
        {
            // The price goes in as a negative amount; buttonType must still hold the clicked
            // upload button at this point, so it is read before ReloadSongs.
            TopBar.instance.UpdateDiamond(-RemoteCfg.GetInt(RemoteCfg.Key.Price_Upload_Song));
        }
        AnalyticHelper.LocalSongAdd(SongList.instance.buttonType);
        SongList.instance.ReloadSongs();
        Close();
    }
}
