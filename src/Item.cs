using System.Globalization;

/// <summary>
/// A song: of the song list (path is its file name on the content server) or a local one (path is
/// the file on the device). The csv columns follow the field order of HEADER.
/// </summary>
public class Item
{
    public const string HEADER = "path,name,type,unlockLevel,diamonds,theme,startTime,bmp,version";

    public string path;
    public string name;
    public string type;
    public int unlockLevel;
    public int diamonds;
    public int theme;
    public float startTime;
    public float bmp;
    public int version;

    public Item()
    {
    }

    public Item(string[,] grid, int row)
    {
        path = grid[0, row];
        name = grid[1, row];
        type = grid[2, row];
        unlockLevel = (int)Number(grid[3, row]);
        diamonds = (int)Number(grid[4, row]);
        theme = (int)Number(grid[5, row]);
        startTime = Number(grid[6, row]);
        bmp = Number(grid[7, row]);
        version = (int)Number(grid[8, row]);
    }

    public string ToCsvLine()
    {
        return string.Join(",", Quote(path), Quote(name), type, unlockLevel, diamonds, theme,
            startTime.ToString(CultureInfo.InvariantCulture), bmp.ToString(CultureInfo.InvariantCulture), version);
    }

    static float Number(string cell)
    {
        return cell == string.Empty ? 0 : float.Parse(cell, CultureInfo.InvariantCulture);
    }

    static string Quote(string cell)
    {
        return "\"" + cell.Replace("\"", "\"\"") + "\"";
    }
}
