/*
 * Keeps a scrolling list of quest rows in step with the player's quest progress and the parsed
 * quest data. Rows are pooled. Each time the panel is enabled, Initialize hides every row and
 * rebuilds the list from the player's progress list, and GetQuestTemplate reuses a hidden row
 * before cloning Template. A row appears only once its previous quests are done. Claiming a row
 * through CloseQuest marks it completed and then tries its follow-ups. Every rebuild ends in
 * UpdateContentSizeDelta, which also refreshes the new icons through Load.
 */
using UnityEngine;
using System.Collections.Generic;
using Survival;
using Survival.Interface.Game.Quests;

namespace Survival.Interface.Game.Quests
{
    public class PanelQuests : MonoBehaviour
    {
        public GameObject Template;
        public RectTransform Content;
        public GameObject[] iconNew;

        /// <summary>
        /// Pool of every row created so far; rows are hidden and reused, never destroyed.
        /// </summary>
        private List<QuestTemplate> templates = new List<QuestTemplate>();

        /// <summary>
        /// Must be called before a quest completion can switch the new icons on; OnDestroy removes
        /// the same listener.
        /// </summary>
        public void Init()
        {
            Events.instance.AddListener<EventQuestComplete>(ListenerQuestComplete);
        }

        void OnDestroy()
        {
            Events.instance.RemoveListener<EventQuestComplete>(ListenerQuestComplete);
        }

        void ListenerQuestComplete(EventQuestComplete arg)
        {
            SetIconEnable(true);
        }

        public void Load()
        {
            // The icons are on exactly when GetNotCompleted returns true.
            SetIconEnable(MyPlayer.instance.quests.GetNotCompleted());
        }

        void OnEnable()
        {
            Initialize();
        }

        public void CloseQuest(QuestTemplate qt)
        {
            // Order matters: this quest is marked completed before its follow-ups are checked,
            // because each follow-up's UpdateQuestProgress reads this quest as one of its previous
            // quests.
            int questId = qt.quest_id;
            MyPlayer.instance.quests.SetProgressCompleted(questId, true);
            NextQuest[] nextQuests = ParseObjects.instance.quest.GetNextQuest(questId);
            // A quest with no follow-ups only marks itself completed and resizes the list.
            if (nextQuests != null && nextQuests.Length > 0)
            {
                for (int i = 0; i < nextQuests.Length; i++)
                {
                    UpdateQuestProgress(nextQuests[i].id);
                }
            }
            UpdateContentSizeDelta();
        }

        void Initialize()
        {
            // Hidden so the source object never shows as a row itself; only its clones are filled.
            Template.SetActive(false);
            // All pooled rows are hidden first, so rows for quests that no longer qualify vanish,
            // and the Exists check in UpdateQuestProgress starts from no visible rows.
            ClearTemplates();
            // Example: take progress entries for quests 1 and 2, where 2 follows 1 and quest 1 is
            // full but not claimed. Both rows show, and row 1 moves to the top with its reward
            // button enabled.
            for (int i = 0; i < MyPlayer.instance.quests.progress.Count; i++)
            {
                UpdateQuestProgress(MyPlayer.instance.quests.progress [i].id);
            }
            UpdateContentSizeDelta();
        }

        /// <summary>
        /// Shows a row for quest id only when every previous quest is finished (completed, or
        /// progress has reached full) and the quest itself is neither claimed nor shown already.
        /// </summary>
        void UpdateQuestProgress(int id)
        {
            QuestProgress progress;
            bool success = true;
            QuestsTemplate template = ParseObjects.instance.quest.GetTemplate(id);
            if (template.prevQuests != null)
            {
                foreach (PrevQuest prev in template.prevQuests)
                {
                    progress = MyPlayer.instance.quests.GetProgress(prev.id);
                    // A single unfinished previous quest hides this one; later passes of the loop
                    // cannot set success back to true.
                    if (!progress.completed && progress.progress < progress.full)
                    {
                        success = false;
                    }
                }
            }
            if (!success)
            {
                return;
            }
            progress = MyPlayer.instance.quests.GetProgress(template.id);
            // A follow-up is already shown once its previous quest is full, so claiming that quest
            // must not add a second row for it.
            if (progress.completed || templates.Exists(t => t.gameObject.activeSelf && t.quest_id == id))
            {
                return;
            }
            QuestTemplate qt = GetQuestTemplate();
            // The completed flag goes in as false; a full quest gets its check mark from
            // CompleteQuest just below, which also moves the row to the top.
            qt.SetQuest(template.id, template.text, template.reward, false);
            if (progress.progress >= progress.full)
            {
                qt.CompleteQuest();
            }
        }

        /// <summary>
        /// Returns the first hidden pooled row, otherwise clones Template under Content and adds
        /// the clone to the pool; a reused row comes back hidden and is shown by SetQuest.
        /// </summary>
        QuestTemplate GetQuestTemplate()
        {
            foreach (QuestTemplate qt in templates)
            {
                if (!qt.gameObject.activeSelf)
                {
                    return qt;
                }
            }
            GameObject go = GameObject.Instantiate(Template);
            go.SetActive(true);
            Transform goT = go.transform;
            goT.SetParent(Content);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // afterwards.
            goT.localScale = Vector3.one;
            QuestTemplate newQT = go.GetComponent<QuestTemplate>();
            templates.Add(newQT);
            return newQT;
        }

        void ClearTemplates()
        {
            int size = templates.Count;
            for (int i = 0; i < size; i++)
            {
                templates [i].gameObject.SetActive(false);
            }
        }

        public void UpdateContentSizeDelta()
        {
            Load();
            int count = GetTemplateCount();
            // Height is 100 units per active child of Content, so 3 visible rows give 300; a width
            // of 0 makes the width follow the anchors.
            Content.sizeDelta = new Vector2(0, 100 * count);
        }

        /// <summary>
        /// Counts the active children of Content rather than the pool, so any active child there
        /// adds to the height.
        /// </summary>
        int GetTemplateCount()
        {
            int count = 0;
            int childs = Content.childCount;
            for (int i = 0; i < childs; i++) {
                if (Content.GetChild(i).gameObject.activeSelf) {
                    count++;
                }
            }
            return count;
        }

        void SetIconEnable(bool value)
        {
            foreach (GameObject icon in iconNew)
            {
                icon.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Serializable for Unity's serializer. A quest is ready to claim once progress reaches full,
    /// and it counts as claimed once completed is set.
    /// </summary>
    [System.Serializable]
    public class QuestProgress
    {
        public int id = 0;
        public int progress = 0;
        public int full = 0;
        public bool completed = false;

        public override string ToString()
        {
            return "id " + id + " progress " + progress + " full " + full + " completed " + completed;
        }
    }
}
