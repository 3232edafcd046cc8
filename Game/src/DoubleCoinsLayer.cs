/*
 * Shows the round's coin count when enabled. Once the heart image's fill reaches zero, it hides
 * the double-coins layer and ends the game with GameOver(true).
 */
using TinyRoar.Framework;
using UnityEngine;
using UnityEngine.UI;

public class DoubleCoinsLayer : MonoBehaviour
{
    [SerializeField] private Text coinsText;
    public Image hearthImage;

    private void OnEnable()
    {
        if(GameManager.instance == null)
        {
            return;
        }

        coinsText.text = GameManager.instance.currentCoinsPerRound.ToString();
    }

    private void Update()
    {
        if(hearthImage.fillAmount <= 0)
        {
            MonoSingleton<UIManager>.Instance.Switch(Layer.DoubleCoins, UIAction.Hide);

            GameManager.instance.GameOver(true);

            // Refilling stops the same trigger from firing again on the next frame.
            hearthImage.fillAmount = 1;
        }
    }
}
