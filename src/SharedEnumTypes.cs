/// <summary>
/// Holds the brick kind and brick theme enums under one class.
/// </summary>
public class SharedEnumTypes {

    public enum BrickTypeEnum {
        Normal,
        Blowing,
        Present
    }

    public enum BrickThemeTypeEnum {
        Normal,
        Frozen
    }
}
