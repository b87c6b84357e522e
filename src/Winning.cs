/*
 * Drives a settings panel with two sliders, one for the winning deal and one for complexity, and
 * mirrors each slider's whole-number value into a text label. WinningDealShow loads both values
 * from GameData into the controls. WinningDealSaved writes them back, switches to the game menu,
 * starts a new game and then saves both values through Files.
 */
using UnityEngine;
using UnityEngine.UI;

public class Winning : MonoBehaviour
{
    public Slider winningSlider;
    public Slider ComplexitySlider;

    public Text winningText;
    public Text complexityText;

    public static Winning Instance { get; private set; }

    void Awake ()
    {
        // The first instance registers itself; any later one goes to
        // Technical.SingletonCloneCreated and does not replace it.
        if (!Instance)
            Instance = this;
        else
            Technical.SingletonCloneCreated(this);
    }

    public void WinningDealShow ()
    { 
        winningSlider.value = GameData.Instance.WinningDeal;
        winningText.text = GameData.Instance.WinningDeal.ToString();

        ComplexitySlider.value = GameData.Instance.Complexity;
        complexityText.text = GameData.Instance.Complexity.ToString();

        // Both values being zero counts as unset, so the defaults 70 and 30 apply. A single zero
        // is shown as it is.
        if (GameData.Instance.WinningDeal == 0 && GameData.Instance.Complexity == 0)
        {
            winningSlider.value = 70;
            winningText.text = "70";

            ComplexitySlider.value = 30;
            complexityText.text = "30";
        }
    }

    public void ComplexityChanged ()
    {
        complexityText.text = ((int) ComplexitySlider.value).ToString();
    }

    public void WinningDealChanged ()
    {
        winningText.text = ((int)winningSlider.value).ToString();
    }

    public void WinningDealSaved() 
    {
        // The cast truncates the slider value, so 70.9 is stored as 70.
        GameData.Instance.WinningDeal = (int) winningSlider.value;
        GameData.Instance.Complexity = (int) ComplexitySlider.value;

        UI.ShowMenu(UI.Menu.Game);

        // GameData already holds the new values when NewGame is called. They are written to file
        // only after that call.
        Game.Instance.NewGame(Game.isTimeAttack);


        Files.SaveParam(Files.Param.WinningDeal, GameData.Instance.WinningDeal);
        Files.SaveParam(Files.Param.Complexity, GameData.Instance.Complexity);
    }
}
