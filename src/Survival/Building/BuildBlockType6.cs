/*
 * Free-placed pieces: the preview follows the raw aim point with no snapping and needs clear space
 * plus a support below that is not a roof, stairs, wall or interior piece.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType6 : BuildBlock
	{
        string[] NotBuildOn = new string[] { "Roof", "Stairs", "Wall", "Interior"};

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
            
            int buildHeight = CheckDown(NotBuildOn);
            passed &= buildHeight > 0;

            return passed;
        }
    }
}
