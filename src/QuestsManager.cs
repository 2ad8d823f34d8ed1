/*
 * Tracks progress toward each quest template's objective count. The constructor creates one zeroed
 * entry per template. AddProgress adds to the entries of the given quest type, and for ITEM and
 * NPC quests only where the target template id also matches. When an entry reaches its objective
 * while not marked completed, it raises QuestComplete and a system message; marking it completed
 * is left to SetProgressCompleted.
 */
using UnityEngine;
using System.Collections.Generic;
using Survival.Interface.Game.Quests;

public class QuestsManager
{
    public List<QuestProgress> progress;

    public QuestsManager()
    {
        progress = new List<QuestProgress>();
        for (int i = 0; i < ParseObjects.instance.quest.QuestsTemplate.Length; i++)
        {
            var quest = ParseObjects.instance.quest.QuestsTemplate[i];
            QuestProgress item = new QuestProgress();
            item.id = quest.id;
            item.progress = 0;
            item.full = quest.objective.count;
            item.completed = false;
            progress.Add(item);
        }
    }

    public void AddProgress(QuestsType thing, int id = 0, int count = 1)
    {
        var q = ParseObjects.instance.quest.GetTemplate(thing);
        foreach (var quest in q)
        {
            QuestProgress qp = null;
            switch (thing)
            {
                case QuestsType.ITEM:
                case QuestsType.NPC:
                    // The id check is made on the quest template, so the entry is found only when
                    // this quest targets the given id.
                    qp = progress.Find(x => x.id == quest.id && quest.objective.template_id == id);
                    if (qp == null)
                        continue;
                    qp.progress += count;
                    break;
                case QuestsType.SURVIVE:
                case QuestsType.ALTAR:
                    qp = progress.Find(x => x.id == quest.id);
                    if (qp == null)
                        continue;
                    qp.progress += count;
                    break;
            }
            // Fires on every call that leaves progress at or above full, until completed is set,
            // so repeated progress repeats the event and the message.
            if (qp != null && !qp.completed && qp.progress >= qp.full)
            {
                WorldEvents.QuestComplete(qp.id);
                var template = ParseObjects.instance.quest.GetTemplate(qp.id);
                WorldEvents.SystemMsg(Localization.GetText("#QuestComplited") + " \"" + Localization.GetText(template.text) + "\"");
            }
        }
    }

    public QuestProgress GetProgress(int id)
    {
        return progress.Find(x => x.id == id);
    }

    public void SetProgressCompleted(int id, bool value)
    {
        QuestProgress p = GetProgress(id);
        if (p == null)
            return;
        p.completed = value;
    }

    /// <summary>
    /// Counts entries that have reached their objective but are not yet marked completed.
    /// </summary>
    public int GetNotCompletedCount()
    {
        int count = 0;
        foreach (var p in progress)
        {
            if (p.completed || p.progress < p.full)
                continue;
            count++;
        }
        return count;
    }
    public bool GetNotCompleted()
    {
        return (GetNotCompletedCount() > 0);
    }
}
