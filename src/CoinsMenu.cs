/*
 * Registers the first CoinsMenu as the static Instance; any later copy goes to
 * Technical.SingletonCloneCreated.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsMenu : MonoBehaviour
{
    // Instance
    public static CoinsMenu Instance { get; private set; }

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }
}
