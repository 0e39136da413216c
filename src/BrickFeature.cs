/*
 * A brick's kind and theme, stored in GameData by brick name.
 */
using static SharedEnumTypes;

public class BrickFeature {
    public BrickTypeEnum BrickType = BrickTypeEnum.Normal;
    public BrickThemeTypeEnum BrickThemeTypeEnum = BrickThemeTypeEnum.Normal;
}
