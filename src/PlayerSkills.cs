/*
 * Stores a fixed array of three skill records, indexed directly by the numeric value of
 * SkillsEnum, with a getter and setter for each field of one skill. The constructor gives every
 * record the PlayerSkill field defaults, then overrides the energy costs and the fireball power.
 * Load replaces the whole array with a saved one.
 */
using UnityEngine;

public class PlayerSkills {

    private const int SKILL_COUNT = 3;

    /// <summary>
    /// Each slot is reached by casting the enum to int, so only enum values 0 to 2 map to a record;
    /// a larger value throws when used as an array index.
    /// </summary>
    public PlayerSkill[] skills = new PlayerSkill[SKILL_COUNT];

    public PlayerSkills() {
        skills = new PlayerSkill[SKILL_COUNT];
        for (var i = 0; i < skills.Length; i++) {
            skills[i] = new PlayerSkill();
        }

        SetSkillEnergy(SkillsEnum.Speed, 50);
        SetSkillEnergy(SkillsEnum.Heal, 100);
        SetSkillEnergy(SkillsEnum.Fireboll, 150);

        SetSkillPower(SkillsEnum.Fireboll, 100);
    }

    public void Load(PlayerSkill[] loadSkills) {
        // The array reference is taken as it is, so its length becomes what GetSkillAll reports
        // and what GetSkill may index.
        skills = loadSkills;
    }
    
    public PlayerSkill GetSkill(SkillsEnum skill) {
        var index = (int)skill;
        return skills[index];
    }

    public bool GetSkillActive(SkillsEnum skill) {
        return GetSkill(skill).active;
    }

    public void SetSkillActive(SkillsEnum skill, bool value) {
        GetSkill(skill).active = value;
    }

    public bool GetSkillEnabled(SkillsEnum skill) {
        return GetSkill(skill).enabled;
    }

    public void SetSkillEnabled(SkillsEnum skill, bool value) {
          GetSkill(skill).enabled = value;
    }

    public float GetSkillPower(SkillsEnum skill) {
        return GetSkill(skill).power;
    }

    public void SetSkillPower(SkillsEnum skill, float value) {
        GetSkill(skill).power = value;
    }

    public float GetSkillEnergy(SkillsEnum skill) {
        return GetSkill(skill).energy;
    }

    public void SetSkillEnergy(SkillsEnum skill, float value) {
        GetSkill(skill).energy = value;
    }

    public float GetSkillCoolDown(SkillsEnum skill) {
        return GetSkill(skill).coolDown;
    }

    public float GetSkillTime(SkillsEnum skill) {
        return GetSkill(skill).time;
    }

    public void SetSkillTime(SkillsEnum skill, float value) {
        GetSkill(skill).time = value;
    }

    public void ResetSkillTime(SkillsEnum skill) {
        // Restarting the timer sets time back to the full cooldown; with the default cooldown of
        // 20, time becomes 20.
        GetSkill(skill).time = GetSkillCoolDown(skill);
    }

    public int GetSkillAll() {
        return skills.Length;
    }

    /// <summary>
    /// Counts the skills whose active flag is set, giving a value from 0 up to the array length.
    /// </summary>
    public int GetSkillActive() {
        var count = 0;
        foreach (var skill in skills) {
            if(skill.active)
                count++;
        }

        return count;
    }
}

[System.Serializable]
public class PlayerSkill {

    public bool active;
    public bool enabled;

    public float power = 20;
    public float energy = 20;
    public float coolDown = 20;
    public float time = 20;
}
