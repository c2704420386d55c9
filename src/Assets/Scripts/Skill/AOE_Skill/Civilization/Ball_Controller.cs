/*
 * Base behaviour for growing ball effects. While canGrow is set, the ball eases its scale toward
 * maxSize each frame and snaps to maxSize once it is within 0.01. After 1.25 seconds it shrinks
 * linearly and then destroys itself. Subclasses add hit behaviour by overriding OnTriggerEnter2D.
 */
using System.Collections;
using UnityEngine;

public class Ball_Controller : MonoBehaviour
{
    public bool canGrow = true;
    public float maxSize;
    public float growSpeed;
    public float shrinkSpeed;

    protected virtual void Update()
    {
        if (canGrow)
        {
            // Lerp with growSpeed*deltaTime closes a fraction of the remaining gap each frame, so
            // growth slows near the target. Index [0] is the x scale.
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(maxSize, maxSize), growSpeed * Time.deltaTime);

            if(maxSize - transform.localScale[0] < 0.01f)
            {
                transform.localScale = new Vector2(maxSize, maxSize);
                canGrow = false;

                // canGrow is cleared first, so the shrink coroutine is started only once.
                StartCoroutine(Begin2Shrink());
            }
        }
    }

    private IEnumerator Begin2Shrink()
    {
        yield return new WaitForSeconds(1.25f);

        while(transform.localScale[0] > 0.01f)
        {
            // Both axes lose shrinkSpeed per second. The loop checks only x, so it ends once x
            // falls to 0.01 or below.
            transform.localScale = new Vector2(transform.localScale[0] - shrinkSpeed * Time.deltaTime, transform.localScale[1] - shrinkSpeed * Time.deltaTime);
            yield return null;
        }

        Destroy(gameObject, 0.05f);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {

    }
}
