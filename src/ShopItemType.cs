/*
 * Kind of shop entry: a gold pack (the gold tab), an item for gold (the item tab), or in-game
 * currency.
 */
public enum ShopItemType
{
    GOLD,
    ITEM,
    INGAME_CURRENCY
}
