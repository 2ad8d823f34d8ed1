/*
 * Pulses the img overlay harder the lower the player's HP: range = 1 - HP / MAX_HP scales every
 * channel including alpha, so at 25 of 100 HP alpha swings between 0.75 and 0, and at full HP it
 * stays 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.LowHP
{
    public class PanelLowHP : MonoBehaviour
    {
        private const float TIME = 1f;

        private static Color HIDE_COLOR = new Color(1f, 1f, 1f, 0f);

        private static Color SHOW_COLOR = new Color(1f, 1f, 1f, 1f);

        public Image img;

        private float range;

        private float time;

        private bool show = true;

        private void Update()
        {
            range = 1f - MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
            time += Time.deltaTime;
            if (time > TIME)
            {
                time = 0f;
                // Each TIME seconds the fade reverses direction, giving one full pulse every two
                // seconds.
                show = !show;
            }
            if (show)
            {
                img.color = Color.Lerp(SHOW_COLOR * range, HIDE_COLOR * range, time / TIME);
            }
            else
            {
                img.color = Color.Lerp(HIDE_COLOR * range, SHOW_COLOR * range, time / TIME);
            }
        }
    }
}
