/*
 * Fills the info page with one of three built-in texts and then shows the InfoPage menu. It also
 * opens links from an inspector-set array and starts a mail message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour
{
    string rulesString = "Solitaire uses a standard 52 card deck of playing cards without jokers.\n\nThe objective of the game is to expose all cards and move them into the foundation piles.There are 4 foundation piles(one for each suit) that are represented on the screen by the A with a rectangle drawn around it.These piles are built upward in suit from Aces to Kings.\r\n\r\nThere are 7 tableau columns that are built downward(in decreasing rank, from Kings to Aces) in alternating colors(red, black). Partial or complete piles can be moved from one column to another if they are built down by alternate colors and decreasing rank.Any empty column can only be filled with a King or a pile of cards with a King at the top.\n\r\nThere is 1 stock pile. The stock pile contains cards that have not yet been moved to a foundation pile or a tableau column.You can go through the stock pile as many times as you want turning over either 1 or 3 cards at a time depending on the setting of the Draw 3 option.Tap the empty stock pile to run through the stock pile a second time and subsequent times.\r\n\r\nWhen cards are turned over from the stock pile they go into the waste pile, you can move the top card from the waste pile to any legal location in the foundation piles or tableau columns.\r\n\r\nCards can be moved by dragging and dropping a single card or a group of cards. Cards can be dragged from the waste pile, foundation piles and tableau columns.Cards can be dropped on the tableau columns and the foundation piles. Double tapping a card will move it to the foundation pile if it is a legal move.A single tap on the stock pile will turn over either 1 or 3 cards (depending on the option setting) onto the waste pile.\r\n\r\nNot all games have a solution, a draw 1 card game is easier to win than draw 3 card game.";
    string whatsNewString = "Lots of new Backgrounds and Cards Back for you , Just visit the store time to time . And visit our page regularly for more updates and offers";
    string faqString = "How Do I Start A New Game? To end the current game and start a new game, tap the screen to see the toolbar, press the Play button, and deal a new hand. This will start you at a new game.\rHow Do I Recycle The Deck?\rTap the illuminated stock pile with the two arrows in the center to recycle the deck.\rThe \"recycle remaining cards\" message is telling you to turn the deck over and start drawing cards again.\rWhat Does \r\"No Useful Moves\" Mean?\r'No useful moves' tells you that there are no further moves for the current display of cards that you can make other than drawing a new card or undoing moves back until you can find another path to get you to the end of the game.\rWhat’s The Difference Between Random Shuffle And Winning Deal?\rIf you are dealing Winning Deals, every game is winnable and has a solution.\r\nRandom Deals have millions of variations.If you get stuck, undo moves back to another starting point and try another route.\rHow Do I Change The Background Or Card Backs?\rTo change your background or card faces, tap the Settings menu in the game and select \"Change Background\" or \"Change Card Backs\" to pick from the themes we provide, or use the custom image picker at the top to choose from your own gallery of images.\rAre All The Daily Challenges Winnable?\rAll daily challenges are solvable.They all come from a pool of Winning Deals and have game numbers associated with them. Some are easy, some are difficult so keep trying to solve it.";

    /// <summary>
    /// OpenLink indexes this array directly, so an id outside its bounds throws
    /// IndexOutOfRangeException.
    /// </summary>
    public string[] links;
    public Text fullInfoText;

    /// <summary>
    /// The order matters, because OpenInfo casts its integer argument: 0 is Rules, 1 is WhatsNew
    /// and 2 is FAQ.
    /// </summary>
    public enum InfoText
    {
        Rules,
        WhatsNew,
        FAQ
    }

    public void OpenLink(int id)
    {
        Application.OpenURL(links[id]);
    }

    public void SendMail()
    {
        // A mailto URI makes the platform's mail app start a message with the subject filled in.
        Application.OpenURL("mailto:contact@cardgame.example?subject=Classic Solitaire");
    }

    public void OpenInfo(int infoTextId)
    {
        // An id outside 0 to 2 matches no case and leaves the previous text, but the page still
        // opens.
        switch ((InfoText)infoTextId)
        {
            case InfoText.Rules:
                fullInfoText.text = rulesString;
                break;
            case InfoText.WhatsNew:
                fullInfoText.text = whatsNewString;
                break;
            case InfoText.FAQ:
                fullInfoText.text = faqString;
                break;
        }
        UI.ShowMenu(UI.Menu.InfoPage);
    }
}
