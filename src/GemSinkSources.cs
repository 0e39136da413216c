/// <summary>
/// Where spent gems went; Revival is its only member.
/// </summary>
public enum GemSinkSources {
    Revival
}
