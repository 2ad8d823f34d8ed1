/*
 * The player's skills. The first three index PlayerSkills' three slots and the skill buttons;
 * OpenMap is unlocked by an altar and has no slot.
 */
public enum SkillsEnum
{
    Fireboll = 0,
    Heal = 1,
    Speed = 2,
    OpenMap = 3
}
