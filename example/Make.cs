using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEditor.Events;
using TeltaNix.Localization;
using TeltaNix.UI;

namespace Example
{
    /// <summary>
    /// The little builders both scenes use: objects, canvases, labels, images and buttons.
    /// Each object is parented before any component is added, so one under an inactive parent
    /// never wakes.
    /// </summary>
    public static class Make
    {
        /// <summary>
        /// The canvases of the scene now loaded, in the order they were made; `show` and `tap`
        /// look at these (and at the LoadingCanvas, which is kept across scenes).
        /// </summary>
        public static readonly List<GameObject> Screens = new List<GameObject>();

        public static GameObject Obj(string name, Transform parent = null, Vector3 position = default, Vector3 euler = default)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = position;
            go.transform.localRotation = Quaternion.Euler(euler);
            return go;
        }

        /// <summary>
        /// A UI object (RectTransform).
        /// </summary>
        public static GameObject Ui(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        /// <summary>
        /// A root canvas with a CanvasGroup and its fader (CanvasFader or a subclass).
        /// </summary>
        public static T Canvas<T>(string name) where T : CanvasFader
        {
            var go = Ui(name, null);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            Screens.Add(go);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A Text with a LocalizedFont; with a key, a LocalizedText too (the text shows the key
        /// until the language is read).
        /// </summary>
        public static Text Label(Transform parent, string name, string text, string key = null,
            LocalizedFont.FontSize size = LocalizedFont.FontSize.TEXT_NORMAL)
        {
            var go = Ui(name, parent);
            var label = go.AddComponent<Text>();
            label.text = key ?? text;
            var font = go.AddComponent<LocalizedFont>();
            font.fontSize = size;
            font.textType = size == LocalizedFont.FontSize.TITLE ? LocalizedFont.TextType.TITLE : LocalizedFont.TextType.CONTENT;
            if (key != null)
            {
                go.AddComponent<LocalizedText>().key = key;
            }
            return label;
        }

        public static Image Image(Transform parent, string name, string sprite = null)
        {
            var image = Ui(name, parent).AddComponent<Image>();
            if (sprite != null)
            {
                image.sprite = Sprite(sprite);
            }
            return image;
        }

        /// <summary>
        /// A Button named name with a child Text and onClick saved with the button, as the
        /// Inspector saves it (so Instantiate points a prefab's call at the clone). The text is
        /// localized by name unless localized is false.
        /// </summary>
        public static Button Button(Transform parent, string name, UnityAction onClick, bool localized = true, string text = null)
        {
            var go = Ui(name, parent);
            var button = go.AddComponent<Button>();
            Label(go.transform, "Text", text ?? name, localized ? name : null, LocalizedFont.FontSize.BUTTON);
            UnityEventTools.AddPersistentListener(button.onClick, onClick);
            return button;
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }
    }
}
