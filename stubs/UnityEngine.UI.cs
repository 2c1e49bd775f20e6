// Stand-in for Unity's UI (UnityEngine.UI): the members that the game's scripts call.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        /// Wired by the scene.
        public Action onClick;
        public bool interactable = true;
    }
}
