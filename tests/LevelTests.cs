/*
 * Checks the level generator through the built scene: where a level ends and where its obstacles
 * may lie, how many of each kind level 8 makes, and which lake border sprite each water tile gets.
 * It also checks which slots and tool buttons a level's bonus shows, and that generation goes on
 * when a lake has no room left. Corridor gives the cells near the start that must stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The corridor is three overlapping rectangles: x = -2 for z from -7 to 7, x from -3 to -1 for
    /// z from -3 to 7, and x from -4 to 0 for z from 4 to 7.
    /// </summary>
    static bool Corridor(Vector3 p)
    {
        return p.x == -2 && p.z >= -7 && p.z <= 7 || p.x >= -3 && p.x <= -1 && p.z >= -3 && p.z <= 7 || p.x >= -4 && p.x <= 0 && p.z >= 4 && p.z <= 7;
    }

    [Fact]
    public void ALevelIsGeneratedUpToItsFinishWithItsStartCorridorFree()
    {
        StartLevel(8, 8);
        Run("wait 0.1");
        LevelGenerator level = Get<LevelGenerator>("Level");
        Assert.Equal(18, LevelGenerator.maxZ);
        Assert.Equal(new Vector3(0, 0, 18), level.finish.position);

        Transform root = level.obstaclesRoot.transform;
        Dictionary<Vector3, Obstacle> cells = new Dictionary<Vector3, Obstacle>();
        for (int i = 0; i < root.childCount; i++)
        {
            Obstacle obstacle = root.GetChild(i).GetComponent<Obstacle>();
            Vector3 p = obstacle.transform.position;
            Assert.Contains(obstacle, ObstaclesController.obstacles);
            // Add throws on a repeated key, so two obstacles on one cell fail the test.
            cells.Add(p, obstacle);
            // Obstacles stay within x -10..9 and z -10..17, below the finish at z 18.
            Assert.InRange(p.x, -10, 9);
            Assert.InRange(p.z, -10, 17);
            Assert.False(Corridor(p));
        }
        // Level 8: two lakes, four forests and four mountains.
        Assert.InRange(cells.Values.Count(o => o.myType == Obstacle.obstacleType.water), 8, 18);
        Assert.InRange(cells.Values.Count(o => o.myType == Obstacle.obstacleType.tree), 8, 20);
        Assert.InRange(cells.Values.Count(o => o.myType == Obstacle.obstacleType.stone), 8, 20);
        Assert.True(Get<MeshRenderer>("WaterFlower(Clone)") != null);

        // Lake borders follow the water and the corridor around a tile, placed before the trees and stones.
        Func<Vector3, bool> taken = c => Corridor(c) || cells.ContainsKey(c) && cells[c].myType == Obstacle.obstacleType.water;
        foreach (Obstacle water in cells.Values.Where(o => o.myType == Obstacle.obstacleType.water))
        {
            Vector3 p = water.transform.position;
            bool top = taken(p + Vector3.forward), bottom = taken(p - Vector3.forward), left = taken(p - Vector3.right), right = taken(p + Vector3.right);
            string sprite = water.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name;
            if (!top && !bottom && !left && !right) Assert.Equal("waterNoBorders", sprite);
            if (!top && bottom && !left && !right) Assert.Equal("waterNoTop", sprite);
            if (top && !bottom && !left && !right) Assert.Equal("waterNoBottom", sprite);
            if (top && bottom && left && right) Assert.Equal("waterFull", sprite);
        }
    }

    [Fact]
    public void ALevelShowsTheSlotsAndButtonsItsBonusUnlocks()
    {
        StartLevel(5, 5);
        Run("wait 0.1");
        Assert.True(GameObject.Find("RailSlot3") && GameObject.Find("RailSlot4") && GameObject.Find("FireButton"));
        Assert.Null(GameObject.Find("DynamiteButton"));
        // Level 5 allows 15 rails and one fire, shown as 1x, while dynamite is not yet unlocked.
        Assert.Equal(15, RailCreateButton.availableRails);
        Assert.Equal("1x", Get<FireAndDynamiteButton>("FireButton").amount.text);
    }

    [Fact]
    public void AnUnlimitedToolShowsNoCount()
    {
        StartLevel(18, 18);
        Run("wait 0.1");
        Assert.Equal(1f, RailCreateButton.railSpawnerSpeed);
        Assert.Equal(2, FireAndDynamiteButton.fireSpawnerSpeed);
        // An unlimited fire count shows empty text, while dynamite, still limited, shows 5x.
        Assert.Equal("", Get<FireAndDynamiteButton>("FireButton").amount.text);
        Assert.Equal("5x", Get<FireAndDynamiteButton>("DynamiteButton").amount.text);
    }

    [Fact]
    public void ALakeThatEndsWalledInLeavesTheLaterLakesAndObstaclesToBeMade()
    {
        // Seed 152 with five lakes of the default sizes: a later lake's tiles all end walled in by earlier water.
        UnityEngine.Random.seed = 152;
        StartLevel(1, 1);
        // Level 1's lake settings are raised after the scene loads and before the wait, and the
        // test expects generation to use them.
        LevelGenerator.LevelInfo info = Get<LevelGenerator>("Level").levels[1];
        info.numOfLakes = 5;
        info.minLakeSize = 5;
        info.maxLakeSize = 40;
        string printed = Run("wait 0.1");
        // The generator's message must appear instead of an exception, and stones must still be
        // placed afterwards.
        Assert.Contains("there are no slots to generate cloud", printed);
        Assert.DoesNotContain("Exception", printed);
        Assert.Contains(ObstaclesController.obstacles, o => o.myType == Obstacle.obstacleType.stone);
    }
}
