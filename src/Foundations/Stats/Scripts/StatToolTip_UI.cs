/*
 * Shows stat description text beside a given transform and hides it by deactivating itself.
 */
using TMPro;
using UnityEngine;

public class StatToolTip_UI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private float xOffset = 200;

    public void ShowStatToolTip(string _text, Transform _transform)
    {
        descriptionText.text = _text;
        // The tooltip sits xOffset to the right at the target's height: with the default 200, a
        // target at x 500 puts it at x 700.
        transform.position = new Vector3(_transform.position.x + xOffset, _transform.position.y, _transform.position.z);
        gameObject.SetActive(true);
    }

    public void HideStatToolTip() => gameObject.SetActive(false);
}
