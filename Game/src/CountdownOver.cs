/*
 * When a countdown ends, disables every bonus button, then hands control to
 * GameManager.OnCountdownOver.
 */
using UnityEngine;

public class CountdownOver : MonoBehaviour
{
    public CountdownOver()
    {
        
    }

    public void OnCountdownOver()
    {
        foreach (var button in GameManager.instance.bonusButtons)
        {
            button.interactable = false;
        }

        GameManager.instance.OnCountdownOver();
    }
}
