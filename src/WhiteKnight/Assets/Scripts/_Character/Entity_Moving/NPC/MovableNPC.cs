/*
 * Makes an NPC patrol by alternating idle and walking on a timer and turn around when a raycast
 * ahead hits a blocking layer; turns rotate the animator's object 180 degrees over time and toggle
 * facingRight only when finished. A Player entering the trigger makes it attracted: it stops,
 * faces the player and counts down waitTalkTimer. Leaving the trigger, or the countdown ending
 * while the talk button is up or the talk UI holds another NPC, starts a recovery coroutine that
 * clears the attraction, waits two seconds and turns back to the heading saved in
 * originalFacingRight.
 */
using System.Collections;
using UnityEngine;

public class MovableNPC : NPC {
    /// <summary>
    /// Seconds loaded into waitTalkTimer on attraction, counted down before the NPC may start
    /// turning back.
    /// </summary>
    [SerializeField] private float waitTalkDuration = 6.25f;
    public bool isAttracted;
    /// <summary>
    /// Heading to restore after an attraction; set on attraction and after obstacle turns made
    /// outside an attraction or recovery.
    /// </summary>
    [SerializeField] private float originalFacingRight;
    [Header("Talk wait info")]
    [SerializeField] private float waitTalkTimer;
    [Header("Flip info")]
    [SerializeField] private float facingRight = 1;
    private Coroutine flipCoroutine;
    private Coroutine recoverDirectionCoroutine;
    [SerializeField] private Transform flipCheck;
    [SerializeField] private float flipCheckDistance;
    [SerializeField] private LayerMask need2FlipLayerMask;
    [Header("Move info")]
    [SerializeField] private float moveSpeed = 6.75f;
    public bool canMove;
    [Header("State info")]
    protected Coroutine moveWaitCoroutine;
    [SerializeField] private float stateTimer;
    [SerializeField] protected bool isMoving;
    [SerializeField] protected bool isIdle;
    [SerializeField] private float moveDuration;
    [SerializeField] private float idleDuration;

    public Rigidbody2D rb {get; private set;}

    protected override void Awake() {
        base.Awake();
        this.rb = GetComponent<Rigidbody2D>();
    }

    protected override void Start() {
        base.Start();
        this.canMove = true;
        this.isAttracted = false;
        this.isMoving = false;
        this.isIdle = false;
        // Starts idle with stateTimer at zero, so the first walk waits idleDuration.
        this.SetIdleState(true);
    }

    protected override void Update() {
        base.Update();

        if (this.isAttracted) {
            this.AdjustTalkFacingDirection();
            // && binds tighter than ||, so this holds when the talk button is showing or Talk_UI
            // refers to another NPC.
            if (!this.talkButton.activeSelf && Talk_UI.instance.npc != this || this.talkButton.activeSelf) {
                if (this.waitTalkTimer > 0) {
                    this.waitTalkTimer -= Time.deltaTime;
                    return;
                }
                if (this.recoverDirectionCoroutine != null) StopCoroutine(this.recoverDirectionCoroutine);
                
                // The recovery clears isAttracted at once, so this branch starts it only once per
                // attraction.
                this.recoverDirectionCoroutine = StartCoroutine(this.SetIntpOriginalDirection());
            }
        }
        else {
            if (this.IsBlockedWay()) this.Flip();
            // While a recovery runs, the idle/walk cycle is paused but obstacle turns are still
            // checked.
            if (this.recoverDirectionCoroutine != null) return;
            this.HandleAnimationStates();
        }
    }

    private void Flip() {
        // The target is 180 degrees past the current local Y; while a turn runs, further calls are
        // ignored, so repeated raycast hits mid-turn start nothing.
        Quaternion rotation = Quaternion.Euler(0, this.anim.gameObject.transform.localEulerAngles.y + 180, 0);
        if (this.flipCoroutine == null) this.flipCoroutine = StartCoroutine(this.SmoothRotate(rotation, 0.225f));
    }    

    private void AdjustTalkFacingDirection() {
        float distanceX = PlayerManager.instance.player.transform.position.x - transform.position.x;
        // With the player at x=5, the NPC at x=3 and facingRight -1, the product is -2, so it
        // turns toward the player.
        if (distanceX * this.facingRight < 0) this.Flip();
    }

