/*
 * Shows a seven-day login reward panel once the stored next-show time has passed, grants gold for
 * the current day and advances the day counter kept in PlayerPrefs. The first run only schedules
 * the panel FIRST_PUSH later and sets day 1; each later showing schedules the next one NEXT_PUSH
 * ahead. A click collects the reward with a counting animation and a second click skips to the
 * final sum. Both paths add the gold once and close the panel. The whole panel is skipped on the
 * iOS market.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PushController : MonoBehaviour
{    
    private const int FIRST_PUSH = 3600;
    private const int NEXT_PUSH = 86400;
    private const int NOT_READ_PUSH = 3600;
    public GameObject Content;
    public Text[] RewardCount;
    public Text[] DayNumber;
    public GameObject[] Checkmark;
    public GameObject[] CurrentDay;
    public Text CurrentGold;
    private int currentGold;
    public Button CollectButton;

    /// <summary>
    /// Gold for days 1 to 7; day d maps to rewardCount[d-1].
    /// </summary>
    private int[] rewardCount  = new int[] {100, 200, 300, 400, 500, 600, 1200};

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
    public void TakeReward()
    {
        CollectButton.interactable = false;
        StartCoroutine(AddGold());
        Checkmark[day-1].SetActive(true);
    }

    int nextDay;
    /// <summary>
    /// day is the day shown in this session, while nextDay is written back as the next day to show.
    /// </summary>
    int day;
	void Start () {
        if (BuildSettings.Market == TargetMarket.IOS) { ClosePanel(); return; }
        var now = BelnoFen.Utility.MyUtils.getTimeSec();
        var nextPushTime = PlayerPrefsX.GetLong("NextPushTime", 0L);
        if (now < nextPushTime)
        {
            ClosePanel();
            return;
        }
        nextDay = PlayerPrefs.GetInt("RewardTime", 0);
        day = nextDay;
        if (nextDay > 0)
        {
            nextPushTime = now + NEXT_PUSH;
            PlayerPrefsX.SetLong("NextPushTime", nextPushTime);

            for(int k = 0; k< 7; k++)
            {
                // Days before today get checkmarks, and today gets its CurrentDay marker below.
                Checkmark[k].SetActive(k < (day-1));
                DayNumber[k].text = Localization.GetText("#Day") + " " + (k + 1);
                RewardCount[k].text = rewardCount[k].ToString();
            }
            CurrentDay[day-1].SetActive(true);

            currentGold = (int)Balance.golds;
            CurrentGold.text = currentGold.ToString();
            // The day cycles from 1 to 7 and back to 1, e.g. after day 7 the next showing is day 1
            // again.
            nextDay = nextDay < 7 ? nextDay + 1 : 1; 
            PlayerPrefs.SetInt("RewardTime", nextDay);
            PlayerPrefs.Save();
            CollectButton.interactable = true;

            Content.SetActive(true);
        }
        else
        {
            nextPushTime = now + FIRST_PUSH;
            PlayerPrefsX.SetLong("NextPushTime", nextPushTime);
            PlayerPrefs.SetInt("RewardTime", 1);
            PlayerPrefs.Save();
            gameObject.SetActive(false);
        }
    }

    bool addingGold;

    /// <summary>
    /// Any click counts: the first one collects, and a click during the counting animation skips
    /// it.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (addingGold)
                AddGoldSkip();
            else
                TakeReward();
        }
    }

    bool goldAdded;
    public void AddGoldSkip()
    {
        // goldAdded is set both by the skip and by the end of the animation, so the gold is added
        // only once.
        if (goldAdded)
            return;
        goldAdded = true;
        // Stopping the animation first keeps it from adding the reward a second time.
        StopAllCoroutines();
        CurrentGold.rectTransform.localScale = Vector3.one;
        CurrentGold.color = Color.white;
        if (day <= 0) day = 1;
        Balance.golds += rewardCount[day-1];
        currentGold = (int)Balance.golds;
        CurrentGold.text = currentGold.ToString();

        Invoke("ClosePanel", 0.1f);
    }

    IEnumerator AddGold()
    {
        addingGold = true;
        if (day <= 0) day = 1;
        // The counter climbs in 99 steps of one hundredth of the reward, e.g. 1200 gives 12 per
        // step. It then snaps to the real balance once the full reward is added.
        int rewardStep = rewardCount[day-1] / 100;
        CurrentGold.rectTransform.localScale = Vector3.one * 1.1f;
        CurrentGold.color = new Color(1f, 1f, 0.5f);
        for (int j = 0; j < 99; j++)
        {
            currentGold += rewardStep;
            CurrentGold.text = currentGold.ToString();
            yield return new WaitForSeconds(0.005f);
        }
        CurrentGold.rectTransform.localScale = Vector3.one;
        CurrentGold.color = Color.white;
        goldAdded = true;
        Balance.golds += rewardCount[day - 1];
        currentGold = (int)Balance.golds;
        CurrentGold.text = currentGold.ToString();
          
        Invoke("ClosePanel", 0.1f);
    }
}
