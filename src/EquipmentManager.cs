/*
 * Listens for EventItemEqip from Awake to OnDestroy and turns each equip or unequip into a call on
 * EquipmentController. EqipItem offers the item to the slot handlers in turn. Each handler
 * compares the item's slot string, returns false on a mismatch and true once it has acted, so the
 * first match wins and an unmatched slot is only logged. The arm handlers also call
 * UserControlPerson's switch methods, and the two head slots check each other, with a Head2 item
 * taking precedence over a Head item.
 */
using UnityEngine;

public class EquipmentManager : MonoBehaviour 
{
	public EquipmentController controller;

	void Awake()
	{
        Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
	}

	void OnDestroy()
	{
        // Removing the listener here means a destroyed manager stays subscribed to no events.
        Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
	}

    private void ActionEqipItem(EventItemEqip arg)
    {
		EqipItem(arg.item);
    }

	private void EqipItem(PlayerItemsTemplate item)
	{
		if (EqipRightArm(item)) return;
		if (EqipLeftArm(item)) return;
		if (EqipBothArm(item)) return;
		if (EqipQuiver(item)) return;
		if (EqipHead(item)) return;
		if (EqipHead2(item)) return;
        if (EqipBody(item)) return;
        if (EqipHightLeg(item)) return;
        if (EqipBottomLeg(item)) return;
        Debug.Log("Not eqip " + item.itemInfo.GetName() + " to " + item.itemInfo.slot);
    }

    private bool EqipRightArm(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("RightArm") != 0) return false;
		bool isEquip = item.isEquipped;
		var prefabName = item.itemInfo.GetName();
		// These switches run on both equip and unequip, before the model changes.
		UserControlPerson.instance.SwitchMovementType();
        UserControlPerson.instance.SwitchWeaponType();
		if (isEquip)
		{
			controller.SetRightHand(prefabName);
		}
		else
		{
			controller.SetRightHand(string.Empty);
		}
        return true;
    }

    private bool EqipLeftArm(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("LeftArm") != 0) return false;
		bool isEquip = item.isEquipped;
		var prefabName = item.itemInfo.GetName();
		UserControlPerson.instance.SwitchMovementType();
        UserControlPerson.instance.SwitchWeaponType();
		if (isEquip)
		{
			controller.SetLeftHand(prefabName);
		}
		else
		{
			controller.SetLeftHand(string.Empty);
		}
        return true;
    }

    private bool EqipBothArm(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("BothArm") != 0) return false;
		// An unequip passes an empty name, and the controller then clears the slot.
		var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
		UserControlPerson.instance.SwitchMovementType();
        UserControlPerson.instance.SwitchWeaponType();
        controller.SetBothHand(prefabName);
        return true;
    }
	
	private bool EqipQuiver(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("Quiver") != 0) return false;
		var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
        controller.SetQuiver(prefabName);
        return true;
    }

    private bool EqipHead(PlayerItemsTemplate item)
    {
		if (item.itemInfo.slot.CompareTo("Head") != 0) return false;
		// While a Head2 item sits in its slot, a Head change is accepted but not shown, so the hat
		// stays visible.
		var itemHead2 = MyPlayer.instance.items.GetItemInSlot("Head2");
		if (itemHead2 == null)
        {
			var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
			controller.SetHead(prefabName);
		}
        return true;
    }

	private bool EqipHead2(PlayerItemsTemplate item)
    {
		if (item.itemInfo.slot.CompareTo("Head2") != 0) return false;
		if (item.isEquipped)
        {
			var prefabName = item.itemInfo.GetName();
			controller.SetHead2(prefabName);
		}
        else
        {
			// Taking off a Head2 item brings back the model of the item in the Head slot, or
			// clears the head if that slot is empty.
			var itemHead = MyPlayer.instance.items.GetItemInSlot("Head");
			var prefabName = itemHead != null ? itemHead.itemInfo.GetName() : string.Empty;
            controller.SetHead(prefabName);
        }
        return true;
    }

    private bool EqipBody(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("Body") != 0) return false;
		var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
        controller.SetTorso(prefabName);
        return true;
    }

    private bool EqipHightLeg(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("HightLeg") != 0) return false;
		var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
        // HightLeg drives SetLegs and BottomLeg drives SetFoots. For the empty name an unequip
        // sends, SetLegs still draws the default pants.
        controller.SetLegs(prefabName);
        return true;
    }

    private bool EqipBottomLeg(PlayerItemsTemplate item)
    {
        if (item.itemInfo.slot.CompareTo("BottomLeg") != 0) return false;
		var prefabName = item.isEquipped ? item.itemInfo.GetName() : string.Empty;
        controller.SetFoots(prefabName);
        return true;
    }
}
