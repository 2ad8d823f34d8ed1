/*
 * The player controller on the player object. Every frame it moves the player by the joystick's
 * input, taken relative to where the camera looks: the speed is the SPEED_WALK stat in units per
 * second, times runFactor while running and times speed (the speed skill sets 2), and a joystick
 * pushed half way gives half of it. In third person the body turns toward the way it walks; in
 * first person it keeps its facing and steps sideways. Nothing moves while a menu is open.
 *
 * Both rigs, the first-person hands and the third-person body, get the same animator state, one
 * at a time. The movement type and the weapon type are worked out from what the hands hold:
 * "<movement>Idle", "<movement>Walk" and "<movement>Run" play while nothing else does,
 * "<weapon>Attack" for a swing, "Take" for a pick-up and "BowShoot" for a shot, each until
 * SetAttackAnimFalse, and "Craft" while a skill is being cast.
 */
using UnityEngine;

public class UserControlPerson : MonoBehaviour
{
    private enum MovementType
    {
        Free,
        OneHand,
        TwoHand
    }

    private enum WeaponType
    {
        Hand,
        Axe,
        Kirk,
        Hammer,
        Pike,
        Sword,
        Bow
    }

    private static UserControlPerson _instance;

    public static UserControlPerson instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UserControlPerson>();
            }
            return _instance;
        }
    }

    public JoystickController joystick;

    /// <summary>
    /// Shown in first person only (the hands with their camera), and the other way round.
    /// </summary>
    public GameObject firstPerson;
    public GameObject thirdPerson;

    public Animator animatorFirst;
    public Animator animatorThird;

    /// <summary>
    /// The hand the fireball leaves from.
    /// </summary>
    public Transform fireBallPoint;

    public float runFactor = 2f;

    /// <summary>
    /// Multiplies the walking speed; the speed skill sets 2 and then 1 again.
    /// </summary>
    public float speed = 1f;

    /// <summary>
    /// Set by the run button (a toggle).
    /// </summary>
    public bool isRunning { get; set; }

    public bool isMovig { get; private set; }

    public bool isFirst { get; private set; }

    private MovementType movementType;
    private WeaponType weaponType;
    /// <summary>
    /// A swing, pick-up or shot is playing; movement states wait until it ends.
    /// </summary>
    private bool isAction;
    private bool isCraft;
    /// <summary>
    /// The camera switch has already moved this tutorial on.
    /// </summary>
    private bool stepCamera;
    private bool isWalk = true;
    private string animState;
    private CharacterController controller;

    #region Position

    public Vector3 position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public Quaternion rotation
    {
        get
        {
            return transform.rotation;
        }
        set
        {
            transform.rotation = value;
        }
    }

    public Vector3 GetFireBallPos()
    {
        return fireBallPoint.position;
    }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        _instance = this;
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        Vector2 input = MyPlayer.instance.inMenu ? Vector2.zero : joystick.input;
        bool move = input != Vector2.zero;
        if (move)
        {
            Transform view = Camera.main.transform;
            Vector3 forward = view.forward;
            forward.y = 0;
            Vector3 right = view.right;
            right.y = 0;
            Vector3 dir = forward.normalized * input.y + right.normalized * input.x;

            float walk = MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED_WALK) * speed;
            if (isRunning)
            {
                walk *= runFactor;
            }
            Vector3 motion = dir * walk * Time.deltaTime;
            if (controller != null)
            {
                controller.Move(motion);
            }
            else
            {
                transform.position += motion;
            }

            if (!isFirst && dir != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
        }

        // The footstep sounds only need to hear of changes.
        if (move != isMovig || isWalk == isRunning)
        {
            isMovig = move;
            isWalk = !isRunning;
            if (PlayerMoveSound.instance != null)
            {
                PlayerMoveSound.instance.SetIsMove(isMovig);
                PlayerMoveSound.instance.SetIsWalk(isWalk);
            }
        }

        if (!isAction)
        {
            Play(isCraft ? "Craft" : movementType + (!isMovig ? "Idle" : isRunning ? "Run" : "Walk"));
        }
    }

    #endregion

    #region Camera

    /// <summary>
    /// While the tutorial runs, the first switch of the camera moves it on (the step that shows
    /// the camera button waits for it); ResetSteps allows it again for a new tutorial.
    /// </summary>
    public void SetCamera(bool isFirst)
    {
        bool changed = this.isFirst != isFirst;
        this.isFirst = isFirst;
        firstPerson.SetActive(isFirst);
        thirdPerson.SetActive(!isFirst);

        if (changed && !stepCamera && !MyPlayer.instance.tutorial.tutorialQuest)
        {
            stepCamera = true;
            WorldEvents.TutorialNextStep();
        }
    }

    public void ResetSteps()
    {
        stepCamera = false;
    }

    #endregion

    #region Equipment

    /// <summary>
    /// Worked out again from what is equipped now, so it does not matter how often one equip
    /// calls it: two hands for a two-handed item, one hand for anything in either hand.
    /// </summary>
    public void SwitchMovementType()
    {
        PlayerItemsColection items = MyPlayer.instance.items;
        if (items.GetItemInSlotEqiped("BothArm"))
        {
            movementType = MovementType.TwoHand;
        }
        else if (items.GetItemInSlotEqiped("RightArm") || items.GetItemInSlotEqiped("LeftArm"))
        {
            movementType = MovementType.OneHand;
        }
        else
        {
            movementType = MovementType.Free;
        }
    }

    /// <summary>
    /// The swing follows the item: a two-handed item is the bow, a right-hand item goes by the end
    /// of its name (StoneAxe, BoneKirk, IronHammer, StonePike), other right-hand items are
    /// swords, and an empty right hand punches.
    /// </summary>
    public void SwitchWeaponType()
    {
        PlayerItemsColection items = MyPlayer.instance.items;
        PlayerItemsTemplate right = items.GetItemInSlot("RightArm");
        if (items.GetItemInSlotEqiped("BothArm"))
        {
            weaponType = WeaponType.Bow;
        }
        else if (right == null)
        {
            weaponType = WeaponType.Hand;
        }
        else
        {
            string name = right.itemInfo.GetName();
            weaponType = name.EndsWith("Axe") ? WeaponType.Axe
                : name.EndsWith("Kirk") ? WeaponType.Kirk
                : name.EndsWith("Hammer") ? WeaponType.Hammer
                : name.EndsWith("Pike") ? WeaponType.Pike
                : WeaponType.Sword;
        }
    }

    #endregion

    #region Actions

    /// <summary>
    /// Picking something up by hand.
    /// </summary>
    public void ActionButtonClick()
    {
        PlayAction("Take");
    }

    public void AttackButtonClick()
    {
        PlayAction(weaponType + "Attack");
    }

    /// <summary>
    /// A bow shot: the arrow leaves at once.
    /// </summary>
    public void AttackDistanceButtonClick()
    {
        PlayAction("BowShoot");
        ShootController.instance.Shoot();
    }

    /// <summary>
    /// Called half way through the cooldown; the movement states take over again.
    /// </summary>
    public void SetAttackAnimFalse()
    {
        isAction = false;
    }

    /// <summary>
    /// The casting pose while a fireball charges.
    /// </summary>
    public void SetCraft(bool value)
    {
        isCraft = value;
    }

    private void PlayAction(string state)
    {
        isAction = true;
        animState = null;
        Play(state);
    }

    private void Play(string state)
    {
        if (state == animState)
        {
            return;
        }
        animState = state;
        animatorFirst.Play(state);
        animatorThird.Play(state);
    }

    #endregion
}
