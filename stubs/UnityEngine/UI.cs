// Stand-in for the Unity engine: UI components (Graphic, Image, Text, Shadow, Button, Canvas, Camera) and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// The first active and enabled camera; none is ever made here, so normally null.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }

        /// Calls the listeners in the order they were added.
        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// Something drawn on the screen. Nothing is rendered: the values are kept.
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// Active in the hierarchy and enabled.
        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// Blank sprites have no pixel size, so the size stays as it is.
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    /// A drop shadow effect on a graphic; only its enabled state matters here.
    public class Shadow : Behaviour
    {
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
