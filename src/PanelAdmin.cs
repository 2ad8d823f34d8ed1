/*
 * A debug admin panel that reads and edits live game state: items, skills, stats, gold, bag size,
 * time of day, weather, and the console and FPS overlays. Start registers the static instance and
 * fills the item list. Show works only when BuildSettings.isDebug is set; it then activates the
 * panel and its backdrop and calls UpdateAll so each control mirrors current values. The public
 * OnValueChanged and Btn methods write each control's value back into MyPlayer, Balance, TOD_Sky
 * or the weather updater.
 */
using UnityEngine.UI;
using UnityEngine;

public class PanelAdmin : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run once.
    /// </summary>
    public static PanelAdmin instance;

    /// <summary>
    /// Backdrop object that is shown and hidden together with the panel.
    /// </summary>
    public GameObject Back;

    [Header("Items")]
    public Dropdown itemDropDown;
    public InputField itemInputField;

    [Header("Skills")]
    public bool InfinitySkill;
    public Toggle ToggleInfinitySkill;
    public Toggle ToggleSkillFireboll;
    public Toggle ToggleSkillHeal;
    public Toggle ToggleSkillSpeed;

    [Header("Stats")]
    public bool InfinityStat;
    public Toggle ToggleInfinityStat;
    public Slider sliderHP;
    public Slider sliderFood;
    public Slider sliderEnergy;

    [Header("Set gold")]
    public InputField goldInputField;

    [Header("Bag size")]
    public InputField bagSizeInputField;

    [Header("IK")]
    public Toggle ToggleUseIK;

    [Header("Time")]
    public InputField timeInputField;

    [Header("Weather")]
    public WeatherUpdateer weatherUpdater;
    public Toggle ToggleUseCustomWeather;
    public Toggle ToggleRainNow;
    public Dropdown weatherDropDown;
    public Dropdown cloudDropDown;

    [Header("Console")]
    public Toggle ToggleUseConsole;
    public GameObject consoleObj;

    [Header("FPS")]
    public Toggle ToggleUseFPS;
    public GameObject fpsObj;


    public void Show()
    {
        // When the flag is false the call does nothing, so Show leaves the panel closed.
        if (BuildSettings.isDebug)
        {
            Back.SetActive(true);
            gameObject.SetActive(true);
            // Runs after activation so the controls show current game values instead of what they
            // held when the panel was last open.
            UpdateAll();
        }
    }

    public void Hide()
    {
        Back.SetActive(false);
        gameObject.SetActive(false);
    }

    void Start()
    {
        instance = this;
        FillItemDropDown();
    }


    void UpdateAll()
    {
        UpdateToggleSkill();
        UpdateSliderStat();
        UpdateGold();
        UpdateBag();
        UpdateTime();
        UpdateToggleUseCustomWeather();
        UpdateToggleRainNow();
        UpdateToggleConsole();
        UpdateToggleFPS();
        UpdateToggleInfinitySkill();
        UpdateToggleInfinityStat();
    }

    #region ITEMS

    void FillItemDropDown()
    {
        itemDropDown.ClearOptions();

        // Each option reads as the itemId, a space and the localized name, with the item's icon;
        // option index equals index into Items, which BtnAddItem and ItemDropDownOnValueChanged
        // rely on.
        foreach (ItemTemplate it in ParseObjects.instance.items.Items)
        {
            Dropdown.OptionData opt = new Dropdown.OptionData();
            opt.text = it.itemId + " " + it.GetNameLocalization();
            opt.image = it.GetIcon();

            itemDropDown.options.Add(opt);
        }

        // Options were added straight to the list, so the caption text and image are set by hand
        // to show the first entry; an empty item list makes options[0] throw here.
        itemDropDown.value = 0;
        itemDropDown.captionText.text = itemDropDown.options[itemDropDown.value].text;
        itemDropDown.captionImage.sprite = itemDropDown.options[itemDropDown.value].image;
    }

    public void ItemDropDownOnValueChanged()
    {
        // Prefills the count with the chosen item's max_stack, so adding without editing gives one
        // full stack.
        int stack = ParseObjects.instance.items.Items[itemDropDown.value].max_stack;
        itemInputField.text = stack.ToString();
    }

    public void BtnAddItem()
    {
        int itemId = ParseObjects.instance.items.Items[itemDropDown.value].itemId;
        // int.Parse throws FormatException on empty or non-numeric text, and then nothing is
        // added.
        int count = int.Parse(itemInputField.text);
        MyPlayer.instance.AddItem(PlayerItemsColection.ItemFoSave(itemId, count), false);
    }

    public void BtnDropAll()
    {
        MyPlayer.instance.DropAll();
    }

    public void BtnRemoveAll()
    {
        MyPlayer.instance.DeleteItems();
    }

    #endregion

    #region SKILL

    void UpdateToggleSkill()
    {
        ToggleSkillFireboll.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Fireboll);
        ToggleSkillHeal.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Heal);
        ToggleSkillSpeed.isOn = MyPlayer.instance.skills.GetSkillActive(SkillsEnum.Speed);
    }

    void UpdateToggleInfinitySkill()
    {
        ToggleInfinitySkill.isOn = InfinitySkill;
    }

    public void ToggleInfinitySkillOnValueChanged()
    {
        InfinitySkill = ToggleInfinitySkill.isOn;
    }

    public void ToggleSkillFirebollOnValueChanged()
    {
        // NewSkill is raised both when the skill is turned on and when it is turned off.
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Fireboll, ToggleSkillFireboll.isOn);
        WorldEvents.NewSkill(SkillsEnum.Fireboll);
    }

    public void ToggleSkillHealOnValueChanged()
    {
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Heal, ToggleSkillHeal.isOn);
        WorldEvents.NewSkill(SkillsEnum.Heal);
    }

    public void ToggleSkillSpeedOnValueChanged()
    {
        MyPlayer.instance.skills.SetSkillActive(SkillsEnum.Speed, ToggleSkillSpeed.isOn);
        WorldEvents.NewSkill(SkillsEnum.Speed);
    }

    public void ResetSkillCD()
    {
        // For each of the three skills, the same pair repeats: read its cooldown length, then
        // write that number as the skill's time through SetSkillTime.
        float CD = 0f;
        SkillsEnum skillName = SkillsEnum.Fireboll;
        CD = MyPlayer.instance.skills.GetSkillCoolDown(skillName);
        MyPlayer.instance.skills.SetSkillTime(skillName, CD);

        skillName = SkillsEnum.Heal;
        CD = MyPlayer.instance.skills.GetSkillCoolDown(skillName);
        MyPlayer.instance.skills.SetSkillTime(skillName, CD);

        skillName = SkillsEnum.Speed;
        CD = MyPlayer.instance.skills.GetSkillCoolDown(skillName);
        MyPlayer.instance.skills.SetSkillTime(skillName, CD);
    }

    #endregion

    #region STAT

    void UpdateSliderStat()
    {
        // Each slider is set to current divided by max for its stat; the matching OnValueChanged
        // method multiplies back by max.
        float val = MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetMaxValue(StatEnum.HP);
        sliderHP.value = val;

        val = MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) / MyPlayer.instance.stats.GetMaxValue(StatEnum.FOOD);
        sliderFood.value = val;

        val = MyPlayer.instance.stats.GetStatValue(StatEnum.ENERGY) / MyPlayer.instance.stats.GetMaxValue(StatEnum.ENERGY);
        sliderEnergy.value = val;
    }
    void UpdateToggleInfinityStat()
    {
        ToggleInfinityStat.isOn = InfinityStat;
    }

    public void ToggleInfinityStatOnValueChanged()
    {
        InfinityStat = ToggleInfinityStat.isOn;
    }

    public void SliderHPOnValueChanged()
    {
        // Turns the slider fraction back into a stat value, e.g. 0.5 with max 200 sets HP to 100.
        float val = sliderHP.value * MyPlayer.instance.stats.GetMaxValue(StatEnum.HP);
        MyPlayer.instance.stats.SetStatValue(StatEnum.HP, val);
    }

    public void SliderFoodOnValueChanged()
    {
        float val = sliderFood.value * MyPlayer.instance.stats.GetMaxValue(StatEnum.FOOD);
        MyPlayer.instance.stats.SetStatValue(StatEnum.FOOD, val);
    }

    public void SliderEnergyOnValueChanged()
    {
        float val = sliderEnergy.value * MyPlayer.instance.stats.GetMaxValue(StatEnum.ENERGY);
        MyPlayer.instance.stats.SetStatValue(StatEnum.ENERGY, val);
    }

    #endregion

    #region GOLD
    void UpdateGold()
    {
        goldInputField.text = Balance.golds.ToString();
    }

    public void BtnSetGold()
    {
        // Non-numeric text throws here, and gold stays unchanged.
        int val = int.Parse(goldInputField.text);
        Balance.golds = val;
    }

    #endregion

    #region BAG

    void UpdateBag()
    {
        bagSizeInputField.text = MyPlayer.instance.bag.size.ToString();
    }

    public void BtnBagSize()
    {
        // The parsed number goes straight to bag.size with no range check in this method.
        int val = int.Parse(bagSizeInputField.text);
        MyPlayer.instance.bag.size = val;
    }

    #endregion

    #region TIME

    void UpdateTime()
    {
        timeInputField.text = TOD_Sky.Instance.Cycle.Hour.ToString();
    }

    public void BtnSetTime()
    {
        // Accepts a comma as decimal mark: "13,5" becomes "13.5" first, which is read in the
        // invariant culture.
        string val = timeInputField.text;
        if(val.Contains(","))
        {
            val = val.Replace(",", ".");
        }
        float hour = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
        TOD_Sky.Instance.Cycle.Hour = hour;
    }

    #endregion

    #region WEATHER

    void UpdateToggleUseCustomWeather()
    {
        ToggleUseCustomWeather.isOn = weatherUpdater.use;
    }

    void UpdateToggleRainNow()
    {
        ToggleRainNow.isOn = weatherUpdater.isRainNow;
    }

    public void ToggleUseCustomWeatherOnValueChanged()
    {
        // Turning custom weather on pushes the rain, weather and cloud choices from the controls
        // at once, so the updater starts from what the panel shows.
        weatherUpdater.use = ToggleUseCustomWeather.isOn;

        if (weatherUpdater.use)
        {
            ToggleRainNowOnValueChanged();
            WeatherDropDownOnValueChanged();
            CloudDropDownOnValueChanged();
        }
    }

    public void ToggleRainNowOnValueChanged()
    {
        weatherUpdater.isRainNow = ToggleRainNow.isOn;
    }

    public void WeatherDropDownOnValueChanged()
    {
        // The dropdown index is used as an index into TOD_Weather.weathers, so the option order
        // must match that array.
        weatherUpdater.Weather = TOD_Weather.weathers[weatherDropDown.value].Weather;
    }

    public void CloudDropDownOnValueChanged()
    {
        // The index is shifted by one: option 0 selects enum value 1, and option 2 selects value
        // 3.
        weatherUpdater.Clouds = (TOD_CloudType)(cloudDropDown.value + 1);
    }

    #endregion

    #region CONSOLE
    void UpdateToggleConsole()
    {
        // The toggle mirrors activeSelf, the object's own active flag, regardless of its parents.
        ToggleUseConsole.isOn = consoleObj.activeSelf;
    }

    public void ToggleConsoleOnValueChanged()
    {
        consoleObj.SetActive(ToggleUseConsole.isOn);
    }

    #endregion

    #region FPS

    void UpdateToggleFPS()
    {
        ToggleUseFPS.isOn = fpsObj.activeSelf;
    }

    public void ToggleFPSOnValueChanged()
    {
        fpsObj.SetActive(ToggleUseFPS.isOn);
    }

    #endregion

    #region PUSH

    public void TestPush()
    {
        // The id is random in 1 to int.MaxValue - 1, because the int overload of Random.Range
        // excludes its upper bound.
        NewPushController.ScheduleLocalNotification(Random.Range(1, int.MaxValue), "title", "message", 10, 0);
    }

    public void TestAppMetric()
    {
        MyAppMetrica.LogEvent("SAVAGE 2 TEST");
    }
    #endregion
}
