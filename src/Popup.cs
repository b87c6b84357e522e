using UnityEngine;
using UnityEngine.UI;

// Message popup with one button that closes it.
public class Popup : MonoBehaviour
{
    public Text messageText;
    public Text buttonText;

    public static void CreatePopup(string message, string buttonText)
    {
        Popup popup = Instantiate(Prefabs.Instance.popupPrefab, UI.Instance.transform).GetComponent<Popup>();
        popup.messageText.text = message;
        popup.buttonText.text = buttonText;
    }

    // Called by the button
    public void Close()
    {
        Destroy(gameObject);
    }
}
