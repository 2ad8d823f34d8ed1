/*
 * Item shop categories, in the order of the shop's category toggles.
 */
public enum ShopCategory
{
    Resources,
    Weapons,
    Clothes,
    Buildings,
    Other
}
