/*
 * Checks the fire and dynamite tools on generated levels: burning a tree, blasting a stone near
 * the drop point, refusing targets a tool cannot affect, unlimited tools, the cooldown and the
 * reuse of the explosion effect. Each test starts a level with StartLevel and waits for the board
 * to build. It then uses a tool through Use, which presses the button and releases over a board
 * point. Finally it checks the obstacle, the static counters and the button text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FireTests : GameTest
{
    /// <summary>
    /// Picks the live obstacle of the type with the largest z, so the fixed seed gives the same
    /// choice each run.
    /// </summary>
    static Obstacle First(Obstacle.obstacleType type)
    {
        return ObstaclesController.obstacles.Where(o => o && o.myType == type).OrderByDescending(o => o.transform.position.z).First();
    }

    // Presses the tool's button and lifts the finger with the placement sprite over the point, which hides it.
    void Use(string button, Vector3 point)
    {
        Run("press " + button);
        Assert.True(FireDynamiteController.currentSprite.gameObject.activeSelf);
        Run(Pointer(point.x - 0.5f, point.z), "wait 0.1", "up");
        Assert.False(FireDynamiteController.currentSprite.gameObject.activeSelf);
    }

    [Fact]
    public void FireBurnsATreeUsesOneAndCoolsDown()
    {
        StartLevel(9, 9);
        Run("wait 0.1");
        FireAndDynamiteButton fire = Get<FireAndDynamiteButton>("FireButton");
        Obstacle tree = First(Obstacle.obstacleType.tree);
        Use("FireButton", tree.transform.position);
        Assert.False(tree.gameObject.activeSelf);
        Assert.DoesNotContain(tree, ObstaclesController.obstacles);
        // Level 9 starts with three fires (the stone-and-water test below still counts 3), so one
        // use leaves 2.
        Assert.Equal(2, FireAndDynamiteButton.numOfFires);
        Assert.Equal("2x", fire.amount.text);
        Assert.True(Get<ObstaclesController>("Obstacles").audio.isPlaying);
        Assert.Equal(tree.transform.GetChild(0).position + Vector3.up, Get<ParticleSystem>("FireEffect(Clone)").transform.position);
        // Right after a use the cooldown cover is full: a fill of 1, compared to one decimal
        // place.
        Assert.Equal(1, fire.cover.GetComponent<UISprite>().fillAmount, 1);

        // While cooling down, a press brings no sprite.
        Run("press FireButton", "up");
        Assert.False(FireDynamiteController.currentSprite.gameObject.activeSelf);
        // Ten seconds of waiting end the cooldown, so the sprite appears again.
        Run("wait 10", "press FireButton", "up");
        Assert.True(FireDynamiteController.currentSprite.gameObject.activeSelf);
    }

    [Fact]
    public void NoSpriteComesWhileAPieceIsInHand()
    {
        StartLevel(9, 9);
        Run("wait 0.1", "press RailSlot1", "up", "press FireButton", "up");
        // No sprite is made at all, so currentSprite stays null rather than hidden.
        Assert.Null(FireDynamiteController.currentSprite);
    }

    [Fact]
    public void DynamiteBlastsTheNearestStoneWithinThreeUnitsAndTheLastOneHidesItsButton()
    {
        StartLevel(7, 8);
        Run("wait 0.1");
        Obstacle stone = First(Obstacle.obstacleType.stone);
        // The drop point lies 1.5 units beyond the stone in z, inside the three-unit reach.
        Vector3 near = stone.transform.position + new Vector3(0, 0, 1.5f);
        Use("DynamiteButton", near);
        Assert.False(stone.gameObject.activeSelf);
        Assert.Equal(0, FireAndDynamiteButton.numOfDynamites);
        // After its only dynamite is used, level 7 shows a count of 0 and removes the button.
        Assert.Null(GameObject.Find("DynamiteButton"));
        Assert.Equal(near.x, Get<ParticleSystem>("Explosion(Clone)").transform.position.x, 1);
    }

    [Fact]
    public void FireOnAStoneOrOnWaterUsesNothing()
    {
        StartLevel(9, 9);
        Run("wait 0.1");
        Obstacle stone = First(Obstacle.obstacleType.stone);
        Use("FireButton", stone.transform.position);
        // Picks a water tile with no non-water obstacle within 3.5 units, so the fire has nothing
        // beside it to burn.
        Obstacle water = ObstaclesController.obstacles.First(w => w.myType == Obstacle.obstacleType.water
            && ObstaclesController.obstacles.All(o => o.myType == Obstacle.obstacleType.water || Vector3.Distance(o.transform.position, w.transform.position) > 3.5f));
        Use("FireButton", water.transform.position);
        Assert.True(stone.gameObject.activeSelf && water.gameObject.activeSelf);
        Assert.Equal(3, FireAndDynamiteButton.numOfFires);
        Assert.Equal("3x", Get<FireAndDynamiteButton>("FireButton").amount.text);
    }

    [Fact]
    public void AnUnlimitedToolIsNeverUsedUp()
    {
        StartLevel(18, 18);
        Run("wait 0.1");
        Obstacle tree = First(Obstacle.obstacleType.tree);
        Use("FireButton", tree.transform.position);
        Assert.False(tree.gameObject.activeSelf);
        // The count stays at 11 after a use, and the button is not removed.
        Assert.Equal(11, FireAndDynamiteButton.numOfFires);
        Assert.True(GameObject.Find("FireButton"));
    }

    [Fact]
    public void EachBlastReusesOneExplosion()
    {
        StartLevel(10, 10);
        Run("wait 0.1");
        Obstacle first = First(Obstacle.obstacleType.stone);
        Use("DynamiteButton", first.transform.position);
        GameObject explosion = Get<ParticleSystem>("Explosion(Clone)").gameObject;
        Run("wait 10");
        Obstacle second = First(Obstacle.obstacleType.stone);
        Use("DynamiteButton", second.transform.position);
        Assert.False(second.gameObject.activeSelf);
        // After the second blast there is still only one explosion object, and it has moved to the
        // second stone.
        Assert.Same(explosion, Engine.Objects.Single(go => go.name == "Explosion(Clone)"));
        Assert.Equal(second.transform.position.z, explosion.transform.position.z, 1);
    }
}
