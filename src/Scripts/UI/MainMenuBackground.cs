/*
 * Scrolls a UI element left at backgroundMoveSpeed using unscaled time, so it still moves when
 * Time.timeScale is 0. Once it has moved one full width, it snaps back to its start.
 */
using UnityEngine;

public class MainMenuBackground : MonoBehaviour
{
    [SerializeField] private float backgroundMoveSpeed;

    private RectTransform rectTransform;
    private float xPosition;
    private float length;

    private float distanceMoved = 0;

    // Start is called before the first frame update
    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        xPosition = rectTransform.position.x;
        length = rectTransform.rect.width;
    }

    // Update is called once per frame
    private void Update()
    {
        distanceMoved += Time.unscaledDeltaTime * backgroundMoveSpeed;
        rectTransform.position = new Vector3(xPosition - distanceMoved,
            rectTransform.position.y);

        // For example, a width of 1920 at speed 100 resets about every 19.2 seconds.
        if (-rectTransform.position.x + xPosition >= length)
        {
            rectTransform.position = new Vector3(xPosition,
                rectTransform.position.y);
            distanceMoved = 0;
        }
    }
}
