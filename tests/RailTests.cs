using UnityEngine;
using Xunit;

public class RailTests : GameTest
{
    RailCreator Creator { get { return Get<RailCreator>("RailCreator"); } }

    // Level 1 past its tutorial: takes a piece of the type from the slot and holds it over the board point.
    RailPartController Take(int slot, RailCreator.railType type, float x, float z)
    {
        Get<RailCreateButton>("RailSlot" + slot).type = type;
        Run("press RailSlot" + slot, Pointer(x, z), "wait 0.1");
        return Creator.currentRailCntr;
    }

    // Taps an arrow at the board point that the camera sees under it, as the README gives it.
    void Tap(SpriteRenderer arrow)
    {
        Vector3 tap = arrow.transform.position + (arrow.transform.position - Camera.main.transform.position) / 47;
        Run(Pointer(tap.x, tap.z), "down", "up");
    }

    public RailTests()
    {
        StartLevel(1, 1);
        Run("wait 0.1");
    }

    [Fact]
    public void ASlotHandsItsPieceOverThenRefillsAfterItsTime()
    {
        UISprite slot = Get<UISprite>("RailSlot1");
        UISprite cover = slot.transform.GetChild(0).GetComponent<UISprite>();
        Run("press RailSlot1");
        RailPartController piece = Creator.currentRailCntr;
        Assert.NotNull(piece);
        Assert.Equal("white", slot.spriteName);
        Assert.Equal(new Color(229 / 255f, 202 / 255f, 133 / 255f, 1), slot.color);
        Run("up", "wait 1.5");
        // Over the bottom strip the piece stays hidden and in hand.
        Assert.False(piece.gameObject.activeSelf);
        Assert.Same(piece, Creator.currentRailCntr);
        Assert.InRange(cover.fillAmount, 0.45f, 0.55f);
        Run("wait 1.6");
        Assert.NotEqual("white", slot.spriteName);
        Assert.Equal(Color.white, slot.color);
    }

    [Fact]
    public void APieceFollowsTheFingerAndIsPlacedWhereItJoinsARailEnd()
    {
        RailPartController piece = Take(1, RailCreator.railType.railStraight1x2, -2.5f, -2.5f);
        Assert.True(piece.gameObject.activeSelf);
        Assert.Equal(new Vector3(-2, 0, -2), piece.transform.position);
        Assert.Equal(new Color(0, 1, 0, 50 / 255f), piece.infoSprites[0].color);
        Run("up");
        Assert.Null(Creator.currentRailCntr);
        Assert.True(piece.isDropped);
        Assert.Contains(piece, RailwayController.allRails);
        Assert.Equal("Railway", piece.transform.parent.name);
        Assert.True(piece.audio.isPlaying);
    }

    [Fact]
    public void ADropOnAnObstacleOrOffTheBoardKeepsThePieceAndOneNearAnEndSnaps()
    {
        Obstacle tree = ObstaclesController.obstacles.Find(o => o.myType != Obstacle.obstacleType.water && o.transform.position.z > 2);
        Vector3 cell = tree.transform.position;
        RailPartController piece = Take(1, RailCreator.railType.railStraight1x2, cell.x + (cell.x < 0 ? -0.5f : 0.5f), cell.z + 0.5f);
        Assert.Equal(cell, piece.transform.position);
        Assert.Equal(new Color(1, 0, 0, 120 / 255f), piece.infoSprites[0].color);
        Assert.Contains("Info: sprite renderer colour RGBA(1.000, 0.000, 0.000, 0.471) drawn", Run("show railStraight1x2(Clone)"));
        Run("up");
        Assert.Same(piece, Creator.currentRailCntr);

        Run(Pointer(-12.5f, 0.5f), "wait 0.1", "up");
        Assert.Same(piece, Creator.currentRailCntr);

        Run(Pointer(-2.5f, -1.5f), "wait 0.1", "up");
        Assert.Null(Creator.currentRailCntr);
        Assert.Equal(new Vector3(-2, 0, -2), piece.transform.position);

        // No snap carries a piece past the board's edge: beside a curve that ends at x = 10, a straight stays where it was dropped.
        Lay(2, RailCreator.railType.railLeftRight2x3, 9.5f, 0.5f);
        piece = Take(3, RailCreator.railType.railStraight1x2, 9.5f, 3.5f);
        Run("up");
        Assert.Equal(new Vector3(9, 0, 3), piece.transform.position);
    }

