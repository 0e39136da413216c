/// <summary>One revival offer: how it is paid, and what the draw would have offered.</summary>
public class RevivalObject {
    public RevivalPriceType RevivalOfferPriceType;
    public int RevivalIAPPrice;
    public RevivalPriceType AssumedPriceType;
    public int AssumedIAPPrice;
    public BoosterName? OfferBundledBooster;
}
