/*
 * Keeps a rain emitter above and behind the player and eases its rate, sound volume and fog range
 * toward target values. Intensity is the target, and intensity is the current value. Each step the
 * current value moves toward the target by a fifth of the frame time, and it drops to zero under a
 * roof. When rain starts, a coroutine checks once a second for cover above the player.
 */
using UnityEngine;
using System.Collections;

public class RainController : MonoBehaviour {
    private const float IntensityMax = 2000;
    [Range(0, IntensityMax)]
    public float Intensity;
    public Transform Player;
    public AverageFPS AFPS;
    public MySound sndRain;
    [HideInInspector]
    public float intensity;

    private ParticleSystem ps;

    public float FogRange;
    private bool roof;
    private bool rain;
    private float ChechRoofDist = 15.5f;

	void Start () {
        ps = transform.GetChild(0).GetComponent<ParticleSystem>();
        FogRange = 1;
        AFPS.RangeFog = 1;
    }

    void FixedUpdate()
    {
        // With 0.02 s steps this moves 0.4% of the gap each step, e.g. 8 units from 0 toward 2000.
        intensity = roof ? 0 : Mathf.Lerp(intensity, Intensity, Time.deltaTime / 5);
        if (MyGameManager.fog)
        {
            AFPS.RangeFog = Mathf.Lerp(AFPS.RangeFog, FogRange, Time.deltaTime / 5);
            AFPS.UpdateFog();
        }
        // The emitter sits 10 units up and 5 behind the player and turns only with the player's
        // yaw.
        transform.position = Player.position + new Vector3(0, 10, 0) + Player.forward * -5;
        transform.rotation = Quaternion.Euler(0, Player.eulerAngles.y, 0);
        var emission = ps.emission;

        {
            if (intensity > 10)
            {
                // Volume follows intensity as a share of the max, e.g. 1000 gives 0.5 before the
                // global volume is applied.
                sndRain.localVolume = 1 * (intensity / IntensityMax);
                sndRain.audio.volume = MySound.volume * sndRain.localVolume;
                emission.rate = intensity;
                if (!rain && !roof)
                {
                    sndRain.play(0);
                    rain = true;
                    StartCoroutine(RoofCheck());
                }
            }
            else
            {
                // Stopping is skipped while under a roof, so the roof check keeps running and can
                // notice when cover is left.
                if (rain && !roof)
                {
                    sndRain.localVolume = 0;
                    sndRain.stop();
                    rain = false;
                    StopAllCoroutines();
                }
                emission.rate = 0;
            }
        }

    }
    
    IEnumerator RoofCheck()
    {
        while (true)
        {
            roof = Physics.Raycast(Player.position, Vector3.up, ChechRoofDist);
           yield return new WaitForSeconds(1);
        }
    }
}
