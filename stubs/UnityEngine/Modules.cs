// Stand-in for the Unity engine's modules the scripts name: UnityEngine.UI (Image, Button),
// UnityEngine.SceneManagement, UnityEngine.EventSystems, UnityEngine.Analytics and UnityEngine.Advertisements.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ToList().ForEach(l => l());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Application.loadedLevelName };
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => PlayerLoop.Request(PlayerLoop.scenes.FindIndex(s => s.name == sceneName));
    }
}

namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : Behaviour { }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Prints the event to the console instead of sending it to the Unity Analytics service as
        /// Unity does.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Console.WriteLine("Analytics event: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Advertisements { }
