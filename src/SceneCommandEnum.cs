/// <summary>
/// The next scene action a SceneCommand carries for LevelLoader.
/// </summary>
public enum SceneCommandEnum {
    LoadGameSingle,
    LoadLevelChallenge,
    LoadChallengeHome,
    LoadSettings
}
