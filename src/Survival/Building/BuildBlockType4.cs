/*
 * Roofs extend from the block they are aimed at in the same way as floors, one roof size along the
 * dominant axis. Next to another roof they stay at that roof's height; otherwise they sit on top
 * of the attached block. Open air below is allowed, but roofs and stairs underneath are not.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType4 : BuildBlock
	{
        string[] NotBuildOn = new string[] { "Roof", "Stairs"};

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                Vector3 rPos = clickObject.GetRealPosition();
                Vector3 newPos = clickObject.GetPosition();

                Vector3 difPos = (Pos - rPos).normalized;
                difPos = FindMaxValue(difPos);

                difPos.x = difPos.x * blockSize.x;
                difPos.z = difPos.z * blockSize.z;
                // Example: aimed at a roof at y = 3, the new roof stays at y = 3; aimed at a wall
                // of height 2.5 at y = 1, it goes to y = 3.5.
                difPos.y = clickObject.name.Contains("Roof") ? 0 : clickObject.blockSize.y;

                if (clickObject.name.Contains("Floor"))
                {
                    difPos.y -= clickObject.blockSize.y / 2;
                }

                newPos.x += difPos.x;
                newPos.z += difPos.z;
                newPos.y = difPos.y + rPos.y;

                isInvalidPos = false;
                return newPos;
            }
            isInvalidPos = true;
            return Pos;
        }

        protected override bool Checks()
        {
            bool passed = !CheckCollision();

            int buildHeight = CheckDown(NotBuildOn);
            passed &= buildHeight >= 0;

            return passed;
        }
    }
}
