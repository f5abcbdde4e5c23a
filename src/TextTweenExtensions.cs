using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class TextTweenExtensions
{
    /// <summary>
    /// Counts the text from one whole number to another over duration; format turns the number
    /// into the text (plain number when null).
    /// </summary>
    public static Tweener DOTextInt(this Text text, int from, int to, float duration, Func<int, string> format = null)
    {
        float v = from;
        return DOTween.To(() => v, x =>
        {
            v = x;
            int n = Mathf.RoundToInt(x);
            text.text = format != null ? format(n) : n.ToString();
        }, to, duration);
    }
}
