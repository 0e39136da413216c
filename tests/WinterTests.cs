/*
 * Checks the winter freeze roll and the freezing of one brick. FreezeDecisions counts how often
 * the roll says yes at a given level, and the test compares those counts with the expected chance
 * per level. It then marks the bricks of two new rows so that only one is free, and checks that
 * FreezeOneBlock picks that brick alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SharedEnumTypes;

public class WinterTests
{
    static int FreezeDecisions(int level, int trials)
    {
        // Each call is flagged as a new move, so every trial gets its own roll.
        GameData.SingleInstance.CurrentLevel = level;
        int decided = 0;
        for (int i = 0; i < trials; i++)
        {
            GameLogic.SingleInstance.NewMoveMade_ForWinter = true;
            if (WinterUtility.Instance.DecideForFrozenBlock()) decided++;
        }
        return decided;
    }

    [Fact]
    public void FreezeRollsOncePerMoveByLevelAndFreezesOneFreeBrick()
    {
        Session.Start(scene: "Game");
        // A fixed seed keeps the counts repeatable.
        UnityEngine.Random.InitState(7);
        GameLogic.SingleInstance.TopBlock = 3;

        // One roll per move: without a new move there is no freeze.
        GameData.SingleInstance.CurrentLevel = 30;
        Assert.False(WinterUtility.Instance.DecideForFrozenBlock());
        // Level 0 gives 21 chances in 100, level 5 36, level 20 and up 81.
        Assert.InRange(FreezeDecisions(0, 2000), 340, 500);
        Assert.InRange(FreezeDecisions(5, 2000), 640, 800);
        Assert.InRange(FreezeDecisions(25, 2000), 1540, 1700);
        // Above 8 rows no block is frozen.
        GameLogic.SingleInstance.TopBlock = 9;
        Assert.Equal(0, FreezeDecisions(25, 200));

        // A row from the board; only its Normal brick may be picked.
        Session.Call("TakeScreenshot", "CreateNewRow");
        Session.Call("TakeScreenshot", "CreateNewRow");
        var features = GameData.SingleInstance.CurrentLevelBrickFeatureList;
        var bricks = GameObject.FindGameObjectsWithTag("Brick");
        Assert.True(bricks.Length >= 2);
        for (int i = 0; i < bricks.Length; i++)
        {
            var feature = features[bricks[i].name];
            // Every third brick gets Blowing, Present or a Frozen theme, so no brick stays free.
            if (i % 3 == 0) feature.BrickType = BrickTypeEnum.Blowing;
            else if (i % 3 == 1) feature.BrickType = BrickTypeEnum.Present;
            else feature.BrickThemeTypeEnum = BrickThemeTypeEnum.Frozen;
        }
        var free = bricks[0];
        // Turning bricks[0] from Blowing back to Normal leaves it as the only free brick.
        features[free.name].BrickType = BrickTypeEnum.Normal;

        WinterUtility.Instance.FreezeOneBlock();
        // The freeze lands only after the engine loop runs.
        Assert.Equal(BrickThemeTypeEnum.Normal, features[free.name].BrickThemeTypeEnum);
        EngineLoop.Run(0.1f);
        Assert.Equal(BrickThemeTypeEnum.Frozen, features[free.name].BrickThemeTypeEnum);
        Assert.All(bricks.Where(b => features[b.name].BrickType != BrickTypeEnum.Normal),
            b => Assert.Equal(BrickThemeTypeEnum.Normal, features[b.name].BrickThemeTypeEnum));

        // No free brick left: nothing is queued.
        WinterUtility.Instance.FreezeOneBlock();
        Assert.Empty(AnimManager.SingleInstance.AnimQueue);
    }
}
