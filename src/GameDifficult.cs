/*
 * A plain holder for one Difficult value, with no logic of its own.
 */
using UnityEngine;


public class GameDifficult
{
    public Difficult difficult;
}
