using UnityEngine;

/// <summary>
/// Plays the animal's states on its Animator. AnimalController records a state with one of the Set
/// methods and pushes it with UpdateAnimator; a new state is cross-faded, and when the fade has
/// played AnimalController.FadeEnd starts the movement that waited for it.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimalAnimator : MonoBehaviour {
    public enum AnimState {
        IDLE,
        WALK,
        RUN,
        EAT,
        SLEEP,
        FIND_TARGET,
        ATTACK,
        DIE
    }

    /// <summary>
    /// Seconds a cross-fade between two states takes.
    /// </summary>
    private const float FADE_TIME = 0.25f;

    /// <summary>
    /// Written by AnimalController every step: an animal in danger runs instead of walking.
    /// </summary>
    public bool inDanger;

    private AnimState nextState;
    private AnimState _animState;
    private Animator animator;

    /// <summary>
    /// The state the Animator plays now.
    /// </summary>
    public AnimState animState {
        get { return _animState; }
    }

    void Awake() {
        animator = GetComponent<Animator>();
    }

    public void SetWalk() {
        nextState = inDanger ? AnimState.RUN : AnimState.WALK;
    }

    public void SetSleep() {
        nextState = AnimState.SLEEP;
    }

    public void SetEat() {
        nextState = AnimState.EAT;
    }

    public void SetFindTarget() {
        nextState = AnimState.FIND_TARGET;
    }

    public void SetAttack() {
        nextState = AnimState.ATTACK;
    }

    public void SetIdle() {
        nextState = AnimState.IDLE;
    }

    public void SetDie() {
        nextState = AnimState.DIE;
    }

    /// <summary>
    /// An attack is played again on every bite; any other state only when it changes.
    /// </summary>
    public void UpdateAnimator() {
        if (nextState == _animState && nextState != AnimState.ATTACK) {
            return;
        }
        _animState = nextState;
        animator.CrossFade(_animState.ToString(), FADE_TIME);
        CancelInvoke("FadeEnd");
        Invoke("FadeEnd", FADE_TIME);
    }

    void FadeEnd() {
        GetComponent<AnimalController>().FadeEnd();
    }
}
