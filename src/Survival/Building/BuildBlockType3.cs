/*
 * Floors extend outward from the block they are aimed at by one floor size along the dominant
 * axis, at the top surface of that block. The horizontal base comes from the attached block's
 * GetPosition, so a wall passes on the position of the block it stands on.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType3 : BuildBlock
	{
        string[] NotBuildOn = new string[] { "Roof", "Interior"};

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        /// <summary>
        /// Example: a foundation at the origin with size (4, 1, 4), a floor of size (4, 0.2, 4) and
        /// an aim direction of (0.1, 0.05, -0.9) gives (0, 0.9, -4). An upward aim zeroes x and z
        /// and keeps the floor over the base.
        /// </summary>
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
                difPos.y = clickObject.blockSize.y - blockSize.y / 2;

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
            // Zero or more accepts open air below; only a Roof or Interior piece underneath fails.
            passed &= buildHeight >= 0;

            return passed;
        }
    }
}
