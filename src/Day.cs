using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// One day of the calendar; a click previews that day's challenge.
public class Day : MonoBehaviour, IPointerClickHandler
{
    public enum Mode { Day, Win, Crown }

    public Image image;
    // Indexed by Mode
    public Sprite[] modeSprites;
    public Text numberText;
    public int number;

    public void SetMode(Mode mode)
    {
        image.sprite = modeSprites[(int)mode];
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Daily.Instance.ChooseDay(number);
    }
}
