/*
 * Shows or hides a set of fire objects and, while lit, drives a light's intensity from a curve
 * sampled over a repeating one-second cycle.
 */
using UnityEngine;

namespace Survival.Building
{
    public class FireObject : MonoBehaviour
	{
        public GameObject[] fires;
        public AnimationCurve ac;
        public Light point;
        public int intensity = 2;

        float timer;
        bool isEnable;

        /// <summary>
        /// Hides the fires at start unless SetFireActive(true) has already run.
        /// </summary>
        void Start()
        {
            if (!isEnable)
            {
                SetFireActive(false);
            }
        }

        public void SetFireActive(bool active)
        {
            isEnable = active;
            SetArrayActive(isEnable);
        }

        private void SetArrayActive(bool active)
        {
            foreach (GameObject g in fires)
            {
                g.SetActive(active);
            }
        }

        void FixedUpdate()
        {
            if (!isEnable)
            {
                return;
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, and the timer wraps back
            // to 0 once it reaches 1.
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                timer = 0;
            }

            // Example: a curve value of 0.5 with intensity 2 gives a light intensity of 1.
            point.intensity = ac.Evaluate(timer) * intensity;
        }
    }
}
