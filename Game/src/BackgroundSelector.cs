/*
 * Keeps the preview children of a container and, for a selected index, hides them all and then
 * shows one. The children are cached on the first UpdateBackground call. A negative argument falls
 * back to GameManager's saved index, and an index outside the cached range shows the first child.
 */
using UnityEngine;

/// <summary>
/// Shows how background will look after it is selected
/// </summary>
public class BackgroundSelector : MonoBehaviour
{
    public GameObject backgroundContainer;
    public GameObject[] backgrounds;
    private bool isInit;

    private void Init()
    {
        // Children are captured only once, so any added to the container later are not part of the
        // array.
        backgrounds = new GameObject[backgroundContainer.transform.childCount];

        for (int i = 0; i < backgroundContainer.transform.childCount; i++)
        {
            backgrounds[i] = backgroundContainer.transform.GetChild(i).gameObject;
        }

        isInit = true;
    }

    public void UpdateBackground(int selectedBackground = -1)
    {
        if (!isInit)
        {
            Init();
        }

        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].SetActive(false);
        }

        //set selected background
        if (selectedBackground < 0)
        {
            selectedBackground = GameManager.instance.selectedBackground;
        }

        if (selectedBackground >= 0 && selectedBackground < backgrounds.Length)
        {
            backgrounds[selectedBackground].SetActive(true);
        }
        else
        {
            backgrounds[0].SetActive(true);
        }
    }
}
