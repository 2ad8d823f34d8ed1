/*
 * Holds one row of the quest list. SetQuest fills and shows the row. CompleteQuest moves it to the
 * top with the check mark and reward button on. GetReward pays gold, hides the row and tells the
 * panel. A row named QuestTutorial is set up in Start and paid with a given count, which skips
 * CloseQuest.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival;
using Survival.Interface.Game.Quests;

namespace Survival.Interface.Game.Quests
{
    public class QuestTemplate : MonoBehaviour
    {
        public GameObject CheckMark;
        [HideInInspector]
        public int quest_id;
        public Text QuestText;
        public Text RewardCount;
        public Button GetRewardButton;
        public PanelQuests Panel;
        public PanelOption option;

        public void SetQuest(int id, string questText, int reward, bool completed = false)
        {
            gameObject.SetActive(true);
            quest_id = id;
            QuestText.text = Localization.GetText(questText);
            RewardCount.text = reward.ToString();
            // The assigned value feeds SetActive, so the check mark always matches the button's
            // interactable state.
            CheckMark.SetActive(GetRewardButton.interactable = completed);
        }

        void Start()
        {
            if (transform.name.CompareTo("QuestTutorial") == 0)
            {
                if (MyPlayer.instance.tutorial.tutorialQuest)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    SetQuest(0, Localization.GetText("#QuestTutorial"), 50, true);
                    // Grows the list by one 100-unit row for this extra row.
                    Panel.Content.sizeDelta += new Vector2(0, 100);
                }
            }
        }

        public void CompleteQuest()
        {
            transform.SetAsFirstSibling();
            CheckMark.SetActive(GetRewardButton.interactable = true);
        }

        public void GetReward(int count)
        {
            // A count of 0 pays the parsed reward for quest_id and closes the quest; any other
            // count is paid as given, and the option panel is hidden without touching quest data.
            if (count == 0)
            {
                Balance.golds += ParseObjects.instance.quest.GetReward(quest_id);
                // Hidden before CloseQuest so that the resize inside that call no longer counts
                // this row.
                gameObject.SetActive(false);
                Panel.CloseQuest(this);
            } else
            {
                Balance.golds += count;
                gameObject.SetActive(false);
                Panel.UpdateContentSizeDelta();
                option.HideForce();
            }
        }
    }
}
