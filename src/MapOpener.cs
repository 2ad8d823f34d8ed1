/*
 * Each time the object is enabled, refreshes the map panel. It runs the altar activation, turns
 * the player marker to the real player's heading, and shows or hides the bed and grave markers.
 */
using UnityEngine;

public class MapOpener : MonoBehaviour
{
    public PanelMap panelMap;

    void OnEnable()
    {
        panelMap.AltarActivation();

        // The map's Z rotation is 360 minus the world yaw, so a yaw of 90 gives 270.
        panelMap.MapPlayer.localEulerAngles = new Vector3(0, 0, 360f - panelMap.RealPlayer.eulerAngles.y);

        // A zero vector means no position is set.
        if (MyPlayer.instance.bedPosition != Vector3.zero)
        {
            panelMap.SetBedOn(MyPlayer.instance.bedPosition);
        }
        else
        {
            panelMap.SetBedOff();
        }

        if (MyPlayer.instance.diePosition != Vector3.zero)
        {
            panelMap.SetGraveOn(MyPlayer.instance.diePosition);
        }
        else
        {
            panelMap.SetGraveOff();
        }
    }
}
