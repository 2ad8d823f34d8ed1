/*
 * Each physics step applies per-second rates scaled by the step time, skipped while in a menu. HP
 * regenerates while food is above zero and falls at HungryPerSec once it is empty. Energy
 * recovers, and food drains 1.5 times faster while running and moving, e.g. -0.33 becomes -0.495
 * per second.
 */
using UnityEngine;

public class StatsCounter : MonoBehaviour
{
    public float HealthPerSec;
    public float EnergyPerSec = 0.33f;
    public float FoodPerSec = -0.33f;
    public float HungryPerSec = -1f;

    void FixedUpdate()
    {
        if (MyPlayer.instance.inMenu) return;
        if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) > 0)
            MyPlayer.instance.AddHP(HealthPerSec * Time.fixedDeltaTime);
        else
            MyPlayer.instance.AddHP(HungryPerSec * Time.deltaTime);
        MyPlayer.instance.AddEnergy(EnergyPerSec * Time.fixedDeltaTime);
        float foodFactor = UserControlPerson.instance.isRunning ? 1.5f : 1f;
        foodFactor = UserControlPerson.instance.isMovig ? foodFactor : 1f;
        MyPlayer.instance.AddFood((FoodPerSec * Time.fixedDeltaTime) * foodFactor);
    }
}
