// Stand-in for Unity's UI package (Text, Image, RawImage), UnityEvent, SceneManager and
// TextMesh Pro's TextMeshProUGUI. What they would draw is shown by UnityHost.Engine.Dump.
using System;
using System.Collections.Generic;
using UnityHost;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>
    /// This stub's RawImage has no members of its own, unlike Unity's, which has texture and
    /// uvRect.
    /// </summary>
    public class RawImage : Graphic { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (Action call in _listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}
