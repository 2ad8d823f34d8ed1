/*
 * Windows and doors sit exactly on the wall they are aimed at, copying its position and rotation,
 * and are valid only on a wall made for them.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType2 : BuildBlock
    {
        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        /// <summary>
        /// Does nothing, so this call never switches trigger colliders on windows and doors.
        /// </summary>
        public override void SetTriggerEnable(bool enable)
        {
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                transform.rotation = clickObject.GetRotation();
                isInvalidPos = false;
                return clickObject.GetRealPosition();
            }
            isInvalidPos = true;
            return Pos;
        }

        protected override bool Checks()
        {
            if (clickObject)
            {
                // Window is tested before Door, so a name containing both is treated as a window;
                // with no attached block the check fails.
                if (name.Contains("Window"))
                {
                    return clickObject.name.Contains("WallWindow");
                }
                else if (name.Contains("Door"))
                {
                    return clickObject.name.Contains("WallDoor");
                }
            }
            return false;
        }
    }
}
