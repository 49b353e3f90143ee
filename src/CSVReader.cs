using System.Collections.Generic;
using System.Text;

public class CSVReader
{
    /// <summary>
    /// Splits csv text into a grid [column, row] with one empty column and row past the data, so
    /// callers loop up to GetUpperBound. Quoted cells may hold commas and line breaks, "" is a quote;
    /// no cell is null. ignoreEmptyLines: blank lines give no row.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText, bool ignoreEmptyLines)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        int width = 0;

        for (int i = 0; i <= csvText.Length; i++)
        {
            // The end of the text ends the last line, unless that line is empty.
            if (i == csvText.Length && row.Count == 0 && cell.Length == 0)
            {
                break;
            }
            char c = i < csvText.Length ? csvText[i] : '\n';

            if (quoted && i < csvText.Length)
            {
                if (c != '"')
                {
                    cell.Append(c);
                }
                else if (i + 1 < csvText.Length && csvText[i + 1] == '"')
                {
                    cell.Append(c);
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',' || c == '\n')
            {
                row.Add(cell.ToString());
                cell.Length = 0;
                if (c == '\n')
                {
                    if (!ignoreEmptyLines || row.Count > 1 || row[0] != string.Empty)
                    {
                        rows.Add(row);
                        width = System.Math.Max(width, row.Count);
                    }
                    row = new List<string>();
                }
            }
            else if (c != '\r')
            {
                cell.Append(c);
            }
        }

        string[,] grid = new string[width + 1, rows.Count + 1];
        for (int y = 0; y <= rows.Count; y++)
        {
            for (int x = 0; x <= width; x++)
            {
                grid[x, y] = y < rows.Count && x < rows[y].Count ? rows[y][x] : string.Empty;
            }
        }
        return grid;
    }
}
