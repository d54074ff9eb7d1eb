// Stand-in for UM_ShareUtility, the phone's share sheet: it prints what would be shared.
using System;
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D texture) =>
        Console.WriteLine("Share: " + caption + " with a " + texture.width + "x" + texture.height + " image");
}
