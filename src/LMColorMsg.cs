/*
 * Pairs a message text with the Color to display it in.
 */
using UnityEngine;

public struct LMColorMsg
{
    public string Msg;
    public Color Color;

    public LMColorMsg(string msg, Color color)
    {
        this.Msg = msg;
        this.Color = color;
    }
}
