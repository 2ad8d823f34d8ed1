/*
 * Holds the tutorial state shared through MyPlayer.instance.tutorial. isEnable is true only while
 * tutorialQuest is false and the step is 0 to 20.
 */
using UnityEngine;

public class TutorialManager
{
    public bool tutorialQuest;
    public int tutorialStep = -1;
    public ResourceAddItem neadItem;
    public int SelectItemId;
    public bool CanSkip;
    public bool isEnable
    {
        get
        {
            return !tutorialQuest && tutorialStep >= 0 && tutorialStep <= 20;
        }
    }
}
