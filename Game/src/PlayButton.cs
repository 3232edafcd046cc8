using UnityEngine;
using UnityEngine.UI;

public class PlayButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Play);
    }

    /// <summary>
    /// Listener is attached in Start; every press restarts the game.
    /// </summary>
    void Play()
    {
        Debug.Log(">>> Pressed Play Button " + name);
        GameManager.instance.ResetGame();
    }
}