    private void HandleAnimationStates() {
        // With idleDuration 2 and moveDuration 3: idle until 2 s, walking until 5 s, then idle
        // again with the timer reset.
        this.stateTimer += Time.deltaTime;
        if (!this.isMoving && this.stateTimer >= this.idleDuration && this.moveWaitCoroutine == null) {
            this.moveWaitCoroutine = StartCoroutine(this.SetMoveState(true));
        }
        if (!this.isIdle && this.stateTimer >= this.moveDuration + this.idleDuration) {
            this.SetIdleState(true);
            this.stateTimer = 0f;
        }
        // Velocity is reapplied every frame while walking, with vertical speed forced to zero.
        if (isMoving) rb.velocity = new Vector2(this.facingRight * moveSpeed, 0);
    }

    protected virtual IEnumerator SetMoveState(bool state) {
        while (this.flipCoroutine != null) yield return null;
        while (!this.canMove) yield return null;
        
        // Cleared after the waits so a later Update can start a new wait if this one gives up
        // because of an attraction.
        this.moveWaitCoroutine = null;
        if (this.isAttracted) yield break;
        
        this.isIdle = !state;
        this.anim.SetBool("isIdle", this.isIdle);
        this.isMoving = state;
        this.anim.SetBool("isMoving", this.isMoving);
    }

    protected virtual void SetIdleState(bool state) {
        this.isMoving = !state;
        this.anim.SetBool("isMoving", this.isMoving);
        this.isIdle = state;
        this.anim.SetBool("isIdle", this.isIdle);
    }

    #region NPC to fit player
    protected virtual void SetAttractedState() {
        this.originalFacingRight = this.facingRight;
        this.isAttracted = true;
        this.SetIdleState(true);
        this.waitTalkTimer = this.waitTalkDuration;
    }

    private IEnumerator SmoothRotate(Quaternion targetRotation, float duration) {
        Quaternion startRotation = this.anim.gameObject.transform.localRotation;
        float timeElapsed = 0f;
        while (timeElapsed < duration) {
            this.anim.gameObject.transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, timeElapsed / duration);
            timeElapsed += Time.deltaTime;
            yield return null;
        }
        this.anim.gameObject.transform.localRotation = targetRotation;
        // Obstacle turns outside an attraction become the heading to restore, since facingRight is
        // read before it toggles.
        if (!this.isAttracted && this.recoverDirectionCoroutine == null) this.originalFacingRight = this.facingRight;
        // Toggled only after the rotation, so the raycast keeps pointing the old way during the
        // turn.
        this.facingRight *= -1;
        this.flipCoroutine = null;
    }

    private IEnumerator SetIntpOriginalDirection() {
        if (!gameObject.activeSelf) yield break;

        // Clearing this lets Update leave the attracted branch and lets OnTriggerEnter2D attract
        // again.
        this.isAttracted = false;
        bool isInterruptedByAgain = false;

        int waitDuration = 2;
        int elapsedTime = 0;
        // Two one-second waits, checking before each whether the player re-attracted the NPC.
        while (elapsedTime < waitDuration) {
            if (this.isAttracted) {
                isInterruptedByAgain = true;
                yield break;
            }
            yield return new WaitForSeconds(1);
            ++elapsedTime;
        }

        // Turns back only when the signs differ, e.g. original 1 and current -1 give -1.
        if (!isInterruptedByAgain && this.originalFacingRight * this.facingRight < 0) this.Flip();

        this.recoverDirectionCoroutine = null;
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);
        if (!gameObject.activeSelf) return;
        if (collision.GetComponent<Player>() != null && !this.isAttracted) {
            this.SetAttractedState();
        }
    }

    protected override void OnTriggerExit2D(Collider2D collision) {
        base.OnTriggerExit2D(collision);
        if (!gameObject.activeSelf) return;
        if (collision.GetComponent<Player>() != null && this.isAttracted) {
            if (this.recoverDirectionCoroutine != null) StopCoroutine(this.recoverDirectionCoroutine);
            this.recoverDirectionCoroutine = StartCoroutine(this.SetIntpOriginalDirection());
        }
    }
    #endregion    

    /// <summary>
    /// True when a collider on need2FlipLayerMask lies within flipCheckDistance ahead of flipCheck.
    /// </summary>
    private bool IsBlockedWay() => Physics2D.Raycast(this.flipCheck.position, this.facingRight > 0 ? Vector2.right : Vector2.left, this.flipCheckDistance, this.need2FlipLayerMask);
    private void OnDrawGizmos() => Gizmos.DrawLine(this.flipCheck.position, new Vector3(this.flipCheck.position.x + this.facingRight * this.flipCheckDistance, this.flipCheck.position.y));
}
