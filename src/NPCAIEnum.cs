/*
 * Creature behaviour from data/npcs. AGGRESSIVE, the default, roams and chases what comes near;
 * SHY flees; INDIFFERENT fights only once attacked; GUARD stands still until something comes near.
 */
public enum NPCAIEnum
{
    AGGRESSIVE,
    SHY,
    INDIFFERENT,
    GUARD
}
