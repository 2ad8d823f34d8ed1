using UnityEngine;

/// <summary>
/// Fires the bow's arrows. An arrow is the pooled prefab named as the arrow item in the Quiver
/// slot; it leaves from shootPoint along the camera's view, and each shot uses up one arrow.
/// </summary>
public class ShootController : MonoBehaviour
{
    private static ShootController _instance;

    public static ShootController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShootController>();
            }
            return _instance;
        }
    }

    public Transform shootPoint;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// False only while a two-handed item (the bow) is held with no arrow in the quiver. With the
    /// bow and arrows a tap on nothing shoots; without arrows the bow is swung like any other item.
    /// </summary>
    public bool CanAttack()
    {
        PlayerItemsColection items = MyPlayer.instance.items;
        return !items.GetItemInSlotEqiped("BothArm") || items.GetItemInSlotEqiped("Quiver");
    }

    /// <summary>
    /// The arrow is launched before one is taken from the stack, so it still flies with the
    /// attack of the equipped arrows, and it carries the arrow's item id to whatever it hits. The
    /// last arrow leaves the quiver through DeleteItem, which unequips it and rebuilds the stats.
    /// </summary>
    public void Shoot()
    {
        PlayerItemsTemplate arrow = MyPlayer.instance.items.GetItemInSlot("Quiver");
        if (arrow == null)
        {
            return;
        }

        GameObject arrowObject = PullObjects.Get(arrow.itemInfo.GetName());
        if (arrowObject != null)
        {
            arrowObject.GetComponent<Bullet>().StartMove(shootPoint, arrow.itemInfo.itemId);
        }

        if (arrow.itemCount > 1)
        {
            MyPlayer.instance.items.UpdateItemCount(arrow, arrow.itemCount - 1);
        }
        else
        {
            MyPlayer.instance.DeleteItem(arrow);
        }
    }
}
