/*
 * Chooses a scenery tile in two steps. First a priority is drawn by weight. Then a tile of that
 * priority is taken uniformly, falling back to Normal tiles and then to any tile.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StaticSceneTileRandom
{
    static System.Random rnd = new System.Random();

    static int GetProbalityByPriority(StaticSceneTile.Priority priority)
    {
        // Weights are 55, 30, 10 and 5, which add up to 100, so each is a percent chance.
        int probability = 30;

        switch (priority) {
            case StaticSceneTile.Priority.High:
                probability = 55;
                break;
            case StaticSceneTile.Priority.Normal:
                probability = 30;
                break;
            case StaticSceneTile.Priority.Low:
                probability = 10;
                break;
            case StaticSceneTile.Priority.VeryLow:
                probability = 5;
                break;
        }

        return probability;
    }

    static StaticSceneTile.Priority GetProrityByProbability(float probability)
    {
        for (int i = 0; i < (int)StaticSceneTile.Priority.Last; ++i) {
            var priority = (StaticSceneTile.Priority)i;
            // Weights are subtracted in enum order until the value goes negative. Example: 70
            // drops to 15 after High and -15 after Normal, giving Normal; 97 goes negative only at
            // VeryLow.
            probability -= (float)GetProbalityByPriority(priority);
            if (probability < 0) {
                return priority;
            }
        }
        return StaticSceneTile.Priority.Normal;
    }

    static StaticSceneTile.Priority GetRandomPriority()
    {
        // Values 0 to 99 always end inside the loop.
        return GetProrityByProbability(rnd.Next(0, 100));
    }

    public static StaticSceneTile GetRandomTile(StaticSceneTile[] tiles)
    {
        StaticSceneTile.Priority priority = GetRandomPriority();

        var filtered = filteredTiles(tiles, priority);

        if (filtered.Count > 0) {
            return filtered[rnd.Next(0, filtered.Count)];
        }

        var normals = filteredTiles(tiles, StaticSceneTile.Priority.Normal);

        if (normals.Count > 0) {
            return normals[rnd.Next(0, normals.Count)];
        }

        // An empty array makes this index throw.
        return tiles[rnd.Next(0, tiles.Length)];
    }

    static List<StaticSceneTile> filteredTiles(StaticSceneTile[] tiles, StaticSceneTile.Priority priority)
    {
        List<StaticSceneTile> filtered = new List<StaticSceneTile>();

        for (int i = 0; i < tiles.Length; ++i) {
            var tile = tiles[i];
            if (tile.priority == priority) {
                filtered.Add(tile);
            }
        }

        return filtered;
    }
}
