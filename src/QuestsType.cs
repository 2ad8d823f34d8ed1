/*
 * What a quest counts: items got, creatures killed, days survived, altars activated. The names are
 * the text of the objective's thing attribute in data/quests.
 */
public enum QuestsType
{
    ITEM,
    NPC,
    SURVIVE,
    ALTAR
}
