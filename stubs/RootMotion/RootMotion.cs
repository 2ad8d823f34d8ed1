// Stand-in for RootMotion's Final IK (RootMotion.FinalIK: Grounder, Grounding) and its camera
// controller (RootMotion.CameraController): plain stand-ins that solve no IK; the camera keeps to its
// target and does not turn on its own.
// The grounder walks its two legs in turn by the distance its object moves over the ground, so each
// leg's OnGrounded (1: foot down, 0: foot up) falls as that foot lifts.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class Grounding
    {
        public Leg[] legs = { new Leg(), new Leg() };

        [Serializable]
        public class Leg
        {
            /// <summary>How firmly the foot is on the ground: 1 planted, 0 lifted.</summary>
            public float OnGrounded = 1f;
        }
    }

    public class Grounder : MonoBehaviour
    {
        public Grounding solver = new Grounding();

        /// <summary>Metres that one step carries the body forward.</summary>
        public float stepLength = 0.7f;

        Vector3 lastPosition;
        bool hasLast;
        float phase;

        // A copy made by Instantiate gets legs of its own.
        void Awake() => solver = new Grounding();

        void LateUpdate()
        {
            Vector3 p = transform.position;
            if (hasLast)
            {
                Vector3 moved = p - lastPosition;
                moved.y = 0;
                phase += moved.magnitude / stepLength * (float)Math.PI;
            }
            lastPosition = p;
            hasLast = true;
            for (int i = 0; i < solver.legs.Length; i++)
                solver.legs[i].OnGrounded = 0.5f + 0.5f * (float)Math.Cos(phase + i * Math.PI);
        }
    }
}

namespace RootMotion
{
    /// <summary>An orbit camera's angles: x turns about the up axis, y tilts, both in degrees.</summary>
    public class CameraController : MonoBehaviour
    {
        public float x, y;

        /// <summary>What the camera keeps to.</summary>
        public Transform target;

        void LateUpdate()
        {
            if (target != null) transform.position = target.position;
        }

        /// <summary>Takes the angles from where the camera now points.</summary>
        public void UpdateValue()
        {
            Vector3 e = transform.eulerAngles;
            x = e.y;
            y = e.x > 180f ? e.x - 360f : e.x;
        }
    }
}
