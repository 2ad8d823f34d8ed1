/*
 * Tracks hit points of animals under attack, keyed by unique object id, plus a list of despawned
 * ids with their respawn times. GetAnimal creates an entry at full template HP unless the id is
 * despawned. Attack lowers HP and reports it, and returns true at zero or below. Remove then drops
 * the entry and schedules a respawn. CheckSpawn raises the spawn event for each entry whose time
 * has come.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalsManager
{
	List<ResourceDespawed> despawnResource = new List<ResourceDespawed>();

	Dictionary<int, AttackAnimal> attackedAnimals = new Dictionary<int, AttackAnimal>();
	
	
	public AttackAnimal GetAnimal(int objectUniqueId, int templateId)
	{
		if (attackedAnimals.ContainsKey(objectUniqueId))
			return attackedAnimals[objectUniqueId];
		
		// For a despawned id no entry is made and null is returned, which Attack turns into false.
		if (isNotDespawned(objectUniqueId))
		{
			AttackAnimal newAnimal = new AttackAnimal();
			newAnimal.template = ParseObjects.instance.npcs.GetTemplate(templateId);
			newAnimal.hp = newAnimal.template.stats.max_hp;
			
			attackedAnimals.Add(objectUniqueId, newAnimal);
			
			return newAnimal;
		}
		return null;
	}
	
	public bool isNotDespawned(int objectUniqueId)
	{
		return despawnResource.Find(r => r.id == objectUniqueId) == null;
	}
	
	public bool Attack(AttackAnimal animal, int damage, int itemId = 0)
	{
		if (animal == null)
			return false;
		
		// An itemId of 0 records nothing; each nonzero hit adds one unit of that item.
		if (itemId != 0)
			animal.additem.Add(new ResourceAddItem(itemId, 1));
		
		
		// Example: max_hp 50, hp 10, damage 15 gives hp -5, the event reports -5 of 50 and the
		// method returns true.
		animal.hp -= damage;
		
		WorldEvents.AttackObject(Localization.GetText("#" + animal.template.name), animal.hp, animal.template.stats.max_hp);
		
		if (animal.hp <= 0)
			return true;
		
		return false;
	}
	
	
	public void Remove(int objectUniqueId)
	{
		// The indexer throws KeyNotFoundException for an id not in attackedAnimals, so call
		// GetAnimal for the id first.
		AttackAnimal animal = attackedAnimals[objectUniqueId];
		{
			EventAnimalDespawn (objectUniqueId);
			attackedAnimals.Remove (objectUniqueId);
			despawnResource.Add (
				new ResourceDespawed (objectUniqueId, MyPlayer.instance.time + animal.template.properties.respawn_time));
		}
	}

	public List<ResourceAddItem> AddItem(AttackAnimal animal)
	{
		return animal.additem;
	}

	
	/// <summary>
	/// Builds a fresh list from the template's drops, separate from the items gathered by Attack.
	/// </summary>
	public List<ResourceAddItem> AddItem(NPCTemplate template)
	{
		List<ResourceAddItem> items = new List<ResourceAddItem>();
		foreach (NPCTemplateDropItem item in template.drop_item)
		{
			items.Add(new ResourceAddItem(item.id, item.amount));
		}
		return items;
	}
	
	void EventAnimalDespawn(int objectUniqueId)
	{
		Events.instance.Raise(new EventAnimalDespawn(objectUniqueId));
	}
	
	
	public void CheckSpawn(long time)
	{
		// Walks backwards so RemoveAt does not skip the entry that moves into the freed index.
		for (int i = despawnResource.Count - 1; i >= 0; i--)
		{
			if (despawnResource[i].time <= time)
			{
				EventAnimalSpawn(despawnResource[i].id);
				despawnResource.RemoveAt(i);
			}
		}
	}
	
	void EventAnimalSpawn(int objectUniqueId)
	{		
		Events.instance.Raise(new EventAnimalSpawn(objectUniqueId));
	}
	
	public List<ResourceDespawed> GetDespawed()
	{
		// Returns the live list, not a copy.
		return despawnResource;
	}
	
	public void SetDespawed(List<ResourceDespawed> despawed)
	{
		// Replaces the list reference; attackedAnimals is left as it is.
		despawnResource = despawed;
	}
}

public class AttackAnimal
{
	public int hp;
	public NPCTemplate template;
	
	public List<ResourceAddItem> additem = new List<ResourceAddItem>();
}
