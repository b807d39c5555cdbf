/*
 * Creates named GameObjects and UI pieces with an optional parent and active state; every helper
 * builds on Object, so each piece is parented and activated the same way.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class GameObjectBuilder
    {
        public static GameObject Object(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // With no parent, the object stays at the scene root.
            if (parent != null) go.transform.SetParent(parent);
            go.SetActive(active);
            return go;
        }

        public static GameObject UI(string name, Transform parent, bool active = true)
        {
            var go = Object(name, parent, active);
            // Adding RectTransform replaces the plain Transform, which UI layout needs.
            go.AddComponent<RectTransform>();
            return go;
        }

        public static Text Text(string name, Transform parent, string text, bool active = true)
        {
            var t = UI(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, Sprite sprite = null, bool active = true)
        {
            var image = UI(name, parent, active).AddComponent<Image>();
            image.sprite = sprite;
            return image;
        }

        public static Button Button(string name, Transform parent, string label)
        {
            var go = UI(name, parent);
            // The Image goes on first so the Button has a graphic; the label is a child named
            // Text.
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            Text("Text", go.transform, label);
            return button;
        }

        public static Camera Camera(string name = "Main Camera")
        {
            var go = Object(name);
            // The MainCamera tag lets Camera.main find it, and z = -10 puts it in front of the z =
            // 0 plane.
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            return go.AddComponent<Camera>();
        }
    }
}
