/*
 * Public method that deactivates the GameObject carrying this component.
 */
using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
    public DisableGameObject()
    {

    }

    public void DisableGameobject()
    {
        gameObject.SetActive(false);
    }
}
