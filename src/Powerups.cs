/*
 * Static lists of powerup names: the full preload set and a weighted random pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public static class Powerups
{
    public static string[] GetPreloadList()
    {
        // Coin and Recovery are preloaded but never returned by GetRandomPowerup.
        return new string[]{"Boost", "Coin", "MegaBoost", "Recovery", "Timer", "Wings", "Sharpnado", "BonusGame"};
    }
    public static string GetRandomPowerup(string[] exclusions)
    {
        string[] powerups = new string[]{"Boost", "MegaBoost", "Timer", "Wings", "Sharpnado", "BonusGame"};
        // Each name goes into a bag as many times as its weight, so with nothing excluded the bag
        // holds 48 and Boost has a 9/48 chance; excluding Sharpnado leaves 42.
        int[] weightings = new int[]{9, 9, 9, 9, 6, 6};
        List<string> inventory = new List<string>();
        for (int i = 0; i < powerups.Length; i++)
        {
            string powerup = powerups[i];
            bool isExcluded = false;
            int i2 = default(int);
            for (i2 = 0; i2 < exclusions.Length; i2++)
            {
                if (powerup == exclusions[i2])
                {
                    isExcluded = true;
                    break;
                }
            }
            if (isExcluded)
            {
                continue;
            }
            int weighting = weightings[i];
            for (i2 = 0; i2 < weighting; i2++)
            {
                inventory.Add(powerup);
            }
        }
        // The int Range excludes its upper bound, so every slot in the bag can be drawn.
        return inventory[UnityEngine.Random.Range(0, inventory.Count)];
    }
}
