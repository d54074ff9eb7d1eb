// Stand-in for the screenshot plug-in: its namespaces, ScreenCapture and CaptureMethod. There is no
// renderer, so a capture is a blank texture of the screen's size.
using System;
using UnityEngine;

namespace DarkArtsStudios { }

namespace DarkArtsStudios.ScreenShotCreator { }

namespace DarkArtsStudios.ScreenshotCreator
{
    public enum CaptureMethod { AppCapture_Asynch, ReadPixels_Synch }

    public class ScreenCapture
    {
        public Texture2D GetScreenshot(CaptureMethod method) => new Texture2D(Screen.width, Screen.height);

        public void SaveScreenshot(CaptureMethod method, string path) =>
            Console.WriteLine("Screenshot of " + Screen.width + "x" + Screen.height + " not saved to " + path + ": there is no renderer");
    }
}
