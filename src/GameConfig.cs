using System.Collections.Generic;
using UnityEngine;

namespace ContentReader
{
    /// <summary>
    /// A rule of the level game, a row of Resources/game_config.csv: the tiles to hop to finish the level.
    /// </summary>
    public class GAME_CONFIG
    {
        public int tiles;

        public static List<GAME_CONFIG> config = Load();

        static List<GAME_CONFIG> Load()
        {
            List<GAME_CONFIG> rules = new List<GAME_CONFIG>();
            string[,] grid = CSVReader.SplitCsvGrid(Resources.Load<TextAsset>("game_config").text, true);
            // Row 0 is the header.
            for (int row = 1; row < grid.GetUpperBound(1); row++)
            {
                rules.Add(new GAME_CONFIG { tiles = int.Parse(grid[0, row]) });
            }
            return rules;
        }
    }
}
