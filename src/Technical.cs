/*
 * Singleton of shared helpers: a guard that destroys duplicate singleton components, conversion
 * between dates and Year-Month-DD strings, a list swap, and coroutine helpers for a colour fade
 * and a next-frame call. The coroutine helpers start on Instance, so they need a live Technical
 * component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Shared helpers: singleton guard, date strings, coroutine helpers and image loading.
public class Technical : MonoBehaviour
{
    // Instance
    public static Technical Instance { get; private set; }

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else
            SingletonCloneCreated(this);
    }

    // Logs the duplicate singleton and destroys that component
    public static void SingletonCloneCreated(MonoBehaviour clone)
    {
        Debug.LogError("Second instance of singleton " + clone.GetType().Name + " destroyed");
        // Only the duplicate component is destroyed, not its GameObject.
        Destroy(clone);
    }

    public static string TwoDigitNumber(int number)
    {
        // Pads to at least two digits: 7 gives "07", and 123 stays "123".
        return number.ToString("00");
    }

    // Year-Month-DD with an unpadded month, e.g. 2026-3-07
    public static string ConvertDateTimeToDateString(DateTime date)
    {
        return date.Year + "-" + date.Month + "-" + TwoDigitNumber(date.Day);
    }

    /// <summary>
    /// Reverses ConvertDateTimeToDateString by splitting on '-' into year, month and day; null or
    /// empty text gives null, and text with fewer than three parts or a non-number part throws.
    /// </summary>
    public static DateTime? ConvertDateStringToDateTime(string date)
    {
        if (string.IsNullOrEmpty(date))
            return null;
        string[] parts = date.Split('-');
        return new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
    }

    public static void Console(object message)
    {
        Debug.Log(message);
    }

    public static void SwapInList<T>(List<T> list, int i, int j)
    {
        T item = list[i];
        list[i] = list[j];
        list[j] = item;
    }

    public static void ChangeColor(Image image, Color from, Color to, float seconds)
    {
        Instance.StartCoroutine(ChangeColorCoroutine(image, from, to, seconds));
    }

    private static IEnumerator ChangeColorCoroutine(Image image, Color from, Color to, float seconds)
    {
        // The colour moves by t / seconds each frame; the final assignment lands exactly on to,
        // and a seconds value of 0 or less sets it at once.
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            image.color = Color.Lerp(from, to, t / seconds);
            yield return null;
        }
        image.color = to;
    }

    public static void CallInNextFrame(Action action)
    {
        Instance.StartCoroutine(CallInNextFrameCoroutine(action));
    }

    private static IEnumerator CallInNextFrameCoroutine(Action action)
    {
        // Waits one frame, then runs the action.
        yield return null;
        action();
    }

    public void ResizeRectTransform(RectTransform rect, float scale)
    {
        // Scales width and height alike.
        rect.sizeDelta *= scale;
    }

    // Sprite over the whole PNG, named after its file
    public static Sprite LoadSprite(string path)
    {
        // The 2x2 size is replaced by the image's own size when LoadImage reads the PNG; the
        // sprite covers the whole texture with its pivot at the centre.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = Path.GetFileName(path);
        return sprite;
    }
}
