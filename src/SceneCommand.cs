/// <summary>What LevelLoader should do next.</summary>
public class SceneCommand {

    public SceneCommandEnum Command;

    public SceneCommand(SceneCommandEnum command) {
        Command = command;
    }
}
