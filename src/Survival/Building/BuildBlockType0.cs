/*
 * Ground-level pieces such as foundations and stairs. The preview snaps to a grid the size of its
 * own collider box and needs clear space plus a support below that is not a roof, stairs or
 * interior piece.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType0 : BuildBlock
	{
        string[] NotBuildOn = new string[] { "Roof", "Stairs", "Interior" };

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        protected override bool Checks()
        {
            bool passed = !CheckCollision();

            int buildHeight = CheckDown(NotBuildOn);
            // Greater than zero requires an unblocked hit below, so open air fails.
            passed &= buildHeight > 0;

            return passed;
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            Vector3 newPos = Pos;

            // Casting to int truncates toward zero: with size 3, x = 4.5 gives 3 and x = -4.5
            // gives -3.
            newPos.x = blockSize.x * (int)(newPos.x / blockSize.x);
            // Adding half the height rounds y to the nearest level for positive values.
            newPos.y = blockSize.y * (int)((newPos.y + blockSize.y / 2) / blockSize.y);
            newPos.z = blockSize.z * (int)(newPos.z / blockSize.z);

            if (clickObject && clickObject.name.Contains("Floor"))
            {
                newPos.y -= clickObject.blockSize.y / 2;
            }

            return newPos;
        }
    }
}
