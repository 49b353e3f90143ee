using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace ContentReader
{
    /// <summary>
    /// A rule of the level game, a row of Resources/game_config.csv: the level it starts at, the
    /// ball's speed, the tiles to hop to finish the level and the diamonds it gives.
    /// </summary>
    public class GAME_CONFIG
    {
        public int level;
        public float speed;
        public int tiles;
        public int diamonds;

        public static List<GAME_CONFIG> config = Load();

        static List<GAME_CONFIG> Load()
        {
            List<GAME_CONFIG> rules = new List<GAME_CONFIG>();
            string[,] grid = CSVReader.SplitCsvGrid(Resources.Load<TextAsset>("game_config").text, true);
            // Row 0 is the header.
            for (int row = 1; row < grid.GetUpperBound(1); row++)
            {
                rules.Add(new GAME_CONFIG
                {
                    level = int.Parse(grid[0, row]),
                    speed = float.Parse(grid[1, row], CultureInfo.InvariantCulture),
                    tiles = int.Parse(grid[2, row]),
                    diamonds = int.Parse(grid[3, row])
                });
            }
            return rules;
        }
    }
}
