/*
 * Runs one animal's behaviour as a timer-driven state machine over a NavMeshAgent. Each
 * FixedUpdate counts down actionTime, asks AnimalsAutoTarget for the nearest target, and then
 * picks one branch: idle, eat, sleep or wander when nothing is near; otherwise attack, search,
 * chase or flee, depending on distance and the template's AI type. Moves are planned in two steps:
 * SetDestination stores a path and starts the walk animation, and FadeEnd later hands that path to
 * the agent. The fields nextState, actionTime and lastInDanger carry the decision from one tick to
 * the next. Attack events sent for this animal's uniqueId switch it into battle mode.
 */
using DG.Tweening;
using BelnoFen.Utility;
using Survival.Building;
using UnityEngine;
using UnityEngine.AI;
using Vector3 = UnityEngine.Vector3;

public class AnimalController : MonoBehaviour {
    /// <summary>
    /// nextState is the state the animal has most recently entered. WALK means a path is stored but
    /// not yet applied, and WALKING means the agent is following it.
    /// </summary>
    private enum AnimalState {
        IDLE,
        EAT,
        SLEEP,
        WALK,
        WALKING,
        FIND_TARGET,
        ATTACK_TARGET,
        DIE
    }

    public NPCSound snd;
    public AnimalsAutoTarget autoTarget;
    private Transform TargetObject;
    private Vector3 TargetPoint;
    private Vector3 SpawnPoint;
    private AnimalObject animalObject;
    private NPCTemplate template;
    private NavMeshAgent navAgent;
    private AnimalAnimator animator;
    private Transform thisTrans;
    private AnimalState nextState;
    private float dist, stopDist;

    private bool inDanger;
    private bool inBattle;
    private bool lastInDanger;
    public float SPEED_WALK;
    public float SPEED_RUN;
    public float STOPPING_DISTANCE;
    public float TARGET_RADIUS;

    private NavMeshPath path;
    private float actionTime = 1;
    public bool isDie;

    /// <summary>
    /// This is compared with squared distances, so it adds the two squares instead of squaring
    /// their sum. For example, STOPPING_DISTANCE 2 and TARGET_RADIUS 1 give 4 + 1 = 5, which is a
    /// reach of about 2.24 units.
    /// </summary>
    private float stoppingDistanceSqr {
        get { return STOPPING_DISTANCE * STOPPING_DISTANCE + TARGET_RADIUS * TARGET_RADIUS; }
    }

    /// <summary>
    /// Resets the battle flags, copies speeds and stopping distance from the template, and sizes
    /// the detector to danger_distance. Because OnEnable runs before a template exists, the spawn
    /// point is sampled again here.
    /// </summary>
    public void SetTemplate(NPCTemplate template) {
        inBattle = false;
        lastInDanger = false;
        this.template = template;
        STOPPING_DISTANCE = template.properties.stopping_distance;
        SPEED_WALK = template.stats.walk_speed;
        SPEED_RUN  = template.stats.run_speed;
        autoTarget.SetRadius(template.properties.danger_distance);
        UpdateSpawnPoint();
    }

    void OnEnable() {
        isDie = false;
        inBattle = false;
        lastInDanger = false;
        animalObject = GetComponent<AnimalObject>();
        animator = GetComponent<AnimalAnimator>();
        navAgent = GetComponent<NavMeshAgent>();
        thisTrans = transform;
        // This returns early while template is still null.
        UpdateSpawnPoint();
        autoTarget.Clear();
        Events.instance.AddListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
    }

    void OnDisable() {
        Events.instance.RemoveListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
    }

    /// <summary>
    /// Reacts only to events aimed at this animal. A calm animal is forced to idle, and actionTime
    /// is then zeroed; this must come after SetIdle, which sets a random 5 to 9 s wait, so that the
    /// next tick acts at once.
    /// </summary>
    void AttackUniqueObjectListener(EventAttackUniqueObject arg) {
        //Check
        if (arg.u_obj.uniqueId == animalObject.uniqueId) {
            inBattle = true;
            if (nextState == AnimalState.EAT ||
                nextState == AnimalState.IDLE ||
                nextState == AnimalState.SLEEP ||
                nextState == AnimalState.WALK ||
                nextState == AnimalState.WALKING) {
                SetIdle();
                actionTime = 0;
            }
        }
    }

