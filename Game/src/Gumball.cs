/*
 * Hides the tutorial hand and raises GameManager's current gumball cost by additionalGumballCost
 * each time UpdateGumballPrice is called.
 */
using Spine.Unity;
using UnityEngine;

public class Gumball : MonoBehaviour
{
    public GameObject tutorialHand;

    public void HideTutorialHand()
    {
        tutorialHand.SetActive(false);
    }

    public void UpdateGumballPrice()
    {
        GameManager.instance.CurrentGumballCost = GameManager.instance.CurrentGumballCost + GameManager.instance.additionalGumballCost;
    }
}
