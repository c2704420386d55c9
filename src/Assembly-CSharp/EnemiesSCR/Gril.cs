/*
 * Gril is a minion enemy that ignores collisions with the player and runs a single move state,
 * built in Awake and started in Start. On the ground and outside aggro, its flip rule turns it
 * around when there is air ahead, a wall or a step. On death it halts and fades out through the
 * FadeOut coroutine. Its damage, revive and gizmo overrides only forward to the base class.
 */
using UnityEngine;

public class Gril : Enemy
{
    public GrilMoveState moveState { get; private set; }
    protected override void Awake()
    {
        base.Awake();
        // The state has to exist before Start hands it to the state machine, so it is created in
        // Awake.
        moveState = new GrilMoveState(this, stateMachine, "Move", this);
    }
    protected override void Start()
    {
        base.Start();
        IgnorePlayerCollision();
        enemyType = EnemyType.Minion;
        stateMachine.Initialize(moveState);
    }
    protected override void Update()
    {
        base.Update();
    }

    protected override void FlipController()
    {
        base.FlipController();
        if (isGrounded && !isInAggro)
        {
            if (isAirAheaded || isWalled || isSteppedX)
            {
                Flip();
            }
        }
    }

    public override void AbstructControl(DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        base.AbstructControl(_damageType, _transform, _pastTransform);
    }

    public override void PastDamage(Transform _playertransform, Transform _pastTransform)
    {
        base.PastDamage(_playertransform, _pastTransform);
    }
    public override void RegularDamage(Transform _transform)
    {
        base.RegularDamage(_transform);
    }
    public override void SwordFlyDamage(Transform _transform)
    {
        base.SwordFlyDamage(_transform);
    }
    public override void FrozenDamage()
    {
        base.FrozenDamage();
    }
    public override void ThunderDamage(Transform _transform)
    {
        base.ThunderDamage(_transform);
    }
    public override void FiredDamage(Transform _transform)
    {
        base.FiredDamage(_transform);
    }

    public override void Death()
    {
        base.Death();
        // Velocity is zeroed before the fade so the body does not keep sliding while it fades.
        SetVelocity(0, 0);
        StartCoroutine(FadeOut());
    }

    public override void Revive()
    {
        base.Revive();
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}
