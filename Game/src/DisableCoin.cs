/*
 * Public method that deactivates the GameObject carrying this component.
 */
using UnityEngine;

public class DisableCoin : MonoBehaviour
{
    public DisableCoin()
    {
        
    }

    public void Disablecoin()
    {
        gameObject.SetActive(false);
    }
}