    void FixedUpdate() {
        if (isDie) {
            return;
        }
        if (!navAgent.enabled) {
            return;
        }
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so actionTime counts
        // down in seconds.
        actionTime -= Time.deltaTime;
        UpdateInDanger();
        animator.inDanger = inDanger;

        // lastInDanger records whether the previous tick ran a danger branch. WalkFromTarget uses
        // it to detect the first tick of a threat.
        if (!inDanger) {
            RandomAction();
            lastInDanger = false;
            return;
        }
        // This is a squared distance, checked against stoppingDistanceSqr.
        dist = (TargetObject.transform.position - transform.position).sqrMagnitude;

        // Within reach, every type except SHY tries to attack.
        if (dist <= stoppingDistanceSqr && template.ai.type != NPCAIEnum.SHY) {
            AttackTarget();
            lastInDanger = true;
            return;
        }

        //Если в спокойном состоянии то ищем цель
        if (!inBattle && (nextState == AnimalState.IDLE || nextState == AnimalState.EAT || nextState == AnimalState.SLEEP)) {
            SetFindTarget();
            lastInDanger = true;
            return;
        }

        //Закончили поиск цели
        if (nextState == AnimalState.WALKING && !navAgent.hasPath) {
            SetIdle();
            lastInDanger = true;
            return;
        }

        //Напали на цель - охотится
        if (template.ai.type != NPCAIEnum.SHY || (template.ai.type == NPCAIEnum.INDIFFERENT && inBattle)) {
            // Every type except SHY reaches this branch, so the SHY branch below only runs for
            // SHY.
            WalkToTarget();
            lastInDanger = true;
            return;
        }

        //Тип Угроза когда его обижают
        if (template.ai.type == NPCAIEnum.SHY) {
            WalkFromTarget();
            lastInDanger = true;
            return;
        }
    }

    /// <summary>
    /// Re-plans the chase at run speed at most once per second, because actionTime is reset to 1
    /// after each new path.
    /// </summary>
    void WalkToTarget() {
        if (actionTime > 0) {
            return;
        }
        actionTime = 1;

        navAgent.speed = SPEED_RUN;
        MoveToPoint(TargetObject.transform.position);
    }

    /// <summary>
    /// On the first danger tick it flees at once, ignoring the timer. After that it picks a new
    /// flee point only when the timer has run out, no walk is pending, and any current path has 1
    /// unit or less left.
    /// </summary>
    void WalkFromTarget() {
        //вхожу в опасную зону - убегаем
        if (!lastInDanger) {
            navAgent.speed = SPEED_RUN;
            MoveToRandomPoint();
            return;
        }

        if (actionTime > 0) {
            return;
        }

        if (nextState == AnimalState.WALK || (nextState == AnimalState.WALKING && navAgent.remainingDistance > 1)) {
            return;
        }
        navAgent.speed = SPEED_RUN;
        MoveToRandomPoint();
    }

    /// <summary>
    /// Attacks only when facing within 30 degrees of the target and the cooldown has expired.
    /// Otherwise it pauses running tweens and turns at 30 degrees per second; for example, a 90
    /// degree offset takes a 3 s DOLookAt.
    /// </summary>
    void AttackTarget() {
        float angle = MyUtils.AngleAroundAxisZ(transform.forward, TargetObject.transform.position - transform.position);
        angle = Mathf.Abs(angle);
        if (angle < 30f) {
            if (actionTime < 0) {
                    SetAttack();
            }
            return;
        }

        Vector3 lookPoint = TargetObject.transform.position;
        lookPoint.y = transform.position.y;

        transform.DOPause();
        transform.DOLookAt(lookPoint, angle / 30f); //30 grad per 1 sec
    }

    /// <summary>
    /// The condition groups as WALK, or (WALKING with distance left beyond stopDist), or a running
    /// timer. While any of these holds, the current action continues.
    /// </summary>
    void RandomAction() {
        //Если в активе то не повторяем
        if (nextState == AnimalState.WALK ||
            nextState == AnimalState.WALKING && navAgent.remainingDistance - stopDist > 0 ||
            actionTime > 0) {
            return;
        }
        // GUARD animals never wander; they re-enter idle each time the timer expires.
        if (template.ai.type == NPCAIEnum.GUARD) {
            SetIdle();
            return;
        }
        //Рандом действия животное
        switch (Random.Range(1, 5)) {
            case 1: SetSleep(); break;
            case 2: SetEat(); break;
            case 3: SetIdle(); break;
            default:
                navAgent.speed = SPEED_WALK;
                MoveToRandomPoint();
                break;
        }
    }

