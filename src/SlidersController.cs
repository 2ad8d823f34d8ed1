/*
 * Keeps the HP, food and energy bars in step with the player's stats and offers a top-up when one
 * runs low. Each bar redraws on its own update event and once on enable, and its add button
 * appears below half of max. Pressing the button uses a matching item if the player holds one.
 * Otherwise it opens a panel whose Yes button tries a rewarded video and refills that stat to max.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidersController : MonoBehaviour
{
    /// <summary>
    /// Fraction of max below which the add button is shown, e.g. 40 of 100 HP gives 0.4 and shows
    /// the button.
    /// </summary>
    private const float CRITICAL_VALUE = 0.5f;
    private const float TIME_WAIT = 0.25f;
    public GameObject  panelAddStat;
    public Image HPBar;
    public Image FoodBar;
    public Image EnergyBar;
    public GameObject HPAddButton;
    public GameObject FoodAddButton;
    public GameObject EnergyAddButton;
    /// <summary>
    /// Stat chosen by the add button that last opened the panel; BtnAddStatYes reads it.
    /// </summary>
    private StatEnum selectSlider;

    #region Events
    void OnEnable()
    {
        Events.instance.AddListener<EventUpdateHP>(UpdateHPListener);
        Events.instance.AddListener<EventUpdateFood>(UpdateFoodListener);
        Events.instance.AddListener<EventUpdateEnergy>(UpdateEnergyListener);

        // Draws once on enable so the bars are correct without waiting for the first event.
        UpdateHP();
        UpdateFood();
        UpdateEnergy();
    }


    void OnDisable()
    {
        Events.instance.RemoveListener<EventUpdateHP>(UpdateHPListener);
        Events.instance.RemoveListener<EventUpdateFood>(UpdateFoodListener);
        Events.instance.RemoveListener<EventUpdateEnergy>(UpdateEnergyListener);
    }

    void UpdateHPListener(EventUpdateHP arg)
    {
        UpdateHP();
    }

    void UpdateFoodListener(EventUpdateFood arg)
    {
        UpdateFood();
    }

    void UpdateEnergyListener(EventUpdateEnergy arg)
    {
        UpdateEnergy();
    }
    #endregion

    private void UpdateHP()
    {
        float value = MyPlayer.instance.stats.GetStatValue(StatEnum.HP)/ MyPlayer.instance.stats.GetMaxValue(StatEnum.HP);
        HPBar.fillAmount = value;
        HPAddButton.SetActive(value < CRITICAL_VALUE);
    }
    private void UpdateFood()
    {
        float value = MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) / MyPlayer.instance.stats.GetMaxValue(StatEnum.FOOD);
        FoodBar.fillAmount = value;
        FoodAddButton.SetActive(value < CRITICAL_VALUE);
    }
    private void UpdateEnergy()
    {
        float value = MyPlayer.instance.stats.GetStatValue(StatEnum.ENERGY) / MyPlayer.instance.stats.GetMaxValue(StatEnum.ENERGY);
        EnergyBar.fillAmount = value;
        EnergyAddButton.SetActive(value < CRITICAL_VALUE);
    }

    public void AddHPButton()
    {
        ShowPanelAddStatFromReward(StatEnum.HP);
    }

    public void AddFoodButton()
    {
        ShowPanelAddStatFromReward(StatEnum.FOOD);
    }

    public void AddEnergyButton()
    {
        ShowPanelAddStatFromReward(StatEnum.ENERGY);
    }

    void ShowPanelAddStatFromReward(StatEnum clickSlider)
    {
        // An item that restores this stat is used first, so the panel opens only when no such item
        // is held.
        var item = MyPlayer.instance.items.GetItemWithStat(clickSlider);
        if (item != null)
        {
            MyPlayer.instance.UseItem(item);
            return;
        }
        selectSlider = clickSlider;
        panelAddStat.SetActive(true);
    }

    public void BtnAddStatYes()
    {
        // The reward is granted only when the ads are set up (or bought off) and showRewardedVideo
        // returns true for the selected stat. In every other case VideoNotLoad is raised and the
        // panel stays open.
        if (Balance.noAds || MyAppodeal.instance.isInit)
        {
            if (selectSlider == StatEnum.HP && MyAppodeal.showRewardedVideo("Add HP"))
            {
                // Adding the full max value refills the stat whatever its current level.
                MyPlayer.instance.AddHP(MyPlayer.instance.stats.GetMaxValue(StatEnum.HP));
                BtnAddStatNo();
                return;
            }
            else if (selectSlider == StatEnum.FOOD && MyAppodeal.showRewardedVideo("Add Food"))
            {
                MyPlayer.instance.AddFood(MyPlayer.instance.stats.GetMaxValue(StatEnum.FOOD));
                BtnAddStatNo();
                return;
            }
            else if (selectSlider == StatEnum.ENERGY && MyAppodeal.showRewardedVideo("Add Energy"))
            {
                MyPlayer.instance.AddEnergy(MyPlayer.instance.stats.GetMaxValue(StatEnum.ENERGY));
                BtnAddStatNo();
                return;
            }
        }
        WorldEvents.VideoNotLoad();
    }
    public void BtnAddStatNo()
    {
        panelAddStat.SetActive(false);
    }
}
