/// <summary>
/// Three power-up kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum PowerUps {
    Charger,
    Collector,
    Smasher
}
