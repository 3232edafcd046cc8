/*
 * Sets the speed of the first stacked object's CakePiece from stackSpeed; the per-frame and gizmo
 * hooks are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CalcValues : MonoBehaviour
{
    public List<GameObject> stackObjs;
    public bool jumped;
    public float stackSpeed = 1.5f;
    // Update is called once per frame
    void Update()
    {
    }

    void StartStack()
    {
        // An empty list returns here, before element zero is read.
        if (stackObjs.Count == 0)
        {
            return;
        }
        stackObjs[0].GetComponent<CakePiece>().speed = stackSpeed;
    }
    void OnDrawGizmos()
    {
    }
}
