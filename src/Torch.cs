/*
 * Flickers the torch light by sampling the curve with a timer that loops over each second. It
 * takes one point of torch durability every third full second while the light is lit, and keeps
 * the parent's third child active.
 */
using UnityEngine;

public class Torch : MonoBehaviour {
    private Light point;
    private GameObject ps;
    public AnimationCurve ac;
    private float timer;
    private int counter;
    public AverageFPS AFPS;
    public TOD_Weather weather;

    void Start()
    {
        point = GetComponent<Light>();
        ps = transform.parent.GetChild(2).gameObject;
    }

    void FixedUpdate()
    {
        if (!ps.activeSelf)
            ps.SetActive(true);
        timer += Time.deltaTime;
        if(timer >= 1)
        {
            counter++;
            if (counter >= 3 && point.intensity > 0)
            {
                counter = 0;
                MyPlayer.instance.UpdateDurabilityTorch(-1);
            }
            timer = 0;
        }
        point.intensity = ac.Evaluate(timer);
    }
}
