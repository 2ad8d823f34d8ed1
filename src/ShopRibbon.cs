/*
 * Ribbon of a shop entry; the data sets none.
 */
public enum ShopRibbon
{
    None
}
