/*
 * Plays player-action sounds through static helpers that use one PlayerSound found in the scene.
 * Helpers backed by arrays play a random element. PlayerResourcesAction chooses the sound from
 * what is struck and what the RightArm slot holds: a tree tool on a tree, a stone tool on stone,
 * generic sounds otherwise, and an attack sound when neither is hit.
 */
using UnityEngine;
using Survival.Interface;
using Survival;

public class PlayerSound : MonoBehaviour
{
	private static PlayerSound _instance;
	/// <summary>
	/// Every static helper goes through this, so they throw NullReferenceException when no
	/// PlayerSound exists in the scene.
	/// </summary>
	public static PlayerSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerSound>();
			}
			return _instance;
		}
	}




	public MySound[] sndCraft;
	public MySound sndDropItem;
	public MySound sndTakeItem;
	public MySound sndResourcesTake;
	public MySound sndEquipItem;
	public MySound sndBreakitem;
	public MySound sndBuyItem;
	public MySound sndEatItem;
    public MySound sndPlayerDeath;
    public MySound[] sndAttacks;
	public MySound[] sndCutTree;
	public MySound sndAttackAxeToTree;
    public MySound sndAttackOtherToTree;
    public MySound sndAttackKirkToStone;
    public MySound sndAttackOtherToStone;

	public MySound sndSetBuilding;
	
	//Крафт
	public static void CraftItem()
	{
		// Random.Range with ints excludes the upper bound; an empty array gives index 0, which
		// throws.
		int rnd = Random.Range(0, instance.sndCraft.Length);
		instance.sndCraft[rnd].play();
	}
	//Бросить вещи
	public static void DropItems()
	{
		instance.sndDropItem.play();
	}
	//Взять вещь
	public static void TakeItem()
	{
		instance.sndTakeItem.play();
	}
	//Надеть броню
	public static void EquipItem()
	{
		instance.sndEquipItem.play();
	}
	//Поломка вещи
	public static void Breakitem()
	{
		instance.sndBreakitem.play();
	}
	public static void BuyItem()
	{
		instance.sndBuyItem.play();
	}
	//eat
	public static void EatItem()
	{
		instance.sndEatItem.play();
	}

    public static void PlayerDeath()
    {
        Debug.Log("PlayerDeath");
        // The log line is written before the sound is played.
        instance.sndPlayerDeath.play();
    }

    public static void PlayerAttack()
    {
        int rnd = Random.Range(0, instance.sndAttacks.Length);
        instance.sndAttacks[rnd].play();
    }

	public static void CutTree()
	{
		int rnd = Random.Range(0, instance.sndCutTree.Length);
		instance.sndCutTree[rnd].play();
	}

	//Удары по ресурсам
	public static void PlayerResourcesTake()
	{
		instance.sndResourcesTake.play();
	}
	
	//Поставить строение
	public static void SetBuilding()
	{
		instance.sndSetBuilding.play();
	}

	//Добываем элементы. В зависемости от того что бьем тим звук из (PlayerSound)
	public static void PlayerResourcesAction(ResourcesAction action)
	{
		// Null here means the slot is empty, and the code below treats that like any non-matching
		// tool.
		PlayerItemsTemplate item = MyPlayer.instance.items.GetItemInSlot("RightArm");
		if (action.is_tree)
		{
		// On a tree, an item flagged for trees plays one of the random cut sounds; anything else
		// plays the generic tree hit.
		if (item != null && item.itemInfo.properties.is_for_tree){
            CutTree();
		}
		else{
			instance.sndAttackOtherToTree.play();
		}
		}
		else if (action.is_stone)
		{
            if (item != null && item.itemInfo.properties.is_for_stone){
            	instance.sndAttackKirkToStone.play();
			}
			else{
            	instance.sndAttackOtherToStone.play();
			}
		}
		else
		{
			// A hit that is neither tree nor stone plays a random attack sound.
			PlayerAttack();
		}
	}
}
