/*
 * Base of every player state. Enter clears the attack trigger, sets the state's animator bool and
 * caches the Rigidbody2D; Exit clears that bool. Update refreshes the player's ground, wall,
 * ceiling and horizontal step flags and the animator's yVelocity. Subclasses call base first so
 * their checks read current flags.
 */
using UnityEngine;

public class PlayerState
{
    protected PlayerStateMachine stateMachine;
    protected Player player;

    protected Rigidbody2D rb;

    /// <summary>
    /// Set by AnimationFinishTrigger and cleared on each Enter, so a trigger from an earlier visit
    /// cannot end the next one.
    /// </summary>
    protected bool attackEndTriggerCalled;

    private string animBoolName;
    protected float stateTimer;
    protected float originalXSpeed;

    public PlayerState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName)
    {
        player = _player;
        stateMachine = _stateMachine;
        animBoolName = _animBoolName;
    }

    public virtual void Enter()
    {
        attackEndTriggerCalled = false;

        player.anim.SetBool(animBoolName, true);

        rb = player.rb;
    }

    public virtual void Update()
    {
        player.isGrounded = player.isGroundedDetected();
        player.isWalled = player.isWalledDetected();
        player.isCeilinged = player.isCeilingedDetected();
        player.isSteppedX = player.isSteppedXDetected();

        player.anim.SetFloat("yVelocity", rb.velocity.y);
    }

    public virtual void Exit()
    {
        player.anim.SetBool(animBoolName, false);
    }

    public virtual void AnimationFinishTrigger()
    {
        attackEndTriggerCalled = true;
    }

    //蹲伏、滑铲、突进时碰撞器缩为一半高度（脚底不动），否则恢复原样
    protected void CapsuleColliderController(bool _isChanged)
    {
        if (_isChanged)
        {
            player.capsuleCollider.size = new Vector2(player.originalSize.x, player.originalSize.y * 0.5f);
            // Example: a size y of 2 with offset y 0 becomes size y 1 with offset y -0.5, so the
            // bottom stays at -1.
            player.capsuleCollider.offset = new Vector2(player.originalOffset.x, player.originalOffset.y - player.originalSize.y * 0.25f);
        }
        else
        {
            player.capsuleCollider.size = player.originalSize;
            player.capsuleCollider.offset = player.originalOffset;
        }
    }
}
