/*
 * Resets the game without returning to the main menu.
 */
using UnityEngine;

public class SceneRestart : MonoBehaviour {
    public void RestartScene()
    {
        GameManager.instance.ResetGame(false);
        GameManager.instance.showMainMenu = false;
    }
}
