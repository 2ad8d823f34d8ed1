/*
 * Drives three skill buttons from the per-skill timers stored in MyPlayer.instance.skills. A click
 * checks that the skill is enabled and that energy covers its cost; the Use method then applies
 * the effect, zeroes the timer and disables the skill. Update advances the timer of each disabled
 * skill by frame time, draws the remaining cooldown on the button image, and re-enables the skill
 * once the timer reaches its cooldown. Button slot i is read through (int)SkillsEnum, so the
 * ButtonSkill order must follow the enum order. Load redraws the buttons from saved timers, and
 * EventNewSkill toggles a button's overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;




public class SkillsController : MonoBehaviour
{
	/// <summary>
	/// Each button needs child 0 with an Image, used as the cooldown fill, and child 1, used as the
	/// overlay shown while the skill is not active.
	/// </summary>
	public GameObject[] ButtonSkill;
    private Image[] imgSkill;
    private Transform[] imgSkillActive;
    private bool speedUp;
    public GameObject FirebollObject;
    private Fireboll fireboll;
    private bool castFB;
    /// <summary>
    /// Shared material that is tinted toward red while a fireball charges and set back to white on
    /// launch.
    /// </summary>
    public Material handsF;

    

    void Start()
    {
        // Reset at start so that a tint left from an earlier charge does not carry over.
        handsF.color = Color.white;
        fireboll = FirebollObject.GetComponent<Fireboll>();
        SetImgSkill();

        Events.instance.AddListener<EventNewSkill>(ActionNewSkill);
    }

    private void SetImgSkill()
    {
        // Runs only once; the guard lets both Start and Load call it, whichever comes first.
        if (imgSkill != null)
            return;
        imgSkill = new Image[ButtonSkill.Length];
        imgSkillActive = new Transform[ButtonSkill.Length];
        for(int i = 0; i < ButtonSkill.Length; i++){
            Transform skill = ButtonSkill[i].transform.GetChild(0);
            if (skill != null){
                imgSkill[i] = skill.GetComponent<Image>();
            }
            imgSkillActive[i] = ButtonSkill[i].transform.GetChild(1);
        }
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventNewSkill>(ActionNewSkill);
    }

    void ActionNewSkill(EventNewSkill res)
    {
        // OpenMap returns early; every other skill is cast to an int and used directly as an index
        // into the overlay array.
        if (res.skill == SkillsEnum.OpenMap)
            return;
        var index = (int)res.skill;
        bool active = MyPlayer.instance.skills.GetSkillActive(res.skill);
        imgSkillActive[index].gameObject.SetActive(!active);
    }
    /// <summary>
    /// Restores the buttons from saved skill state. Active skills get an empty fill and a hidden
    /// overlay. Inactive ones show the overlay and a fill taken from their stored timer, e.g. time
    /// 3 of cooldown 12 gives a fill of 0.75.
    /// </summary>
    public void Load()
    {
        SetImgSkill();
        for (int i = 0; i < ButtonSkill.Length; i++)
        {
            var active = MyPlayer.instance.skills.GetSkillActive((SkillsEnum)i);
            imgSkillActive[i].gameObject.SetActive(!active);
            if (active)
                imgSkill[i].fillAmount = 0;
            else
            {
                float time = MyPlayer.instance.skills.skills[i].time;
                float cool = MyPlayer.instance.skills.skills[i].coolDown;
                imgSkill[i].fillAmount = 1f - (time / cool);
            }

        } 
    }
    // Update is called once per frame
    void Update()
    {
        // Each block runs only while its skill is disabled, that is, while it cools down. The fill
        // falls from 1 to 0 as time goes from 0 to cool.
        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Heal))
        {
            float time = MyPlayer.instance.skills.GetSkillTime(SkillsEnum.Heal);
            float cool = MyPlayer.instance.skills.GetSkillCoolDown(SkillsEnum.Heal);
            var img = GetImgSkill(SkillsEnum.Heal);
            if (time < cool)
            {
                img.fillAmount = 1f - (time / cool);
                time += Time.deltaTime;
                MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Heal, time);
                if (PanelAdmin.instance.InfinitySkill)
                    MyPlayer.instance.skills.ResetSkillTime(SkillsEnum.Heal);
            }
            else
            {
                MyPlayer.instance.skills.SetSkillEnabled(SkillsEnum.Heal, true);
                img.fillAmount = 0;
                
            }
        }

        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Speed))
        {
            float time = MyPlayer.instance.skills.GetSkillTime(SkillsEnum.Speed);
            float cool = MyPlayer.instance.skills.GetSkillCoolDown(SkillsEnum.Speed);
            var img = GetImgSkill(SkillsEnum.Speed);
            if (time < cool)
            {
                img.fillAmount = 1f - (time / cool);
                time += Time.deltaTime;
                MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Speed, time);
                // The boost lasts half the cooldown: with cool 20 the speed stays at 2 until time
                // passes 10, then drops back to 1 while the rest of the cooldown runs.
                if (time > cool / 2 && speedUp)
                {
                    speedUp = false;
                    UserControlPerson.instance.speed = 1f;
                    if (PanelAdmin.instance.InfinitySkill)
                        MyPlayer.instance.skills.ResetSkillTime(SkillsEnum.Speed);
                }
            }
            else
            {
                MyPlayer.instance.skills.SetSkillEnabled(SkillsEnum.Speed, true);
                img.fillAmount = 0;
            }
        }

        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Fireboll))
        {
            float time = MyPlayer.instance.skills.GetSkillTime(SkillsEnum.Fireboll);
            float cool = MyPlayer.instance.skills.GetSkillCoolDown(SkillsEnum.Fireboll);
            var img = GetImgSkill(SkillsEnum.Fireboll);
            if (time < cool)
            {
                img.fillAmount = 1f - (time / cool);
                time += Time.deltaTime;
                MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Fireboll, time);

                // The first second of the Fireboll timer is the charge phase started by
                // UseFireboll: the hands redden, and slow motion and the aim circle stay on.
                if (castFB)
                    handsF.color = Color.Lerp(handsF.color, Color.red, Time.deltaTime * 0.5f);
                // After one second the fireball is placed at the hand position and turned along
                // the camera's view. Energy is spent here rather than at the click, and power is
                // twice the skill's power value.
                if (castFB && time >= 1)
                {
                    MApplication.instance.SlowMo = false;
                    castFB = false;
                    WorldEvents.ShowAimCircle(false);
                    FirebollObject.transform.position = UserControlPerson.instance.GetFireBallPos();
                    FirebollObject.transform.rotation = Camera.main.transform.rotation;
                    FirebollObject.SetActive(true);
                    MyPlayer.instance.AddEnergy(-MyPlayer.instance.skills.GetSkillEnergy(SkillsEnum.Fireboll));
                    fireboll.power = MyPlayer.instance.skills.GetSkillPower(SkillsEnum.Fireboll) * 2;

                    UserControlPerson.instance.SetCraft(false);
                    handsF.color = Color.white;

                    if (PanelAdmin.instance.InfinitySkill)
                        MyPlayer.instance.skills.ResetSkillTime(SkillsEnum.Fireboll);
                }
            }
            else
            {
                MyPlayer.instance.skills.SetSkillEnabled(SkillsEnum.Fireboll, true);
                img.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// buttonIndex is the button's own index: 0 is the fireball, 1 heal and 2 speed. Energy is only
    /// compared with the cost here; Heal and Speed deduct it at once, Fireboll at launch.
    /// </summary>
    public void SkillButtonClick (int buttonIndex)
    {
        float energy = MyPlayer.instance.stats.GetStatValue(StatEnum.ENERGY);
        switch (buttonIndex)
        {
            case 0:
                if (MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Fireboll) && energy >= MyPlayer.instance.skills.GetSkillEnergy(SkillsEnum.Fireboll))
                    UseFireboll();
                break;
            case 1:
                if (MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Heal) && energy >= MyPlayer.instance.skills.GetSkillEnergy(SkillsEnum.Heal))
                    UseHeal();
                break;
            case 2:
                if (MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Speed) && energy >= MyPlayer.instance.skills.GetSkillEnergy(SkillsEnum.Speed))
                    UseSpeed();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Refills HP by the full max value, then starts the Heal cooldown by zeroing its timer and
    /// disabling the skill, which hands it over to Update.
    /// </summary>
    void UseHeal()
    {
        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Heal))
            return;
        WorldEvents.UseSkill(SkillsEnum.Heal);
        PlayerSkill skill = MyPlayer.instance.skills.GetSkill(SkillsEnum.Heal);
        MyPlayer.instance.AddEnergy(-skill.energy);
        float maxHp = MyPlayer.instance.stats.GetMaxValue(StatEnum.HP);
        MyPlayer.instance.AddHP(maxHp);
        MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Heal,0);
        skill.enabled = false;
        
    }

    /// <summary>
    /// Starts only the charge phase; the fireball is launched in Update once the timer reaches one
    /// second.
    /// </summary>
    void UseFireboll()
    {
        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Fireboll))
            return;
        MApplication.instance.SlowMo = true;
        WorldEvents.UseSkill(SkillsEnum.Fireboll);
        PlayerSkill skill = MyPlayer.instance.skills.GetSkill(SkillsEnum.Fireboll);
        castFB = true;
        UserControlPerson.instance.SetCraft(true);
        MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Fireboll, 0);
        skill.enabled = false;
        WorldEvents.ShowAimCircle(true);
    }

    /// <summary>
    /// Doubles movement speed. Update sets it back to 1 once half the cooldown has passed, using
    /// speedUp to do it only once.
    /// </summary>
    void UseSpeed()
    {
        if (!MyPlayer.instance.skills.GetSkillEnabled(SkillsEnum.Speed))
            return;
        WorldEvents.UseSkill(SkillsEnum.Speed);
        PlayerSkill skill = MyPlayer.instance.skills.GetSkill(SkillsEnum.Speed);
        MyPlayer.instance.AddEnergy(-skill.energy);
        UserControlPerson.instance.speed = 2f;
        MyPlayer.instance.skills.SetSkillTime(SkillsEnum.Speed, 0);
        speedUp = true;
        skill.enabled = false;
    }

    private Image GetImgSkill(SkillsEnum skill)
    {
        return imgSkill[(int)skill];
    }
}

/// <summary>
/// Serializable pair of a skill id and its level.
/// </summary>
[System.Serializable]
public class SkillsTemplate
{
    public byte skillId;
    public float skillLevel;

    public SkillsTemplate(byte id, float level)
    {
        skillId = id;
        skillLevel = level;
    }
}
