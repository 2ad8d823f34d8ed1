/*
 * Overrides the entry hook with an empty body, so entering leaves the sky unchanged. Leaving still
 * runs the base OutWater.
 */
using UnityEngine;

public class UnderLakeWater : UnderWater
{

    public override void InWater()
    {

    }

}
