/*
 * Keeps the player's stats in a flat float array indexed by StatEnum. It starts from fixed
 * defaults and fills current HP, food and energy up to their maximums. Reads of attack, attack
 * speed, range and walk speed are floored at their defaults, and GetMaxValue maps each current
 * resource to its maximum stat.
 */
using System;
using UnityEngine;
public class PlayerStats {

    public static float STAT_DEFAULT = 1000;
    public static float DEFAULT_ATTACK_ALT = 1f;
    public static float DEFAULT_ATTACK = 5f;
    public static float DEFAULT_ATTACK_SPEED = 1300;
    public static float DEFAULT_ATTACK_RANGE = 30;
    public static float DEFAULT_SPEED_WALK = 20;

    private const int STAT_COUNT = 13;
    /// <summary>
    /// Sized 13, so every StatEnum value used as an index must be below 13.
    /// </summary>
    public float[] stats;

    public PlayerStats() {
        stats = new float[STAT_COUNT];

        SetDefault();

        // SetDefault has to run first, because the current values are copied from the maximums it
        // has just set to 1000.
        SetStatValue(StatEnum.HP, GetStatValue(StatEnum.MAX_HP));
        SetStatValue(StatEnum.FOOD, GetStatValue(StatEnum.MAX_FOOD));
        SetStatValue(StatEnum.ENERGY, GetStatValue(StatEnum.MAX_ENERGY));
    }

    public void SetDefault() {
        SetStatValue(StatEnum.MAX_HP, STAT_DEFAULT);
        SetStatValue(StatEnum.MAX_FOOD, STAT_DEFAULT);
        SetStatValue(StatEnum.MAX_ENERGY, STAT_DEFAULT);

        SetStatValue(StatEnum.ATTACK, DEFAULT_ATTACK);
        SetStatValue(StatEnum.ATTACK_ALT, DEFAULT_ATTACK_ALT);
        SetStatValue(StatEnum.ATTACK_SPEED, DEFAULT_ATTACK_SPEED);
        SetStatValue(StatEnum.ATTACK_RANGE, DEFAULT_ATTACK_RANGE);
        SetStatValue(StatEnum.SPEED_WALK, DEFAULT_SPEED_WALK);
        SetStatValue(StatEnum.DEFENSE, 0);
    }

    public float GetMaxValue(StatEnum stat) {
        switch (stat) {
            case StatEnum.HP:
                return GetStatValue(StatEnum.MAX_HP);
            case StatEnum.FOOD:
                return GetStatValue(StatEnum.MAX_FOOD);
            case StatEnum.ENERGY:
                return GetStatValue(StatEnum.MAX_ENERGY);

        }

        // Stats without a paired maximum fall back to STAT_DEFAULT, which is 1000.
        return STAT_DEFAULT;
    }

    public float GetStatValue(StatEnum stat) {
        var index = (int)stat;
        var value = stats[index];

        // Floors stored values on read: a stored ATTACK of 2 reads as 5, while 12 reads as 12.
        // Other stats, such as DEFENSE, are returned unchanged.
        switch (stat) {
            case StatEnum.ATTACK:
                return Math.Max(DEFAULT_ATTACK, value);
            case StatEnum.ATTACK_ALT:
                return Math.Max(DEFAULT_ATTACK_ALT, value);
            case StatEnum.ATTACK_SPEED:
                return Math.Max(DEFAULT_ATTACK_SPEED, value);
            case StatEnum.ATTACK_RANGE:
                 return Math.Max(DEFAULT_ATTACK_RANGE, value);
            case StatEnum.SPEED_WALK:
                return Math.Max(DEFAULT_SPEED_WALK, value);
        }

        return value;
    }

    /// <summary>
    /// Writes the raw value with no floor or cap, so the floor only ever applies when reading.
    /// </summary>
    public void SetStatValue(StatEnum stat, float value) {
        var index = (int)stat;
        stats[index] = value;
    }
}
