using System;
using System.Collections;
using UnityEngine;

// Extension methods used by the UI scripts.
namespace MyExtensions
{
    public static class RectTransformExtensions
    {
        // Waits delay seconds, slides anchoredPosition by delta over seconds, then calls done
        public static IEnumerator SmoothMoveRectDelta(this RectTransform rect, Vector2 delta, float seconds, float delay, Action done)
        {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);
            Vector2 start = rect.anchoredPosition;
            Vector2 end = start + delta;
            for (float t = 0f; t < seconds; t += Time.deltaTime)
            {
                rect.anchoredPosition = Vector2.Lerp(start, end, t / seconds);
                yield return null;
            }
            rect.anchoredPosition = end;
            done?.Invoke();
        }
    }
}
