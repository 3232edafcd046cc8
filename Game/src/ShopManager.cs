/*
 * Puts the in-app purchase price stored in GameManager onto a button and asks the native interface
 * for fresh prices. Awake enables the button, but OnEnable and Start disable it again until
 * UpdateIapPrices is next called.
 */
using UnityEngine;
using UnityEngine.UI;
using Renrebex.Game;

public class ShopManager : MonoBehaviour
{
    public Button iapPriceButton;

    public Text iapPriceText;

    void Awake()
    {
        if(!GameManager.instance)
            return;
        UpdateIapPrices();

        if (Main.NativeInterface != null)
        {
            Main.NativeInterface.Application.RetrieveIapPrices();
        }
    }

    void Start()
    {
        iapPriceButton.interactable = false;

        if (Main.NativeInterface != null)
        {
            Main.NativeInterface.Application.RetrieveIapPrices();
        }
    }
    /// <summary>
    /// Reuses Start, so every re-enable disables the button and requests prices again.
    /// </summary>
    void OnEnable()
    {
        Start();
    }

    private void UpdateRemoveIapPrice()
    {
        iapPriceText.text = GameManager.instance.iapPrice;
        iapPriceButton.interactable = true;
    }

    /// <summary>
    /// Copies GameManager's stored price into the text and makes the button clickable.
    /// </summary>
    public void UpdateIapPrices()
    {
        UpdateRemoveIapPrice();
    }
}
