/*
 * Free-placed pieces that must back onto a wall: no snapping, clear space, and the backward ray
 * through the block must hit something whose name contains "Wall".
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType7 : BuildBlock
	{
        string[] NotBuildOn = new string[] { "Wall"};

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            return Pos;
        }

        protected override bool Checks()
        {
            bool passed = !CheckCollision();

            int buildHeight = CheckBack(NotBuildOn);
            passed &= buildHeight < 0;

            return passed;
        }
    }
}
