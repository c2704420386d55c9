/*
 * Black hole state. Enter freezes the player in place without gravity, hides the model, crystals
 * and health bar, and makes them invincible and unselectable. Update tries the skill once per
 * entry and waits for player.skillOver before going to idle. Exit undoes each of those changes and
 * fades the model back in from transparent.
 */
using UnityEngine;

public class PlayerBlackholeState : PlayerState
{
    bool skillUsed;
    public PlayerBlackholeState(Player _player, PlayerStateMachine _stateMachine, string _animBoolName) : base(_player, _stateMachine, _animBoolName)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.SetVelocity(0, 0);
        player.isKilling = true;
        skillUsed = false;
        // Cleared on entry so a true value left from an earlier use cannot end this state on its
        // first frame.
        player.skillOver = false;

        // With zero velocity and zero gravity, the player stays at the spot where the skill
        // started.
        rb.gravityScale = 0;
        player.gameObject.layer = LayerMask.NameToLayer("UnableSelect");  //黑洞技能状态下，角色为不可选中状态

        player.anim.gameObject.SetActive(false);  //隐藏角色模型

        player.HideAllCrystals();

        player.HidePlayerHealthBar();

        AudioManager.instance?.PlaySFX(16, null);

        player.playerStats.invincibleState = true;    //无敌状态
    }

    public override void Exit()
    {
        base.Exit();

        player.isKilling = false;
        rb.gravityScale = player.originalGravity;
        player.gameObject.layer = LayerMask.NameToLayer("Player");    //将层数恢复正常状态

        // Alpha starts at 0 so that FadeIn brings the model back from fully transparent.
        player.spriteRenderer.color = new Color(1, 1, 1, 0);
        player.anim.gameObject.SetActive(true);     //显示角色模型
        player.StartCoroutine(player.FadeIn());     //渐显动画


        player.ShowAllCrystals();    //显示角色头顶上的水晶
        // The health bar comes back only when the options menu enables it, even though Enter
        // always hides it.
        if(UI.instance.GetOptionsUI().healthBarUse)
            player.ShowPlayerHealthBar();
        player.playerStats.invincibleState = false;
    }

    public override void Update()
    {
        base.Update();

        if (player.xInput * player.facingRight < 0)        //冲入黑洞内，翻转角色
            player.Flip();

        // This is checked before the skill call, so a finished skill ends the state before
        // anything else runs.
        if (player.skillOver)      //黑洞技能结束时，状态变为闲置状态，此时黑洞不存在
        {
            player.stateMachine.ChangeState(player.idleState);
            return;
        }

        if (!skillUsed)   //每次进入黑洞状态下，只触发一次技能
        {
            if (player.skill.blackhole.SkillReady())
                player.skill.blackhole.UseSkill();
            // The flag is set whether or not the skill was ready, so each entry makes only one
            // attempt.
            skillUsed = true;
        }
    }
}
