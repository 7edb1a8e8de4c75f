/*
 * Fades a color through a list in an endless loop. Each channel moves linearly toward the current
 * target, at a rate fixed when that target was chosen. The constructor needs at least one color
 * and starts CurrentColor on the first entry. The first Update therefore sees a match and selects
 * index 1 as the target. Repeated Update calls scale each step by the game delta time and clamp
 * it, so every channel lands exactly on the target.
 */
using System;
using UnityEngine;

public class ColorCycle
{
    public Color[] ColorList;
    public int CurrentColorIndex = 0;
    public Color CurrentColor;

    /// <summary>
    /// Each channel's rate is its distance divided by this value. A full change therefore takes
    /// this many units of delta time. For example, red going from 0 to 1 with a value of 2 moves
    /// 0.5 per unit.
    /// </summary>
    public float NumberOfStepsPerChange = 1;

    /// <summary>
    /// These hold magnitudes only. The direction is decided on each update by comparing the channel
    /// with its target.
    /// </summary>
    float ChangeAmountForR = 0;
    float ChangeAmountForG = 0;
    float ChangeAmountForB = 0;
    float ChangeAmountForA = 0;

    public ColorCycle(float NumberOfStepsPerChange, params Color[] ColorList)
    {
        this.NumberOfStepsPerChange = NumberOfStepsPerChange;
        this.ColorList = ColorList;

        CurrentColor = ColorList[0];
    }

    public void Update()
    {
        Color toMatch = ColorList[CurrentColorIndex];
        Color current = CurrentColor;

        //if they match, get the next color, and see what the change amount should be
        if (current.r == toMatch.r && current.g == toMatch.g && current.b == toMatch.b && current.a == toMatch.a)
        {
            // After the last color the index wraps to 0. With a single color the target never
            // changes, all rates become 0 and the color holds still.
            CurrentColorIndex++;
            if (CurrentColorIndex >= ColorList.Length)
                CurrentColorIndex = 0;

            toMatch = ColorList[CurrentColorIndex];
            ChangeAmountForR = Math.Abs(current.r - toMatch.r) / NumberOfStepsPerChange;
            ChangeAmountForG = Math.Abs(current.g - toMatch.g) / NumberOfStepsPerChange;
            ChangeAmountForB = Math.Abs(current.b - toMatch.b) / NumberOfStepsPerChange;
            ChangeAmountForA = Math.Abs(current.a - toMatch.a) / NumberOfStepsPerChange;
        }


        // Each channel steps on its own and is clamped so it never overshoots. Because each rate
        // is proportional to that channel's distance, all channels arrive together.
        float r = current.r;
        float g = current.g;
        float b = current.b;
        float a = current.a;

        float thisChangeActual = 0;
        if (r != toMatch.r)
        {
            thisChangeActual = ChangeAmountForR * World.Instance.GetGameDeltaTime(false);
            if (r > toMatch.r)
            {
                r -= thisChangeActual;
                if (r < toMatch.r)
                    r = toMatch.r;
            }
            else
            {
                r += thisChangeActual;
                if (r > toMatch.r)
                    r = toMatch.r;
            }
        }
        if (g != toMatch.g)
        {
            thisChangeActual = ChangeAmountForG * World.Instance.GetGameDeltaTime(false);
            if (g > toMatch.g)
            {
                g -= thisChangeActual;
                if (g < toMatch.g)
                    g = toMatch.g;
            }
            else
            {
                g += thisChangeActual;
                if (g > toMatch.g)
                    g = toMatch.g;
            }
        }
        if (b != toMatch.b)
        {
            thisChangeActual = ChangeAmountForB * World.Instance.GetGameDeltaTime(false);
            if (b > toMatch.b)
            {
                b -= thisChangeActual;
                if (b < toMatch.b)
                    b = toMatch.b;
            }
            else
            {
                b += thisChangeActual;
                if (b > toMatch.b)
                    b = toMatch.b;
            }
        }
        if (a != toMatch.a)
        {
            thisChangeActual = ChangeAmountForA * World.Instance.GetGameDeltaTime(false);
            if (a > toMatch.a)
            {
                a -= thisChangeActual;
                if (a < toMatch.a)
                    a = toMatch.a;
            }
            else
            {
                a += thisChangeActual;
                if (a > toMatch.a)
                    a = toMatch.a;
            }
        }
        // Once every channel equals the target, the match test at the top of the next Update
        // advances to the following color.
        CurrentColor = new Color(r, g, b, a);
    }
}
