/*
 * Picks up the parent ItemObject when a living Player touches this trigger, and can switch the
 * trigger off for turnOffDuration seconds so that a just-dropped item is not collected at once.
 */
using System.Collections;
using UnityEngine;

public class ItemObjectTrigger : MonoBehaviour
{
    [SerializeField] private float turnOffDuration;

    public BoxCollider2D boxCollider { get; private set; }
    private ItemObject myItemObject => GetComponentInParent<ItemObject>();

    private void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.GetComponent<Player>();
        if (player != null)
        {
            if (player.stats.isDead)
            {
                return;
            }

            // Disabling the collider first stops a further overlap from calling PickUpItem a
            // second time.
            boxCollider.enabled = false;
            myItemObject.PickUpItem();
        }
    }

    private IEnumerator TurnOffCollision()
    {
        boxCollider.enabled = false;
        yield return new WaitForSeconds(turnOffDuration);
        boxCollider.enabled = true;
    }

    public void StartTurnOffCollisionCoroutine()
    {
        StartCoroutine(TurnOffCollision());
    }
}
