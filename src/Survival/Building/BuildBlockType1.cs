/*
 * Walls and other type 1 pieces attach to the edge of the block they are aimed at, or stack on top
 * of another wall. GetCellPos picks the nearest horizontal side from the direction between the
 * attached block and the aim point, turns the wall to face that side and places it half a block
 * out from the centre. Placement fails next to roofs or interior pieces, and wherever
 * CheckCollision finds an obstacle.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType1 : BuildBlock
	{
        public WallBeam LeftBeam;
        public WallBeam RightBeam;

        /// <summary>
        /// Side used when the aim direction has no larger x and no z; it starts at +1.
        /// </summary>
        float oldPossZ = 1;

        /// <summary>
        /// Beams on both ends are refreshed when the wall becomes a finished building.
        /// </summary>
        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            if (LeftBeam)
            {
                LeftBeam.UpdateBeam();
            }
            if (RightBeam)
            {
                RightBeam.UpdateBeam();
            }
        }

        /// <summary>
        /// Example: a foundation at the origin with size (4, 1, 4) and an aim direction of (0.9, 0,
        /// 0.2) gives side (1, 0, 0), rotation 180 and position (2, 1, 0). Without an attached
        /// block, the point is returned and marked invalid.
        /// </summary>
        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                Vector3 newPos = (Pos - clickObject.GetRealPosition()).normalized;

                if (clickObject.buildType == 1)
                {
                    if (autorotat)
                    {
                        // A stacked wall copies the lower wall's rotation and sits one wall height
                        // above it.
                        transform.rotation = clickObject.GetRotation();
                    }
                    newPos = clickObject.GetRealPosition();
                    newPos.y += clickObject.blockSize.y;
                }
                else
                {
                    //position config
                    newPos = FindMaxValue(newPos);

                    if (autorotat)
                    {
                        //rotation config
                        if (newPos.z != 0)
                        {
                            // z = +1 gives 90 degrees and z = -1 gives -90; x = +1 gives 180 and x
                            // = -1 gives 0.
                            transform.rotation = Quaternion.Euler(0, 90 * newPos.z, 0);
                        }
                        else if (newPos.x != 0)
                        {
                            transform.rotation = Quaternion.Euler(0, 90 + 90 * newPos.x, 0);
                        }
                    }

                    newPos.x = newPos.x * clickObject.blockSize.x / 2;
                    newPos.y = clickObject.blockSize.y;
                    newPos.z = newPos.z * clickObject.blockSize.z / 2;

                    if (clickObject.name.Contains("Stairs"))
                    {
                        // Next to stairs, the wall stays at the stairs' own base height.
                        newPos.y = 0;
                    }
                    if (clickObject.name.Contains("Floor"))
                    {
                        newPos.y -= clickObject.blockSize.y / 2;
                    }

                    newPos += clickObject.GetRealPosition();
                }

                isInvalidPos = false;
                return newPos;
            }
            isInvalidPos = true;
            return Pos;
        }

        /// <summary>
        /// Horizontal-only version: y is cleared first, x wins only when it is strictly larger than
        /// |z|, and ties go to z. When x and z are both zero, the last z side is reused, so a
        /// vertical aim keeps the wall on its previous side.
        /// </summary>
        public override Vector3 FindMaxValue(Vector3 newPos)
        {
            newPos.y = 0;
            if (Mathf.Abs(newPos.x) > Mathf.Abs(newPos.y)
                && Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else
            {
                if (newPos.z != 0)
                {
                    newPos.z = newPos.z / Mathf.Abs(newPos.z);
                    oldPossZ = newPos.z;
                }
                else
                {
                    newPos.z = oldPossZ;
                }
                newPos.x = newPos.y = 0;
            }
            return newPos;
        }

        /// <summary>
        /// Without an attached block, only the overlap test applies.
        /// </summary>
        protected override bool Checks()
        {
            bool passed = !CheckCollision();

            if (clickObject)
            {
                if (clickObject.buildType == 4 || clickObject.name.Contains("Interior"))
                {
                    passed = false;
                }
            }

            return passed;
        }
    }
}
