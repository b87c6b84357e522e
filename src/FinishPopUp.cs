/*
 * Holds the end-of-game pop-up's sprites and its score, steps and time texts with their bests, as
 * a static Instance; closing it stops the rocket shooting.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishPopUp : MonoBehaviour
{
    // Instance
    public static FinishPopUp Instance { get; private set; }

    // Sprites
    public Sprite winSprite;
    public Sprite lossSprite;

    // Objects
    public Image popUpImage;
    public Text winningDealText;

    public Text scoreText;
    public Text stepsText;
    public Text timeText;

    public Text scoreBestText;
    public Text stepsBestText;
    public Text timeBestText;

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }

    // Functions
    public void OnFinishPopUpClosed()
    {
        Rocket.StopShooting();
    }
}
