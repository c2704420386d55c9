/*
 * Drives the sword throw: aim direction, a pool of trajectory dots and spawning the sword with the
 * current settings. It keeps two separate axes. swordLevel (Wood, Iron, Steel) adds fixed player
 * stat modifiers on unlock and removes the same values on lock. swordType (Inf, Lighting, Bounce)
 * is passed to each spawned sword and decides what UseSkill does. Start builds the dot pool and
 * seeds the default aim angle before reading the skill tree slots. Update lets infCombos decay
 * once the InfSword decrease window has passed.
 */
using UnityEngine;

// Control the various circumstances of SwordState - ThrowSword
public class Skill_SwordThrow : Skill
{
    /// <summary>
    /// Slots for the three sword levels; the type slots are declared below.
    /// </summary>
    [SerializeField] private SkillTreeSlot_UI unlockButtonOfWoodSword;
    [SerializeField] private SkillTreeSlot_UI unlockButtonOfIronSword;
    [SerializeField] private SkillTreeSlot_UI unlockButtonOfSteelSword;

    // Records current SwordType
    public SwordType swordType;
    public SwordKind swordLevel;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfInfSword;
    public SkillTreeSlot_UI unlockButtonOfLightingSword;
    public SkillTreeSlot_UI unlockButtonOfBounceSword;
    
    [Header("Sword Throw info")] 
    [SerializeField] private GameObject swordPrefab;
    [SerializeField] private float swordGravity;
    public Vector2 launchDir;
    public Vector2 finalDirection;

    [Header("Aim dots")] 
    [SerializeField] private int numberDots;
    [SerializeField] private GameObject dotPrefab;
    [SerializeField] private Transform dotsParent;
    public float spaceBetweenDots;

    [Header("Aim details")]
    [SerializeField] private float sensitivity;
    public float holdTime;
    public float originalHoldTime;
    public bool hasRefreshedAngle;
    public GameObject[] dots;


    [Header("InfSword info")] 
    // InfSword
    //--------------
    public int infCombos;
    public int maxInfCombos;
    public float infIncreaserate;   // Convertion rate for heal to cooldown (for InfSword)
    public float infRate;
    public float lastTimeSetDecrease;
    public float decreaseLastingWindow;
    //--------------

    [Header("LightingSword info")]
    // LightingSword
    //--------------
    public bool lightingAttack;
    public float lightRate;
    public float lightAttackRate;
    public float freezeDuration;
    //--------------

    [Header("BouncySword info")]
    // BouncySword
    //--------------
    public int maxAmountBouncy;
    /// <summary>
    /// Reset to maxAmountBouncy in Start and handed to every sword CreateSword spawns.
    /// </summary>
    public int amountOfBouncy;
    [SerializeField] private float bouncySpeed;

    [Space]
    public float bouncyReturnBaseRate;
    public float bouncyReturnIncreaseRate;

    public float bouncyBaseRate;
    public float bouncyIncreaseRate;
    //--------------

    // MonoBehaviour
    //--------------------------------------------------------
    protected override void Start() {
        base.Start();

        GenerateDots();
        // Default aim angle measured from straight up: 2π/5 rad, about 72°. AimDirection flips it
        // to the facing side.
        originalHoldTime = Mathf.PI*2/5;

        amountOfBouncy = maxAmountBouncy;

        InitSwordThrowSkill();  // include all characteristics
    }

    protected override void Update() {
        base.Update();

        // Regardless of time stop influence
        if (swordType == SwordType.None && Time.time > lastTimeSetDecrease + decreaseLastingWindow && infCombos > 0){
            infCombos--;
        }
    }
    //--------------------------------------------------------

    // Charateristic function
    //--------------------------------------------------------
    public GameObject CreateSword() {
        // The sword spawns at attackCheck with this object's rotation. SetupSword receives the
        // current type and tuning values, then the aim dots are hidden.
        GameObject newSword = Instantiate(swordPrefab, player.attackCheck.position, transform.rotation);
        newSword.GetComponent<SwordThrow_Skill_Controller>().SetupSword(
            swordType, 
            finalDirection, 
            swordGravity,
            freezeDuration,
            amountOfBouncy,
            bouncySpeed);

        DotsActive(false);
        
        return newSword;
    }

