/*
 * A magic ball spawned by Civilization. It grows and shrinks through the base ball logic and
 * damages the player it touches, with damage scaled by the caster's improvement count and the
 * player's fragility.
 */
using UnityEngine;

public class CivilizationMagic_Controller : Ball_Controller
{
    private Civilization civilization;

    [Header("Sound Effects")]
    public AudioSource hitPlayerSound;

    protected override void Update()
    {
        base.Update();
    }

    public void SetupCivilizationMagic(Civilization _civilization, float _maxSize)
    {
        civilization = _civilization;
        // The float becomes the ball's max scale. Civilization passes its improvement count here.
        maxSize = _maxSize;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);

        // A ball whose Civilization has been destroyed deals no damage.
        if (civilization == null)
            return;

        Player player = collision.GetComponent<Player>();

        if (player != null)
        {
            PlayerStats playerStats = collision.GetComponent<PlayerStats>();
            // 实际造成魔法伤害 (根据受击者的虚弱程度而造成伤害)
            int totalDamageDo = (int)Mathf.Ceil(civilization.civilizationDamage.GetValue() * (civilization.skillBaseRate + civilization.onceSkillIncreasedRate * civilization.currentImprovedTimes) * (1 + playerStats.fragility.GetValue()));
            playerStats.TakeDamge(totalDamageDo);

            // 实例化hit
            GameObject hit = Instantiate(civilization.hit, player.playerCenterTransform.position, Quaternion.identity);
            // The hit effect is parented to the player so it follows them.
            hit.transform.parent = player.transform;
            hit.GetComponent<Hit_Controller>().SetupHit(Color.white);

            // 音效
            hitPlayerSound.pitch += UnityEngine.Random.Range(-0.1f, 0.1f);
            hitPlayerSound.Play();
        }
    }
}
