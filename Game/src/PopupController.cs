/*
 * Displays a text message set through Init and destroys the whole popup object when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{

    [SerializeField] private Text Content;
      
    public void Init(string content)
    {
        Content.text = content;
    }

    public void ClosePopup()
    {
        Destroy(this.gameObject);
    }

}