    void MoveToRandomPoint() {
        // A stopping distance of zero makes a wander walk all the way to the sampled point.
        navAgent.stoppingDistance = stopDist = 0;
        NavMeshPath newPath = GetRandomDestination();
        SetDestination(newPath);
    }

    void MoveToPoint(Vector3 targetPos) {
        // A chase stops at STOPPING_DISTANCE + TARGET_RADIUS, which is the unsquared counterpart
        // of stoppingDistanceSqr.
        navAgent.stoppingDistance = stopDist = STOPPING_DISTANCE + TARGET_RADIUS;
        NavMeshPath newPath = GetDestination(targetPos);
        SetDestination(newPath);
    }

    /// <summary>
    /// A null path, which can come from a target that is too close or unreachable, or an agent that
    /// is off the mesh, drops the animal into idle. An animal that is already WALKING switches
    /// paths at once. Otherwise it enters WALK and waits for FadeEnd.
    /// </summary>
    void SetDestination(NavMeshPath newPath) {
        if (!navAgent.isOnNavMesh || newPath == null) {
            SetIdle();
            return;
        }
        path = newPath;

        // TargetPoint is set to the last corner of the path, which is its end point.
        TargetPoint = newPath.corners[path.corners.Length - 1];

        if (nextState == AnimalState.WALKING) {
            SetPath();
            return;
        }

        nextState = AnimalState.WALK;
        animator.SetWalk();
        animator.UpdateAnimator();
    }

    void SetSleep() {
        nextState = AnimalState.SLEEP;
        // The integer range gives 5 to 9 seconds before the next random choice.
        actionTime = Random.Range(5, 10);
        ResetPath();
        animator.SetSleep();
        animator.UpdateAnimator();
    }

    void SetEat() {
        nextState = AnimalState.EAT;
        actionTime = Random.Range(5, 10);
        ResetPath();
        animator.SetEat();
        animator.UpdateAnimator();
    }

    void SetFindTarget() {
        if (snd != null) {
            snd.FindTarget();
        }
        nextState = AnimalState.FIND_TARGET;
        // The search pose lasts 3 or 4 seconds. FadeEnd applies the stored path from this state.
        actionTime = Random.Range(3, 5);
        ResetPath();
        animator.SetFindTarget();
        animator.UpdateAnimator();
    }
    
    /// <summary>
    /// Fails without changing state when CheckCanAttack finds the line blocked. On success it
    /// reports the template's attack value to MyPlayer.instance and starts a cooldown of
    /// attack_speed / 1000 seconds; for example, 1500 gives 1.5 s.
    /// </summary>
    bool SetAttack() {
        if (!CheckCanAttack()) {
            return false;
        }

        if (snd != null) {
            snd.Attack();
        }
        MyPlayer.instance.PlayerAttacked(template.stats.attack);
        nextState = AnimalState.ATTACK_TARGET;
        actionTime = template.stats.attack_speed / 1000f;
        ResetPath();
        animator.SetAttack();
        animator.UpdateAnimator();
        return true;
    }

    public void SetIdle() {
        if (snd != null) {
            snd.Stand();
        }
        nextState = AnimalState.IDLE;
        actionTime = Random.Range(5, 10);
        ResetPath();
        animator.SetIdle();
        animator.UpdateAnimator();
    }

    /// <summary>
    /// Setting isDie stops all further FixedUpdate logic.
    /// </summary>
    public void SetDie() {
        if (snd != null) {
            snd.Death();
        }
        isDie = true;
        nextState = AnimalState.DIE;
        ResetPath();
        animator.SetDie();
        animator.UpdateAnimator();
    }

    /// <summary>
    /// Moves WALK to WALKING and applies the stored path, so a walk only starts when this is
    /// called. In FIND_TARGET it applies the path without changing state, and in every other state
    /// it does nothing.
    /// </summary>
    public void FadeEnd() {
        if (nextState == AnimalState.WALK) {
            nextState = AnimalState.WALKING;
            SetPath();
            return;
        }
        if (nextState == AnimalState.FIND_TARGET) {
            SetPath();
        }
    }

    void SetPath() {
        if (navAgent.isOnNavMesh == false) {
            SetIdle();
            return;
        }
        // A path the agent rejects drops the animal into idle instead of leaving it without a
        // destination.
        if (navAgent.SetPath(path) == false) {
            SetIdle();
            return;
        }
        navAgent.Resume();
    }

