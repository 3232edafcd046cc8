/*
 * Public method that destroys the GameObject carrying this component.
 */
using UnityEngine;

public class DestroyCoin : MonoBehaviour
{
    public DestroyCoin()
    {
        
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
