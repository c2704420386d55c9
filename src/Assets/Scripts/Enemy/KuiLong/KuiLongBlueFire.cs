/*
 * Empty MonoBehaviour; KuiLong finds it among its children and disables it in Start.
 */
using UnityEngine;

public class KuiLongBlueFire : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