    /// <summary>
    /// Danger is suppressed while the player is in a menu, and for INDIFFERENT animals until they
    /// are attacked.
    /// </summary>
    void UpdateInDanger() {
        if (MyPlayer.instance.inMenu) {
            inDanger = false;
            return;
        }

        if ( template.ai.type == NPCAIEnum.INDIFFERENT && !inBattle ) {
            inDanger = false;
            return;
        }

        if (autoTarget != null) {
            TargetObject = autoTarget.GetTaret();
        }
        inDanger = TargetObject != null;
        if ( TargetObject != null ) {
            // An animal target contributes its own stopping_distance as TARGET_RADIUS. For any
            // other target, the previous value stays in place.
            AnimalObject animalObject = TargetObject.GetComponent<AnimalObject>();
            if ( animalObject ) {
                TARGET_RADIUS = animalObject.template.properties.stopping_distance;
            }
        }
    }

    void UpdateSpawnPoint() {
        if (template == null) {
            return;
        }
        NavMeshHit hit;
        // Snaps the current position onto the NavMesh within spawn_radius, across all areas (-1).
        // If no point is found, the old SpawnPoint is kept.
        if (NavMesh.SamplePosition(thisTrans.position, out hit, template.properties.spawn_radius, -1)) {
            SpawnPoint = hit.position;
        }
    }

    /// <summary>
    /// Tries up to 10 random points inside a sphere of spawn_radius around SpawnPoint. If the
    /// animal stands within reach of its spawn point and has a target, it next heads for the
    /// target, then for the spawn point itself. When every attempt fails it returns null, which
    /// leads to idle.
    /// </summary>
    NavMeshPath GetRandomDestination() {
        NavMeshPath path = new NavMeshPath();
        for (int i = 0; i < 10; i++) {
            Vector3 randomDirection = SpawnPoint + Random.insideUnitSphere * template.properties.spawn_radius;
            path = GetDestination(randomDirection);
            if (path != null) {
                return path;
            }
        }
        if ( MyUtils.getSqrDistanceXZ ( SpawnPoint, thisTrans.position ) < stoppingDistanceSqr && TargetObject != null ) {
            path = GetDestination( TargetObject.transform.position );
            if (path != null) {
                return path;
            }
        }
        path = GetDestination(SpawnPoint);
        if (path != null) {
            return path;
        }
        Debug.LogError("RandomDestination not found");
        return null;
    }

    /// <summary>
    /// Returns null for destinations closer, on the XZ plane, than the stopping distance, and for
    /// points that cannot be snapped to the mesh or reached by a computed path.
    /// </summary>
    NavMeshPath GetDestination(Vector3 targetPos) {
        //Destination to close
        if (MyUtils.getSqrDistanceXZ(targetPos, thisTrans.position) < stoppingDistanceSqr) {
            return null;
        }
        
        NavMeshHit hit;
        NavMeshPath path = new NavMeshPath();
        if (NavMesh.SamplePosition(targetPos, out hit, template.properties.spawn_radius, -1)
            && navAgent.CalculatePath(hit.position, path)) {
            return path;
        }
        return null;
    }

    /// <summary>
    /// Casts between two points raised by half STOPPING_DISTANCE on the animal and on the target.
    /// Any hit that is not tagged Player and does not share the target's tag blocks the attack.
    /// With no hits at all, the attack is allowed.
    /// </summary>
    bool CheckCanAttack() {
        Vector3 startPos = transform.position + transform.up * STOPPING_DISTANCE / 2f;
        Vector3 targetPos = TargetObject.transform.position + TargetObject.transform.up * STOPPING_DISTANCE / 2f;
        float dist = Vector3.Distance(startPos, targetPos);
        Vector3 deltaVec = targetPos - startPos;
        RaycastHit[] hits = Physics.RaycastAll(startPos, deltaVec, dist);
        foreach (RaycastHit hit in hits) {
            if (hit.collider.CompareTag("Player")) {
                continue;
            }
            if (hit.collider.CompareTag(TargetObject.tag)) {
                continue;
            }
            return false;
        }
        return true;
    }

    void ResetPath() {
        // ResetPath is only called when the agent is on the NavMesh.
        if (navAgent.isOnNavMesh) {
            navAgent.ResetPath();
        }
    }
}
