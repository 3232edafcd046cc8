/*
 * Checks the second chance heart fill every frame. When it runs out, this hides the in-game and
 * second chance layers, uses up the second chance and calls GameManager.SecondChance.
 */
using UnityEngine;
using TinyRoar.Framework;

/// <summary>
/// Opens second chance popup after failing
/// </summary>
public class SecondChanceLayer : MonoBehaviour
{
    public UnityEngine.UI.Image hearthImage;

    void Update()
    {
        if (hearthImage.fillAmount <= 0)
        {
            MonoSingleton<UIManager>.Instance.Switch(Layer.Ingame, UIAction.Hide);
            MonoSingleton<UIManager>.Instance.Switch(Layer.SecondChance, UIAction.Hide);
            GameManager.instance.secondChanceAvailable = false;
            GameManager.instance.SecondChance();
            // Refills the heart so that this does not fire again on the next frame.
            hearthImage.fillAmount = 1;
        }
    }
}
