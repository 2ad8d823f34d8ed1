/*
 * Player and item stats. PlayerStats keeps them in a float[13] indexed by the value, and the XML
 * data names them in stat attributes, so the names are the text in data/items.
 */
public enum StatEnum
{
    HP,
    FOOD,
    ENERGY,
    MAX_HP,
    MAX_FOOD,
    MAX_ENERGY,
    ATTACK,
    ATTACK_ALT,
    ATTACK_SPEED,
    ATTACK_RANGE,
    SPEED_WALK,
    DEFENSE
}
