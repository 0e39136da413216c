/*
 * Decides after a player's move whether a block should freeze and picks which one. The lazily
 * created singleton reads and then clears GameLogic's NewMoveMade_ForWinter flag, so each move
 * yields at most one positive decision. FreezeOneBlock does not check that decision itself. It
 * picks a random eligible brick and hands the freeze to the animation queue.
 */
using UnityEngine;
using static SharedEnumTypes;


public class WinterUtility {

    private static WinterUtility _singleInstance = null;

    public int snowBallFallLeanTweenID = -1;

    public static WinterUtility Instance {
        get {
            // The lock makes concurrent first accesses create a single instance.
            lock (padlock) {
                if (_singleInstance == null) {
                    _singleInstance = new WinterUtility();
                }
                return _singleInstance;
            }
        }
    }

    /// <summary>
    /// Declared below Instance, but as a static initializer it is set before the getter can run.
    /// </summary>
    private static readonly object padlock = new object();

    /// <summary>
    /// Below level 20 the chance is 20 + 3 × level, so level 5 gives 35 and level 19 gives 77; from
    /// level 20 it is 80. The roll is 0–99 and hits when it is at most the chance, so 35 hits on 36
    /// of 100 values. The board must also have TopBlock at most 8.
    /// </summary>
    public bool DecideForFrozenBlock() {
        bool _freezeDecided = false;

        if (GameLogic.SingleInstance.NewMoveMade_ForWinter) {
            //default chance
            int _defaultProbability = 20;

            if (GameData.SingleInstance.CurrentLevel < 20) {
                _defaultProbability += GameData.SingleInstance.CurrentLevel * 3;
            } else {
                _defaultProbability = 80;
            }

            int _diceNumber = UnityEngine.Random.Range(0, 100);
            Debug.Log($"probability: {_defaultProbability}, rolledDice:{_diceNumber}");
            bool _diceHit = _diceNumber <= _defaultProbability;
            bool _boardLowEnough = GameLogic.SingleInstance.TopBlock <= 8;

            if (_diceHit) {
                if (_boardLowEnough) {
                    _freezeDecided = true;
                }
            }
        }

        // Cleared on every path, so a second call for the same move returns false.
        GameLogic.SingleInstance.NewMoveMade_ForWinter = false;

        return _freezeDecided;
    }

    /// <summary>
    /// Candidates are Brick-tagged objects whose feature is not Blowing, not Present and not
    /// already Frozen. One is chosen uniformly, with the upper bound of Random.Range excluded. With
    /// no candidates nothing is queued.
    /// </summary>
    public void FreezeOneBlock() {
        Debug.Log("FreezeOneBlock Called.");
        AnimWinterBlockFreezer _animWinterBlockFreezer = new AnimWinterBlockFreezer();
        var _brickGameObjectArray = GameObject.FindGameObjectsWithTag("Brick");
        var _candidatesGameObjectList = new System.Collections.Generic.List<GameObject>();
        GameObject _selectedGameObject = null;
        foreach (var _brickGameObject in _brickGameObjectArray) {
            // Features are keyed here by the brick object's name.
            var currentBrickFeature = GameData.SingleInstance.CurrentLevelBrickFeatureList[_brickGameObject.name];

            if (currentBrickFeature != null &&
                currentBrickFeature.BrickType != BrickTypeEnum.Blowing &&
                currentBrickFeature.BrickType != BrickTypeEnum.Present &&
                currentBrickFeature.BrickThemeTypeEnum != BrickThemeTypeEnum.Frozen) {
                _candidatesGameObjectList.Add(_brickGameObject);
            }

        }
        if (_candidatesGameObjectList.Count > 0) {
            _selectedGameObject = _candidatesGameObjectList[Random.Range(0, _candidatesGameObjectList.Count)];
        }

        Debug.Log("FreezeOneBlock selectedGameObject: " + (_selectedGameObject != null ? _selectedGameObject.name : "null"));

        if (_selectedGameObject != null) {
            _animWinterBlockFreezer.TargetBrickGameObject = _selectedGameObject;
            // The freeze takes effect when AnimManager processes the queued animation, not at this
            // call.
            AnimManager.SingleInstance.AnimQueue.Enqueue(_animWinterBlockFreezer);
        }
    }
}
