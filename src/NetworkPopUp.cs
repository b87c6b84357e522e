/*
 * Shows a waiting pop-up. CreatePopUpDownloading instantiates the prefab under the UI, starts a
 * coroutine that checks the closing condition once per frame, and sets the message. Once the
 * condition holds, the after-closing callback runs and the pop-up object is destroyed. Instance
 * tracks the first pop-up and is cleared when it is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NetworkPopUp : MonoBehaviour
{
    // Instance
    public static NetworkPopUp Instance { get; private set; }

    // Ingame Objects
    public Text messageText;

    public delegate bool ClosingConditional();
    public delegate void EventAfterClosing();

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }
    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    // Public static functions
    public static NetworkPopUp CreatePopUpDownloading(string text, ClosingConditional closingConditional, EventAfterClosing eventAfterClosing)
    {
        Debug.Log("CreatePopUpDownloading()");
        NetworkPopUp specificInstance = Instantiate(Prefabs.Instance.networkPopUpPrefab, UI.Instance.transform).GetComponent<NetworkPopUp>();
        // The coroutine runs to its first yield at once. If the condition already holds, the
        // callback fires here. Setting the text still works, because Destroy only takes effect at
        // the end of the frame.
        specificInstance.StartCoroutine(specificInstance.CheckingClosingConditional(closingConditional, eventAfterClosing));
        specificInstance.messageText.text = text;
        return specificInstance;
    }
    public void ClosePopUpDownloading(EventAfterClosing eventAfterClosing)
    {
        // The callback runs before the destroy request.
        eventAfterClosing();
        Destroy(gameObject);
    }

    // IEnumerator's
    private IEnumerator CheckingClosingConditional(ClosingConditional closingConditional, EventAfterClosing eventAfterClosing)
    {
        while (!closingConditional())
            yield return null;
        ClosePopUpDownloading(eventAfterClosing);
    }
}
