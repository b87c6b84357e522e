/*
 * Gives other components, through the static Instance, the inspector-assigned prefabs for
 * animations, pop-ups, the hint shadow and the video camera.
 */
using UnityEngine;

public class Prefabs : MonoBehaviour
{
    // Instance
    public static Prefabs Instance { get; private set; }

    // Prefabs
    public GameObject[] animationManagers;
    public GameObject networkPopUpPrefab;
    public GameObject popupPrefab;
    public GameObject hintShadowPrefab;
    public GameObject videoCamera;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }
}
