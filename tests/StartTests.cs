/*
 * Starts the game from the menu's play button and parses the printed map into rows keyed by z. It
 * checks that the board holds each of the ~, T and A cells, that the corridor ahead of the start
 * is free, and that the label reads 175m.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PlayShowsTheFirstBoardWithItsStartCorridorFreeAndTheDistance()
    {
        Engine.LoadScene("MainMenu");
        string printed = Run("click btn0", "wait 1", "map", "show Distance");

        Assert.Contains("Level id: 0", printed);
        Dictionary<int, string> rows = new Dictionary<int, string>();
        // Each map row prints its z number and then exactly 20 cells, so any other printed line
        // fails the match and is left out.
        foreach (Match m in Regex.Matches(printed, @"^ *(-?\d+) ([~TA#o.]{20})$", RegexOptions.Multiline)) rows[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
        Assert.Equal(21, rows.Count);
        string board = string.Join("", rows.Values);
        Assert.Contains("~", board);
        Assert.Contains("T", board);
        Assert.Contains("A", board);
        for (int z = -7; z <= 7; z++)
        {
            foreach (int x in z < -3 ? new[] { -2 } : z < 4 ? new[] { -3, -2, -1 } : new[] { -4, -3, -2, -1, 0 })
            {
                // Column x + 10 turns x from -10..9 into index 0..19, so x = -2 reads index 12.
                Assert.Contains(rows[z][x + 10], ".#o");
            }
        }
        Assert.Equal("#", rows[-3].Substring(8, 1));
        Assert.Matches("Distance: label \"175m\"", printed);
    }
}