    public Vector2 AimDirection() {
        // UI
        if (!hasRefreshedAngle) {
            // Seeds the angle once, scaled by player.facingRight, so a value of -1 mirrors 72° to
            // the left. hasRefreshedAngle keeps later calls from re-seeding until something clears
            // it.
            holdTime = originalHoldTime*player.facingRight;
            hasRefreshedAngle = true;
        }

        // Coordinate
        Vector2 playerPos = player.transform.position;
        // Starts as straight up, (0,1).
        Vector2 aimDir = (new Vector2(playerPos.x, playerPos.y+1) - playerPos).normalized;

        if (UI.instance.GetOptionsUI().mouseUse){
            // In mouse mode the direction is the normalized vector from the player to the cursor
            // in world space.
            aimDir = ((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - playerPos).normalized;
            holdTime = aimDir.x;
        }
        else {
            if (player.xInput < 0) {
                holdTime -= Time.deltaTime*sensitivity; 
            }
            else if (player.xInput > 0) {
                holdTime += Time.deltaTime*sensitivity;
            }

            // holdTime is an angle from vertical, moved by horizontal input at sensitivity radians
            // per second. Clamping to ±π/2 keeps cos non-negative, so the aim never points below
            // horizontal. For example, holdTime π/2 gives (1,0).
            holdTime = Mathf.Clamp(holdTime, -Mathf.PI/2, Mathf.PI/2);

            aimDir.x = Mathf.Sin(holdTime);
            aimDir.y = Mathf.Cos(holdTime);
        }

        return aimDir.normalized;
    }
    //--------------------------------------------------------

    // Dots Related 
    //--------------------------------------------------------
    public void DotsActive(bool _isActive) {
        // Shows or hides every pooled dot at once.
        for (int i = 0; i < dots.Length; i++) {
            dots[i].SetActive(_isActive);
        }
    }

    private void GenerateDots() {
        // The pool is built once, parented to dotsParent and hidden until aiming turns it on.
        dots = new GameObject[numberDots];
        for (int i = 0; i < numberDots; i++) {
            dots[i] = Instantiate(dotPrefab, player.attackCheck.position, Quaternion.identity, dotsParent);
            dots[i].SetActive(false);
        }
    }

    public Vector2 DotsPosition(float t) {
        // 初速度乘以方向
        Vector2 dir = AimDirection();
        // Projectile position at time t: origin + dir·launchDir·t + ½·g·swordGravity·t², where
        // Vector2 * Vector2 multiplies each component. With dir (0,1), launchDir (10,10), g
        // (0,-9.81), swordGravity 2 and t 0.5, y = 5 - 2.4525 = 2.5475 above attackCheck.
        Vector2 position = (Vector2)player.attackCheck.position + (dir*launchDir*t) + 0.5f*(Physics2D.gravity*swordGravity)*(t*t);
        
        return position;
    }
    //--------------------------------------------------------

    public override void UseSkill()
    {
        #region 第一大类
        // InfSword - will trigger the decrease skill
        if (swordType == SwordType.InfSword){
            // Only InfSword and BounceSword go through the base UseSkill and raise onSkillUse.
            // LightingSword only arms lightingAttack and updates the UI.
            base.UseSkill();

            // Heal or Damage will trigger this
            if (onSkillUse != null){
                onSkillUse.Invoke();
            }

            // Restamping this postpones the infCombos decay in Update.
            lastTimeSetDecrease = Time.time;
        }

        // LightingSword
        if (swordType == SwordType.LightingSword){
            // Sets a flag that nothing in this class clears.
            lightingAttack = true;

            InGame_UI.instance.SetSwordSkillRelatedImageOne();
        }

        // BounceSword
        if (swordType == SwordType.BounceSword){
            base.UseSkill();

            if (onSkillUse != null){
                onSkillUse.Invoke();
            }
        }
        #endregion
    }

    private void InitSwordThrowSkill() {
        swordType = SwordType.None;
        swordLevel = SwordKind.None;

        // Wood sword will definitely come first
        if (unlockButtonOfWoodSword.unlocked){
            // Without the Wood slot nothing else is read, so level and type stay None.
            UnlockWoodSword();
        } else {
            return;
        }

        // Iron sword and Steel sword
        if (unlockButtonOfIronSword.unlocked){
            // Iron and Steel are checked separately, so Steel applies its modifiers whether or not
            // Iron is unlocked.
            UnlockIronSword();
        }
        if (unlockButtonOfSteelSword.unlocked){
            UnlockSteelSword();
        }

        // Only one sword type is applied, by priority Inf, then Lighting, then Bounce.
        if (unlockButtonOfInfSword.unlocked){
            UnlockInfSword();
        } else if (unlockButtonOfLightingSword.unlocked){
            UnlockLightingSword();
        } else if (unlockButtonOfBounceSword.unlocked){
            UnlockBounceSword();
        }
    }

    /// <summary>
    /// Clicking a locked slot unlocks it and clicking an unlocked one locks it. OnDisable removes
    /// the same twelve handlers.
    /// </summary>
    private void OnEnable() {
        unlockButtonOfInfSword.onClickWhenLocked+= UnlockInfSword;
        unlockButtonOfInfSword.onClickWhenUnlocked+= LockInfSword;

        unlockButtonOfLightingSword.onClickWhenLocked+= UnlockLightingSword;
        unlockButtonOfLightingSword.onClickWhenUnlocked+= LockLightingSword;

        unlockButtonOfBounceSword.onClickWhenLocked+= UnlockBounceSword;
        unlockButtonOfBounceSword.onClickWhenUnlocked+= LockBounceSword;

        unlockButtonOfWoodSword.onClickWhenLocked+= UnlockWoodSword;
        unlockButtonOfWoodSword.onClickWhenUnlocked+= LockWoodSword;

        unlockButtonOfIronSword.onClickWhenLocked+= UnlockIronSword;
        unlockButtonOfIronSword.onClickWhenUnlocked+= LockIronSword;

        unlockButtonOfSteelSword.onClickWhenLocked+= UnlockSteelSword;
        unlockButtonOfSteelSword.onClickWhenUnlocked+= LockSteelSword;
    }

    private void OnDisable() {
        unlockButtonOfInfSword.onClickWhenLocked-= UnlockInfSword;
        unlockButtonOfInfSword.onClickWhenUnlocked-= LockInfSword;

        unlockButtonOfLightingSword.onClickWhenLocked-= UnlockLightingSword;
        unlockButtonOfLightingSword.onClickWhenUnlocked-= LockLightingSword;

        unlockButtonOfBounceSword.onClickWhenLocked-= UnlockBounceSword;
        unlockButtonOfBounceSword.onClickWhenUnlocked-= LockBounceSword;

        unlockButtonOfWoodSword.onClickWhenLocked-= UnlockWoodSword;
        unlockButtonOfWoodSword.onClickWhenUnlocked-= LockWoodSword;

        unlockButtonOfIronSword.onClickWhenLocked-= UnlockIronSword;
        unlockButtonOfIronSword.onClickWhenUnlocked-= LockIronSword;

        unlockButtonOfSteelSword.onClickWhenLocked-= UnlockSteelSword;
        unlockButtonOfSteelSword.onClickWhenUnlocked-= LockSteelSword;
    }

    private void UnlockInfSword() {
        // A way to exclude skills (UI)
        // 为了保证如果玩家同时解锁多个的情况放下的处理方法
        swordType = SwordType.InfSword;
        // Restores the cooldown saved by the last type lock, so switching types keeps a running
        // cooldown. Zero is treated as nothing saved.
        if (coolDownTimerTemp != 0){
            coolDownTimer = coolDownTimerTemp;
        }

        // storage
        InGame_UI.instance.SetSwordCurrentStorage(0);
    }
    
    private void UnlockLightingSword() {
        player.hasSword = true;
        swordType = SwordType.LightingSword;
        if (coolDownTimerTemp != 0){
            coolDownTimer = coolDownTimerTemp;
        }

        // skill usage
        InGame_UI.instance.SetSwordCurrentStorage(-2);
    }

    private void UnlockBounceSword() {
        player.hasSword = true;
        swordType = SwordType.BounceSword;
        if (coolDownTimerTemp != 0){
            coolDownTimer = coolDownTimerTemp;
        }

        // skill usage
        InGame_UI.instance.SetSwordCurrentStorage(0);
    }

    private void UnlockWoodSword() {
        swordLevel = SwordKind.WoodSword;
        // Each level unlock adds a fixed stat change. The matching lock method must remove exactly
        // the same value.
        player.playerStats.damage.AddMultiplier(1.25f);
    }

    private void UnlockIronSword() {
        swordLevel = SwordKind.IronSword;
        player.playerStats.physicsDamageIncrease.AddModifier(25);
    }

    private void UnlockSteelSword() {
        swordLevel = SwordKind.SteelSword;
        player.playerStats.criticalChance.AddModifier(20);
        player.playerStats.criticalPower.AddModifier(100);
    }

    /// <summary>
    /// Each type lock clears the type and saves the running cooldown for the next type unlock to
    /// restore.
    /// </summary>
    private void LockInfSword() {
        swordType = SwordType.None;
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockLightingSword() {
        swordType = SwordType.None;
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockBounceSword() {
        swordType = SwordType.None;
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockWoodSword() {
        swordLevel = SwordKind.None;
        player.playerStats.damage.RemoveMultiplier(1.25f);
    }

    private void LockIronSword() {
        // Locking a level steps swordLevel down one rank and removes only that level's own
        // modifier.
        swordLevel = SwordKind.WoodSword;
        player.playerStats.physicsDamageIncrease.RemoveModifier(25);
    }

    private void LockSteelSword() {
        swordLevel = SwordKind.IronSword;
        player.playerStats.criticalChance.RemoveModifier(20);
        player.playerStats.criticalPower.RemoveModifier(100);
    }
}
