/*
 * Defines the game's world events, with one static helper per event that builds it and raises it
 * through the shared Events hub. Callers can write WorldEvents.PlayerDie() instead of constructing
 * the event. Each event class is a plain carrier of public fields set once in its constructor.
 * Because Events matches listeners by exact runtime type, every class here is its own channel, and
 * a listener for WorldEvents itself receives none of them. The three error helpers raise nothing
 * of their own type: each looks up a localized text and sends it as a big system message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Survival.Building;

public class WorldEvents : GameEvent {
	
	public WorldEvents () {
	}
	
	/// <summary>
	/// Every helper raises synchronously, so all listeners of that event type have run by the time
	/// it returns.
	/// </summary>
	public static void AttackUniqueObject(UniqueObject u_obj){
		Events.instance.Raise(new EventAttackUniqueObject (u_obj));
	}

	/// <summary>
	/// curValue and maxValue pass through unscaled, for example 30 and 100; any ratio, here 0.3, is
	/// left to listeners.
	/// </summary>
	public static void AttackObject(string name, float curValue, float maxValue){
		Events.instance.Raise(new EventAttackObject (name, curValue, maxValue));
	}

	/// <summary>
	/// isLoad true marks the cell as loading, and listeners handle false as the other case.
	/// </summary>
	public static void UpdateWorldCell(Transform WorldCell, bool isLoad){
		Events.instance.Raise(new EventUpdateWorldCell (WorldCell, isLoad));
	}

	public static void ItemEqip(PlayerItemsTemplate item){
		Events.instance.Raise(new EventItemEqip (item));
	}
	/// <summary>
	/// delta is forwarded as given, so listeners receive the change and must read anything else
	/// from item.
	/// </summary>
	public static void ItemUpdateCount(PlayerItemsTemplate item, int delta){
		Events.instance.Raise(new EventItemUpdateCount (item, delta));
	}
	public static void ItemUpdateDurability(PlayerItemsTemplate item){
		Events.instance.Raise(new EventItemUpdateDurability (item));
	}
	public static void ItemDelete(PlayerItemsTemplate item){
		Events.instance.Raise(new EventItemDelete (item));
	}

	/// <summary>
	/// As with ItemUpdateCount, only the change is sent, not a resulting balance.
	/// </summary>
	public static void UpdateBalance(int delta){
		Events.instance.Raise(new EventUpdateBalance (delta));

	}

	/// <summary>
	/// Events without data, like this one, only signal that something happened; listeners query any
	/// state they need.
	/// </summary>
	public static void PlayerDie(){
		Events.instance.Raise(new EventPlayerDie ());
	}

	public static void PlayerAttacked(){
		Events.instance.Raise(new EventPlayerAttacked ());
	}

	/// <summary>
	/// DropItem and PlayerDropItem are separate channels. The first carries a DropBox and the
	/// second a list of saved items, so a listener of one never hears the other.
	/// </summary>
	public static void DropItem(DropBox box){
		Events.instance.Raise(new EventDropItem (box));
	}

	public static void PlayerDropItem(List<SavePlayerItems> items){
		Events.instance.Raise(new EventPlayerDropItem(items));
	}

	/// <summary>
	/// Opening a drop box and opening a chest raise different events, while LootClose, which has no
	/// data, is a single event for either.
	/// </summary>
	public static void LootOpenBox(DropBox box){
		Events.instance.Raise(new EventLootOpenBox (box));
	}

	public static void LootOpenChest(ChestInteract chest){
		Events.instance.Raise(new EventLootOpenChest (chest));
	}

	/// <summary>
	/// Carries only an id, unlike LootOpenChest, which carries the ChestInteract object.
	/// </summary>
	public static void PlayerChestOpen(int id){
		Events.instance.Raise(new EventPlayerChestOpen(id));
	}

	public static void LootClose(){
		Events.instance.Raise(new EventLootClose());
	}

	/// <summary>
	/// Takes an int id, not the DropBox that DropItem passes.
	/// </summary>
	public static void DropItemDestroy(int id){
		Events.instance.Raise(new EventDropItemDestroy (id));
	}

	/// <summary>
	/// NewSkill and UseSkill send the same SkillsEnum data as two distinct event types, so a
	/// listener for one never sees the other.
	/// </summary>
	public static void NewSkill(SkillsEnum skill){
		Events.instance.Raise(new EventNewSkill (skill));
	}

	public static void UseSkill(SkillsEnum skill){
		Events.instance.Raise(new EventUseSkill (skill));
	}

	public static void PlayerRotate(bool isRotating){
		Events.instance.Raise(new EventPlayerRotate (isRotating));
	}

	/// <summary>
	/// Spawn sends the whole BuildingTemplate, while BuildingDespawn sends only an int id.
	/// </summary>
	public static void BuildingSpawn(BuildingTemplate building){
		Events.instance.Raise(new EventBuildingSpawn (building));
	}

	public static void BuildingDespawn(int id){
		Events.instance.Raise(new EventBuildingDespawn (id));
	}

	public static void QuestComplete(int id){
		Events.instance.Raise(new EventQuestComplete(id));
	}

	public static void SetCameraSesitivity(int value){
		Events.instance.Raise(new EventCameraSesitivity(value));
	}

	/// <summary>
	/// The three Update helpers below send no values; listeners read the current hp, food or energy
	/// elsewhere.
	/// </summary>
	public static void UpdateHP(){
		Events.instance.Raise(new EventUpdateHP ());
	}

	public static void UpdateFood(){
		Events.instance.Raise(new EventUpdateFood ());
	}

	public static void UpdateEnergy(){
		Events.instance.Raise(new EventUpdateEnergy ());
	}

	/// <summary>
	/// BuyItem carries a name, BuyProduct a Unity IAP Product and BuyItemEnd nothing, and all three
	/// are distinct event types.
	/// </summary>
	public static void BuyItemEnd(){
		Events.instance.Raise(new EventBuyItemEnd ());
	}

	public static void BuyItem(string name){
		Events.instance.Raise(new EventBuyItem(name));
	}

	public static void BuyProduct(Product prod){
		Events.instance.Raise(new EventBuyProduct(prod));
	}

	/// <summary>
	/// No position is sent; listeners read it themselves.
	/// </summary>
	public static void SaveBedPosition(){
		Events.instance.Raise(new EventSaveBedPosition ());
	}

	public static void ShowShare(){
		Events.instance.Raise(new EventShowShare ());
	}

	public static void ShowRateUs()
	{
		Events.instance.Raise(new EventShowRateUs ());
	}

	public static void TargetFind(){
		Events.instance.Raise(new EventTargetFind ());
	}

	/// <summary>
	/// count is passed as given to EventRewardGold; this helper itself changes no balance.
	/// </summary>
	public static void RewardGold(int count){
		Events.instance.Raise(new EventRewardGold (count));
	}


	public static void TutorialNextStep(){
		Events.instance.Raise(new EventTutorialNextStep ());
	}

	/// <summary>
	/// SystemMsg and BigSystemMsg are separate channels with the same string data, and a listener
	/// picks one by type.
	/// </summary>
	public static void SystemMsg(string msg){
		Events.instance.Raise(new EventSystemMsg (msg));
	}

	public static void BigSystemMsg(string msg){
		Events.instance.Raise(new EventBigSystemMsg (msg));
	}

	/// <summary>
	/// The video message has its own panel, which waits for EventVideoNotLoad. The two error
	/// helpers below it translate a fixed key when called, so the message is in the language
	/// active at that moment, and it reaches listeners of EventBigSystemMsg.
	/// </summary>
	public static void VideoNotLoad(){
		Events.instance.Raise(new EventVideoNotLoad());
	}

	public static void SaveToDiskError(){
		BigSystemMsg(Localization.GetText("#EventSaveToDiskError"));
	}

	public static void LoadfromCloudError(){
		BigSystemMsg(Localization.GetText("#LoadingErrorCloudService"));
	}

	public static void UpdateUseIK(){
		Events.instance.Raise(new EventUpdateUseIK());
	}

	public static void ShowAimCircle(bool enable){
		Events.instance.Raise(new EventShowAimCircle(enable));
	}

}

/// <summary>
/// Every listener of one raise gets the same event object, so a change one listener makes to these
/// public fields is seen by the listeners after it.
/// </summary>
public class EventSystemMsg:WorldEvents{
	public string msg;

	public EventSystemMsg(string msg):base(){this.msg = msg;}
}

public class EventBigSystemMsg:WorldEvents{
	public string msg;

	public EventBigSystemMsg(string msg):base(){this.msg = msg;}
}

public class EventRewardGold:WorldEvents{
	public int count;
	
	public EventRewardGold(int count):base(){this.count = count;}
}


public class EventBuyItemEnd:WorldEvents{	
	public EventBuyItemEnd():base(){}
}

public class EventBuyItem:WorldEvents{
	public string name;
	
	public EventBuyItem(string name):base(){this.name = name;}
}

public class EventBuyProduct:WorldEvents{
	public Product prod;
	
	public EventBuyProduct(Product prod):base(){this.prod = prod;}
}

public class EventVideoNotLoad:WorldEvents{	
	public EventVideoNotLoad():base(){}
}

public class EventTutorialNextStep : WorldEvents{
	public EventTutorialNextStep():base(){}
}

public class EventTargetFind : WorldEvents{
	public EventTargetFind():base(){}
}

public class EventShowShare : WorldEvents{
	public EventShowShare():base(){}
}

public class EventSaveBedPosition : WorldEvents{
	public EventSaveBedPosition():base(){}
}

public class EventShowRateUs : WorldEvents{
	public EventShowRateUs():base(){}
}

public class EventUpdateUseIK : WorldEvents{
	public EventUpdateUseIK():base(){}
}

public class EventShowAimCircle : WorldEvents{
	public bool enable;

	public EventShowAimCircle(bool enable):base(){this.enable = enable;}
}

/// <summary>
/// Derives straight from GameEvent rather than WorldEvents; with exact-type dispatch this does not
/// change who receives it.
/// </summary>
public class EventUpdateWorldCell:GameEvent{
	public Transform WorldCell;
	public bool isLoad;

	public EventUpdateWorldCell(Transform WorldCell, bool isLoad):base(){this.WorldCell = WorldCell; this.isLoad = isLoad;}
}

public class EventItemEqip:WorldEvents{
	public PlayerItemsTemplate item;
	
	public EventItemEqip(PlayerItemsTemplate item):base(){this.item = item;}
}

public class EventItemUpdateCount:WorldEvents{
	public PlayerItemsTemplate item;
	public int delta;
	
	public EventItemUpdateCount(PlayerItemsTemplate item, int delta):base(){this.item = item; this.delta = delta;}
}

public class EventItemUpdateDurability:WorldEvents{
	public PlayerItemsTemplate item;
	
	public EventItemUpdateDurability(PlayerItemsTemplate item):base(){this.item = item;}
}

public class EventItemDelete:WorldEvents{
	public PlayerItemsTemplate item;
	
	public EventItemDelete(PlayerItemsTemplate item):base(){this.item = item;}
}

public class EventUpdateBalance : WorldEvents{
	public int delta;
	
	public EventUpdateBalance(int delta):base(){this.delta = delta;}
}

public class EventPlayerDie : WorldEvents{
	public EventPlayerDie():base(){}
}

public class EventPlayerAttacked : WorldEvents{
	public EventPlayerAttacked():base(){}
}

public class EventNewSkill : WorldEvents{
	public SkillsEnum skill;

	public EventNewSkill(SkillsEnum skill):base(){this.skill = skill;}
}

public class EventUseSkill : WorldEvents{
	public SkillsEnum skill;
	
	public EventUseSkill(SkillsEnum skill):base(){this.skill = skill;}
}

/// <summary>
/// name identifies the target only as text; no object reference is carried.
/// </summary>
public class EventAttackObject:WorldEvents{
	public string name;
	public float curValue, maxValue;
	
	public EventAttackObject(string name, float curValue, float maxValue):base(){this.name = name; this.curValue = curValue; this.maxValue = maxValue;}
}

public class EventAttackUniqueObject:WorldEvents{
	public UniqueObject u_obj;
	
	public EventAttackUniqueObject(UniqueObject u_obj):base(){this.u_obj = u_obj;}
}

public class EventPlayerRotate:WorldEvents{
	public bool isRotating;
	
	public EventPlayerRotate(bool isRotating):base(){this.isRotating = isRotating;}
}
	
public class EventDropItem:WorldEvents{			//игрок был убит и из него выпал предмет
	public DropBox box;
	
	public EventDropItem(DropBox box):base(){this.box = box;}
}

public class EventPlayerDropItem:WorldEvents{		//игрок выбросил предмет
	public List<SavePlayerItems> items;
	
	public EventPlayerDropItem(List<SavePlayerItems> items):base(){this.items = items;}
}

public class EventDropItemDestroy:WorldEvents{		//дроп имущество уничтожено(обнуляется ID сохраняемых предметов)
	public int id;
	
	public EventDropItemDestroy(int id):base(){this.id = id;}
}

public class EventPlayerChestOpen:WorldEvents{		//игрок открыл сундук
	public int id;
	
	public EventPlayerChestOpen(int id):base(){this.id = id;}
}
	

public class EventLootOpenChest:WorldEvents{
	public ChestInteract chest;
	
	public EventLootOpenChest(ChestInteract chest):base(){this.chest = chest;}
}

public class EventLootOpenBox:WorldEvents{
	public DropBox box;
	
	public EventLootOpenBox(DropBox box):base(){this.box = box;}
}

public class EventLootClose:WorldEvents{
	public EventLootClose():base(){}
}

/// <summary>
/// The spawn and despawn classes from here to EventChestDespawned have no helper in WorldEvents. To
/// send one, construct it and pass it to Events.instance.Raise.
/// </summary>
public class EventResourceSpawn:WorldEvents{
	public int objectUniqueId;
	
	public EventResourceSpawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

public class EventResourceDespawn:WorldEvents{
	public int objectUniqueId;
	
	public EventResourceDespawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

/// <summary>
/// objectsUniqueId is not set by the constructor and stays null until it is assigned after
/// construction.
/// </summary>
public class EventResourcesDespawned:WorldEvents{
	public int[] objectsUniqueId;
	
	public EventResourcesDespawned():base(){}
}

public class EventAnimalSpawn:WorldEvents{
	public int objectUniqueId;
	
	public EventAnimalSpawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

public class EventAnimalDespawn:WorldEvents{
	public int objectUniqueId;
	
	public EventAnimalDespawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

public class EventChestSpawn:WorldEvents{
	public int objectUniqueId;

	public EventChestSpawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

public class EventChestDespawn:WorldEvents{
	public int objectUniqueId;

	public EventChestDespawn(int objectUniqueId):base(){this.objectUniqueId = objectUniqueId;}
}

/// <summary>
/// As with EventResourcesDespawned, the array must be assigned after construction.
/// </summary>
public class EventChestDespawned:WorldEvents{
	public int[] objectsUniqueId;
	
	public EventChestDespawned():base(){}
}

public class EventBuildingSpawn:WorldEvents{
	public BuildingTemplate building;

	public EventBuildingSpawn(BuildingTemplate building):base(){this.building = building;}
}

public class EventBuildingDespawn:WorldEvents{
	public int id;
	
	public EventBuildingDespawn(int id):base(){this.id = id;}
}

public class EventQuestComplete:WorldEvents{
	public int id;
	
	public EventQuestComplete(int id):base(){this.id = id;}
}

public class EventCameraSesitivity:WorldEvents{
	public int sesitivity;

	public EventCameraSesitivity(int sesitivity):base(){this.sesitivity = sesitivity;}
}

public class EventUpdateHP : WorldEvents{
	public EventUpdateHP():base(){}
}

public class EventUpdateFood : WorldEvents{
	public EventUpdateFood():base(){}
}

public class EventUpdateEnergy : WorldEvents{
	public EventUpdateEnergy():base(){}
}
