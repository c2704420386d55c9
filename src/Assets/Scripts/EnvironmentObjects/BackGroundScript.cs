/*
 * Scrolls a background sprite for parallax against a followed target. When the target's travel
 * carries past the sprite, the anchor shifts by one sprite width, so tiled copies keep covering
 * the view.
 */
using UnityEngine;

public class BackGroundScript : MonoBehaviour
{
    [SerializeField] private GameObject followTarget;
    [SerializeField] private float parallaxEffect;
    [SerializeField] private float xPosition;    //作为参照点，背景的位置与此挂钩
    [SerializeField] private float length;  // 每一张图片的长度

    [SerializeField] private float distance2Move;   // 背景要移动的真实距离
    [SerializeField] private float distanceMovedRelated2FollowTarget;   // 随目标移动过程中，背景实际移动的距离（与follow目标相比来说）

    private void Start()
    {
        xPosition = this.transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    // 利用好左右两个点的对称性
    private void Update()
    {
        // Example with parallaxEffect 0.3 and target x 10: the sprite moves 3 from its anchor, and
        // the relative distance is 7. Once that 7 exceeds xPosition + length, the anchor steps one
        // length forward.
        distanceMovedRelated2FollowTarget = followTarget.transform.position.x * (1 - parallaxEffect);
        distance2Move = followTarget.transform.position.x * parallaxEffect;

        // 根据视差进行位移
        this.transform.position = new Vector3(xPosition + distance2Move, this.transform.position.y);

        // 超出范围后的判定
        if(distanceMovedRelated2FollowTarget > xPosition + length)
        {
            // The step is exactly one sprite width, so a strip of identical tiles lines up
            // seamlessly after the jump.
            xPosition += length;
        }
        else if(distanceMovedRelated2FollowTarget < xPosition - length)
        {
            xPosition -= length;
        }
    }
}
