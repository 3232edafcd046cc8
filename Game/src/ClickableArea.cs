/*
 * Turns any pointer press on this UI element into a JumpCall on the assigned PlayerJump.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickableArea : MonoBehaviour, IPointerDownHandler
{
    public GameObject player;

    public PlayerJump playerJump;

    void Start()
    {

    }


    public void OnPointerDown(PointerEventData eventData)
    {
        playerJump.JumpCall();
    }

}
