/*
 * Drives the single action button: it keeps one selected world object, chosen by tapping or by the
 * auto-target loop, works out what kind of target it is and sets the button icon to match, and
 * performs the matching action on a button press or a second tap. Selection lives in selectObject
 * plus one typed field per kind of target, and ClearSelectObject resets them all together. Polling
 * coroutines and event listeners drop the selection when the target leaves attack range or
 * despawns. Timed actions go through ActionStart, which locks the button and schedules ActionEvent
 * and ActionEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class PanelInteraction : MonoBehaviour, IPointerDownHandler
{
    /// <summary>
    /// Seconds between two runs of the polling coroutines.
    /// </summary>
    private const float WAIT_TIME = 0.1f;

    /// <summary>
    /// Which deferred effect ActionEvent applies; set just before ActionStart and reset to NONE
    /// once ActionEvent has run.
    /// </summary>
    private enum EnumAction
    {
        NONE,
        ATTACK_ANIMAL,
        RESOURCE_GATHER
    }

    public AutoTarget autoTarget;

    public JoystickController joystick;

    public Button btnAction;

    public Sprite spHand;

    public Sprite spAxe;

    public Sprite spKirk;

    public Sprite spSword;

    public Sprite spSwordAttack;

    public Sprite spBowShoot;

    public Image imgActionCD;

    private Image imgAction;

    public GameObject _player;

    /// <summary>
    /// True from ActionStart until ActionEnd; while set, BtnActionClick ignores presses and Update
    /// drains the cooldown overlay.
    /// </summary>
    private bool isBusy;

    private EnumAction action;

    /// <summary>
    /// The current target, or null; ClearSelectObject clears it together with every typed target
    /// field below.
    /// </summary>
    private Transform selectObject;

    /// <summary>
    /// Holds the selected resource's ResourceObject or the selected animal's AnimalObject; its
    /// uniqueId is what the resource and animal despawn listeners compare against.
    /// </summary>
    private UniqueObject _uniqueObject;

    /// <summary>
    /// Template found through the target's tag; non-null only for a resource, which is how
    /// BtnActionClick tells gathering apart from attacking an animal.
    /// </summary>
    private ResourcesTemplate _selectResource;

    private AltarController altarController;

    private LootChest lootChest;

    private SavePoint savePoint;

    private PlayerChest playerChest;

    private DropboxController dropboxController;

    /// <summary>
    /// delay is the action length in seconds and time the seconds since ActionStart; Update uses
    /// both for the cooldown fill.
    /// </summary>
    private float delay;

    private float time;

    /// <summary>
    /// Finds the player by the Player tag on first use and caches it; while no such object exists
    /// it stays null and the lookup is repeated on the next use.
    /// </summary>
    private GameObject player
    {
        get
        {
            if (_player == null)
            {
                _player = GameObject.FindGameObjectWithTag("Player");
            }
            return _player;
        }
    }

    /// <summary>
    /// Each enable starts both polling loops and subscribes the listeners; OnDisable stops the
    /// loops and removes the same handlers, so every enable is paired with one disable.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(AutoTarget());
        StartCoroutine(CheckDistance());
        Events.instance.AddListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.AddListener<EventChestDespawn>(ActionChestDespawn);
        Events.instance.AddListener<EventDropItemDestroy>(ActionDropboxDestroy);
        Events.instance.AddListener<EventNewSkill>(ActionNewSkill);
        Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        Events.instance.RemoveListener<EventResourceDespawn>(ActionResourceDespawn);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawn);
        Events.instance.RemoveListener<EventChestDespawn>(ActionChestDespawn);
        Events.instance.RemoveListener<EventDropItemDestroy>(ActionDropboxDestroy);
        Events.instance.RemoveListener<EventNewSkill>(ActionNewSkill);
        Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
    }

    /// <summary>
    /// Drops the selection only when the despawned object is the selected one, and asks autoTarget
    /// to remove it from its candidates.
    /// </summary>
    private void ActionResourceDespawn(EventResourceDespawn res)
    {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
        {
            autoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    private void ActionAnimalDespawn(EventAnimalDespawn res)
    {
        if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
        {
            autoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    private void ActionChestDespawn(EventChestDespawn res)
    {
        if (lootChest != null && lootChest.uniqueId == res.objectUniqueId)
        {
            autoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    /// <summary>
    /// Dropboxes are matched by their own id rather than a uniqueId.
    /// </summary>
    private void ActionDropboxDestroy(EventDropItemDestroy res)
    {
        if (dropboxController != null && dropboxController.id == res.id)
        {
            autoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    /// <summary>
    /// Any new skill clears a selected altar, whichever skill it was; other kinds of target are
    /// kept.
    /// </summary>
    private void ActionNewSkill(EventNewSkill res)
    {
        if (altarController != null)
        {
            autoTarget.RemoveResource(selectObject);
            ClearSelectObject();
        }
    }

    /// <summary>
    /// Re-runs detection on the current target so the icon follows equipment; with nothing selected
    /// this lands in ClearSelectObject and switches between the sword and bow icons.
    /// </summary>
    private void ActionEqipItem(EventItemEqip arg)
    {
        CheckAll();
    }

    /// <summary>
    /// Drains the overlay from 1 to 0 over delay seconds: with delay 0.8, after 0.2 s the fill is 1
    /// - 0.2 / 0.8 = 0.75.
    /// </summary>
    private void Update()
    {
        if (isBusy)
        {
            time += Time.deltaTime;
            imgActionCD.fillAmount = 1f - time / delay;
        }
    }

    /// <summary>
    /// Casts a ray from the main camera through the pointer. A miss changes nothing; a hit out of
    /// attack range clears the selection; tapping the object already selected performs its action;
    /// any other hit in range becomes the new selection.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        if (!Physics.Raycast(ray, out hitInfo))
        {
            return;
        }
        if (!InRange(hitInfo.transform))
        {
            ClearSelectObject();
        }
        else
        {
            if (selectObject != null && selectObject.Equals(hitInfo.transform))
            {
                BtnActionClick();
                return;
            }
            // What the last selection found is dropped, so it cannot take the action from the new one.
            ClearSelectObject();
            selectObject = hitInfo.transform;
            CheckAll();
        }
    }

    /// <summary>
    /// Tries each kind of target in a fixed order and stops at the first match, which has stored
    /// its typed field and set the icon. With no match, or nothing selected, the selection is
    /// cleared and the icon falls back to sword or bow.
    /// </summary>
    private void CheckAll()
    {
        if (selectObject == null)
        {
            ClearSelectObject();
        }
        else if (!CheckResource() && !CheckAnimal() && !CheckInteractObject() && !CheckDropboxObject() && !CheckLootChest() && !CheckSavePoint() && !CheckPlayerChest())
        {
            ClearSelectObject();
        }
    }

    /// <summary>
    /// A resource needs both a template for its tag and a ResourceObject component. Action id 0
    /// shows the hand; id 1 shows the pick for stone or the axe for tree; any other combination is
    /// not treated as a resource.
    /// </summary>
    private bool CheckResource()
    {
        _selectResource = ParseObjects.instance.resources.GetResource(selectObject.tag);
        if (_selectResource == null)
        {
            return false;
        }
        _uniqueObject = selectObject.GetComponent<ResourceObject>();
        if (_uniqueObject == null)
        {
            return false;
        }
        if (_selectResource.Action.id == 0)
        {
            SetActionImage(spHand);
            return true;
        }
        if (_selectResource.Action.id == 1)
        {
            if (_selectResource.Action.is_stone)
            {
                SetActionImage(spKirk);
                return true;
            }
            if (_selectResource.Action.is_tree)
            {
                SetActionImage(spAxe);
                return true;
            }
        }
        return false;
    }

    private bool CheckAnimal()
    {
        if (selectObject.tag.CompareTo("Animals") != 0)
        {
            return false;
        }
        _uniqueObject = selectObject.GetComponent<AnimalObject>();
        if (_uniqueObject == null)
        {
            return false;
        }
        SetActionImage(spSwordAttack);
        return true;
    }

    private bool CheckInteractObject()
    {
        if (selectObject.tag.CompareTo("AltarController") != 0)
        {
            return false;
        }
        altarController = selectObject.GetComponent<AltarController>();
        if (altarController == null)
        {
            return false;
        }
        SetActionImage(spHand);
        return true;
    }

    private bool CheckDropboxObject()
    {
        if (selectObject.tag.CompareTo("DropboxController") != 0)
        {
            return false;
        }
        dropboxController = selectObject.GetComponent<DropboxController>();
        if (dropboxController == null)
        {
            return false;
        }
        SetActionImage(spHand);
        return true;
    }

    /// <summary>
    /// Shares the House tag with CheckPlayerChest; since CheckAll runs this first, a House with a
    /// SavePoint component counts as a save point, and only otherwise as a player chest.
    /// </summary>
    private bool CheckSavePoint()
    {
        if (!selectObject.CompareTag("House"))
        {
            return false;
        }
        savePoint = selectObject.GetComponent<SavePoint>();
        if (savePoint == null)
        {
            return false;
        }
        SetActionImage(spHand);
        return true;
    }

    private bool CheckLootChest()
    {
        if (selectObject.tag.CompareTo("LootChest") != 0)
        {
            return false;
        }
        lootChest = selectObject.GetComponent<LootChest>();
        if (lootChest == null)
        {
            return false;
        }
        SetActionImage(spHand);
        return true;
    }

    private bool CheckPlayerChest()
    {
        if (selectObject.tag.CompareTo("House") != 0)
        {
            return false;
        }
        playerChest = selectObject.GetComponent<PlayerChest>();
        if (playerChest == null)
        {
            return false;
        }
        SetActionImage(spHand);
        return true;
    }

    /// <summary>
    /// Ignored while an action is running or the joystick is in build mode. Targets are tried in
    /// priority order: resource, animal, altar, dropbox, loot chest, player chest, save point; with
    /// none, the player swings or shoots at nothing. Only gathering, attacking and the empty swing
    /// go through ActionStart and its cooldown; the other interactions happen at once.
    /// </summary>
    public void BtnActionClick()
    {
        if (isBusy)
        {
            return;
        }
        if (joystick.isBuild)
        {
            return;
        }
        if (_selectResource != null && _uniqueObject != null)
        {
            // Id 0 plays the take sound and the action animation, id 1 the attack animation;
            // either way the gather itself waits for ActionEvent.
            switch (_selectResource.Action.id)
            {
                case 0:
                    PlayerSound.PlayerResourcesTake();
                    UserControlPerson.instance.ActionButtonClick();
                    break;
                case 1:
                    UserControlPerson.instance.AttackButtonClick();
                    break;
            }
            action = EnumAction.RESOURCE_GATHER;
            ActionStart();
            return;
        }
        // An animal is a selection with _uniqueObject but no resource template; when CanAttack is
        // false this step is skipped and the press falls through to the checks below.
        if (_uniqueObject != null && ShootController.instance.CanAttack())
        {
            PlayerSound.PlayerAttack();
            action = EnumAction.ATTACK_ANIMAL;
            ActionStart();
            UserControlPerson.instance.AttackButtonClick();
            return;
        }
        if (altarController != null)
        {
            altarController.ActivateButton();
            return;
        }
        if (dropboxController != null)
        {
            DropBox box = MyPlayer.instance.dropBox.Get(dropboxController.id);
            WorldEvents.LootOpenBox(box);
            return;
        }
        if (lootChest != null)
        {
            lootChest.Open();
            return;
        }
        if (playerChest != null)
        {
            playerChest.Open();
            return;
        }
        if (savePoint != null)
        {
            WorldEvents.SaveBedPosition();
            return;
        }
        ActionEmpty();
    }

    /// <summary>
    /// With a BothArm item equipped and CanAttack true the player fires a ranged attack, otherwise
    /// a melee swing with sound. action stays NONE here, so ActionEvent only ends the animation.
    /// </summary>
    private void ActionEmpty()
    {
        if (!MyPlayer.instance.items.GetItemInSlotEqiped("BothArm") || !ShootController.instance.CanAttack())
        {
            PlayerSound.PlayerAttack();
            ActionStart();
            UserControlPerson.instance.AttackButtonClick();
        }
        else
        {
            ActionStart();
            UserControlPerson.instance.AttackDistanceButtonClick();
        }
    }

    /// <summary>
    /// Reads the ATTACK_SPEED stat as milliseconds: with 800, delay is 0.8 s, ActionEvent fires at
    /// 0.4 s and ActionEnd at 0.8 s.
    /// </summary>
    private void ActionStart()
    {
        isBusy = true;
        time = 0f;
        imgActionCD.fillAmount = 1f;
        delay = MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_SPEED) / 1000f;
        Invoke("ActionEnd", delay);
        Invoke("ActionEvent", delay / 2f);
    }

    /// <summary>
    /// Applies the effect at the midpoint of the action, against whatever target is selected at
    /// that moment.
    /// </summary>
    private void ActionEvent()
    {
        UserControlPerson.instance.SetAttackAnimFalse();
        switch (action)
        {
            case EnumAction.RESOURCE_GATHER:
                ResourceGather();
                break;
            case EnumAction.ATTACK_ANIMAL:
                AttackAnimal();
                break;
        }
        action = EnumAction.NONE;
    }

    private void ActionEnd()
    {
        isBusy = false;
        imgActionCD.fillAmount = 0f;
    }

    /// <summary>
    /// Returns quietly when the target was cleared during the first half of the action. Only id 1
    /// plays a tool sound.
    /// </summary>
    private void ResourceGather()
    {
        if (_uniqueObject == null || _selectResource == null)
        {
            return;
        }
        byte id = _selectResource.Action.id;
        if (id == 1)
        {
            PlayerSound.PlayerResourcesAction(_selectResource.Action);
        }
        MyPlayer.instance.ResourceGather(_uniqueObject, _selectResource.Action.id);
    }

    private void AttackAnimal()
    {
        MyPlayer.instance.PlayerAttackAnimals(_uniqueObject);
    }

    private void SetActionImage(Sprite sp)
    {
        if (imgAction == null)
        {
            imgAction = btnAction.GetComponent<Image>();
        }
        if (imgAction != null)
        {
            imgAction.sprite = sp;
        }
    }

    /// <summary>
    /// Resetting every typed field here keeps a stale one from making BtnActionClick act on an
    /// earlier target. The bow icon is shown when a BothArm item is equipped and CanAttack is true,
    /// the sword otherwise.
    /// </summary>
    private void ClearSelectObject()
    {
        selectObject = null;
        _selectResource = null;
        _uniqueObject = null;
        altarController = null;
        dropboxController = null;
        lootChest = null;
        savePoint = null;
        playerChest = null;
        if (!MyPlayer.instance.items.GetItemInSlotEqiped("BothArm") || !ShootController.instance.CanAttack())
        {
            SetActionImage(spSword);
        }
        else
        {
            SetActionImage(spBowShoot);
        }
    }

    /// <summary>
    /// Every WAIT_TIME seconds drops the selection once it is beyond attack range; skipped while
    /// the player object cannot be found.
    /// </summary>
    private IEnumerator CheckDistance()
    {
        while (true)
        {
            if (selectObject != null && player != null && !InRange(selectObject))
            {
                ClearSelectObject();
            }
            yield return new WaitForSeconds(WAIT_TIME);
        }
    }

    /// <summary>
    /// A null target or missing player counts as out of range. Example: with ATTACK_RANGE 3, a
    /// distance of 3.0 is in range and 3.01 is not.
    /// </summary>
    private bool InRange(Transform selectTransform)
    {
        if (selectTransform == null || player == null)
        {
            return false;
        }
        float distance = Vector3.Distance(selectTransform.transform.position, player.transform.position);
        if (distance > MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_RANGE))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// While auto-targeting is on and nothing is selected, every WAIT_TIME seconds takes
    /// autoTarget's candidate and selects it only if InRange accepts it, which rejects a null
    /// candidate.
    /// </summary>
    private IEnumerator AutoTarget()
    {
        while (true)
        {
            if (MyGameManager.autoTarget && selectObject == null)
            {
                Transform resource = autoTarget.GetResource();
                if (InRange(resource))
                {
                    selectObject = resource;
                    CheckAll();
                }
            }
            yield return new WaitForSeconds(WAIT_TIME);
        }
    }
}
