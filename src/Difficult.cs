/*
 * Game difficulty; the new-game buttons pass it as an int (0 easy, 1 hard).
 */
public enum Difficult
{
    EASY,
    HARD
}
