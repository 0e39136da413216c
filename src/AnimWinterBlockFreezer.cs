using UnityEngine;
using static SharedEnumTypes;

/// <summary>Freezes its brick when the animation queue runs it.</summary>
public class AnimWinterBlockFreezer : Anim {

    public GameObject TargetBrickGameObject;

    public override void Run() {
        GameData.SingleInstance.CurrentLevelBrickFeatureList[TargetBrickGameObject.name].BrickThemeTypeEnum = BrickThemeTypeEnum.Frozen;
        Debug.Log("Brick frozen: " + TargetBrickGameObject.name);
    }
}
