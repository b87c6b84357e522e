using System;
using UnityEngine;

// Layout sizes, paths and addresses shared by the scripts.
public static class Constants
{
    // Canvas scale; drag deltas divide by it
    public static float SCREEN_SCALE_FACTOR = 1;

    // Card offsets in stacks, scaled by Settings with the cards
    public static float CARDS_STACK_POSITION_DELTA_HORIZONTAL = 30;
    public static float CARDS_STACK_POSITION_DELTA_VERTICAL = 40;
    public static float CARDS_STACK_POSITION_DELTA_VERTICAL_CLOSED = 15;

    public static string RESOURCES_PATH = Application.dataPath;
    public const float SHOP_SPACING = 250;
    public const float TIME_ATTACK_SECONDS = 300;

    public static string CONNECTION_CHECK_URL = Environment.GetEnvironmentVariable("CONNECTION_CHECK_URL") ?? "https://www.google.com/";

    // Cards are larger in landscape
    public static float GetCardsScaleFactor(ScreenOrientation orientation)
    {
        if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
            return 1.5f;
        return 1f / 1.5f;
    }
}