    [Fact]
    public void ADroppedPieceCanBeDraggedElsewhere()
    {
        RailPartController piece = Take(1, RailCreator.railType.railStraight1x2, -2.5f, -2.5f);
        Run("up", Pointer(-2.2f, -2.2f), "down", Pointer(-1.5f, 4.5f), "wait 0.1", "up");
        Assert.Equal(new Vector3(-1, 0, 4), piece.transform.position);
        Assert.True(piece.isDropped);
        Assert.Contains(piece, RailwayController.allRails);
    }

    [Fact]
    public void AnArrowOfADroppedComboPicksTheRouteTheTrainTakes()
    {
        // Level 5, whose finish lies far enough for a piece some 19 units ahead of the train, which the camera follows.
        StartLevel(5, 5);
        Run("wait 0.1");
        RailPartController piece = Take(1, RailCreator.railType.railComboRightLeft2x3, -2.5f, 9.5f);
        Run("up");
        RailComboController combo = piece.GetComponent<RailComboController>();
        Assert.True(combo.arrowAlternative.gameObject.activeSelf && combo.arrowAlternative.enabled);
        Tap(combo.arrowAlternative);
        Assert.Equal(Color.grey, combo.arrow.color);
        Assert.Equal(Color.green, combo.arrowAlternative.color);
        Assert.Null(Creator.currentRailCntr);
        Assert.Equal(new Vector3(-2, 0, 9), piece.transform.position);
        Lay(2, RailCreator.railType.railStraight1x5, -2.5f, -2.5f);
        Run("wait 3");
        Lay(1, RailCreator.railType.railStraight1x3, -2.5f, 3.5f);
        Lay(2, RailCreator.railType.railStraight1x3, -2.5f, 6.5f);
        Run("press SpeedUp", "wait 14");
        Assert.Equal(-3, Get<TrainController>("Train").transform.position.x, 1);
    }

    [Fact]
    public void ATrainEnteringAComboByItsBranchGoesOnAlongTheBranch()
    {
        // Inverted, the curve's far end joins the start rail's end at (-2, -2.5), the straight's at (-4, -2.5).
        Lay(1, RailCreator.railType.railComboRightLeft3x3_Inverted, -4.5f, 0.5f);
        Lay(2, RailCreator.railType.railStraight1x5, -4.5f, 1.5f);
        Run("press SpeedUp", "wait 8");
        Vector3 train = Get<TrainController>("Train").transform.position;
        Assert.True(train.z > 1 && train.x < -3.5f, train.ToString());
    }

    [Fact]
    public void ATrainEnteringAComboByItsStraightsFarEndTakesTheStraightWhicheverRouteIsSet()
    {
        // Laid facing the train, the branch is set; moved so that the straight's far end joins the start rail, it is entered there.
        RailPartController piece = Take(1, RailCreator.railType.railComboLeftRight3x3_Inverted, 5.5f, -7.5f);
        Run("up");
        RailComboController combo = piece.GetComponent<RailComboController>();
        Tap(combo.arrowAlternative);
        Assert.Equal(Color.green, combo.arrowAlternative.color);
        Run(Pointer(4.2f, -8.2f), "down", Pointer(-2.5f, 0.5f), "wait 0.1", "up");
        Assert.Equal(new Vector3(-2, 0, 0), piece.transform.position);
        Lay(2, RailCreator.railType.railStraight1x5, -2.5f, 1.5f);
        Run("press SpeedUp", "wait 10");
        Assert.True(Get<TrainController>("Train").transform.position.z > 5);
    }
}
