/*
 * Static integer codes, one for each punctuation kind, spaced a hundred apart.
 */
using UnityEngine;

public class PunctuationMap
{
    public static int scared = 100;
    public static int altert = 200;
    public static int questionMark = 300;
    public static int foundYou = 400;
    public static int grumpy = 500;
}
