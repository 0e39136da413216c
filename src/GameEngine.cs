using UnityEngine;
using static SharedEnumTypes;

/// <summary>
/// The board: rows of bricks, each a GameObject tagged "Brick" with its feature in
/// GameData.CurrentLevelBrickFeatureList.
/// </summary>
public class GameEngine {

    private const int Columns = 8;
    private static int bricksMade = 0;
    private int rowCount = 0;
    private int nextRowBrickCount = 0;

    public GameEngine() {
        PrepareNextRow();
    }

    /// <summary>Puts the prepared row on the board and prepares a new one.</summary>
    public void CreateRowWithNextRow(bool animate) {
        for (int i = 0; i < nextRowBrickCount; i++) {
            GameObject brick = new GameObject("Brick_" + (++bricksMade));
            brick.tag = "Brick";
            brick.transform.localPosition = new Vector3(i, rowCount, 0);
            GameData.SingleInstance.CurrentLevelBrickFeatureList[brick.name] = new BrickFeature { BrickType = BrickTypeEnum.Normal };
        }
        rowCount++;
        GameLogic.SingleInstance.TopBlock = rowCount;
        Debug.Log("New row of " + nextRowBrickCount + " bricks, rows: " + rowCount);
        PrepareNextRow();
    }

    private void PrepareNextRow() {
        nextRowBrickCount = Random.Range(1, Columns);
    }
}
