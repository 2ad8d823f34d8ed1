/*
 * Runs a loot chest. Spawning shows it, and despawning hides it a second later. Open plays the
 * open animation, sends the player's chest state to the loot UI after one second, and waits for
 * the loot-close event to play Close.
 */
using UnityEngine;

public class LootChest : UniqueObject 
{
	private Animator _anim;
	private Animator anim
	{
		get 
		{
			if (_anim == null)
			{
				_anim = GetComponent<Animator>();
			}
			return _anim;
		}
	}

	public override void SpawnObject ()
	{
		base.SpawnObject ();
		gameObject.SetActive(true);
	}
	public override void DespawnObject ()
	{
		base.DespawnObject ();
		// Hidden after a delay rather than at once, so the object stays visible for one more
		// second.
		Invoke("Despawn", 1);
	}

	private void Despawn()
	{
		gameObject.SetActive(false);
	}

	public void Open()
	{
		Invoke("InvokeOpen", 1);
		anim.Play("Open");
		// Each Open adds the listener and Close removes it, so Open and Close should come in
		// pairs.
		Events.instance.AddListener<EventLootClose>(ListenerLootClose);
		
	}

	private void InvokeOpen()
	{
		ChestInteract chest = MyPlayer.instance.chests.GetChest(typeId, uniqueId);
		WorldEvents.LootOpenChest(chest);
	}

	public void Close()
	{
		anim.Play("Close");
		Events.instance.RemoveListener<EventLootClose>(ListenerLootClose);
	}

	private void ListenerLootClose(EventLootClose arg)
	{
		Close();
	}
}
