// Stands in for the Unity engine's UI Toolkit, which can't be had here: element trees built from
// UXML views. There is no renderer: the host prints the visible texts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class VisualElement
    {
        public readonly List<VisualElement> children = new();

        public string name { get; set; }
        public bool visible { get; set; } = true;
        public VisualElement parent { get; private set; }
        public Style style { get; } = new();
        public ElementTransform transform { get; } = new();

        /// <summary>
        /// The root of the element's tree stands for the panel it is drawn on.
        /// </summary>
        public VisualElement panel => parent?.panel ?? this;

        public void Add(VisualElement child)
        {
            child.parent = this;
            children.Add(child);
        }

        public void Clear() => children.Clear();

        /// <summary>
        /// The first element of type T and this name, this one or below it.
        /// </summary>
        public T Q<T>(string name) where T : VisualElement =>
            this is T self && this.name == name ? self : children.Select(child => child.Q<T>(name)).FirstOrDefault(found => found != null);
    }

    public class Style
    {
        public StyleBackground backgroundImage { get; set; }
    }

    public class ElementTransform
    {
        public Vector3 position { get; set; }
    }

    public struct StyleBackground
    {
        public Sprite sprite;

        public StyleBackground(Sprite sprite) => this.sprite = sprite;
    }

    public class Label : VisualElement
    {
        public string text { get; set; }
    }

    public class ProgressBar : VisualElement
    {
        public string title { get; set; }
        public float value { get; set; }
        public float highValue { get; set; } = 100;
    }

    public class ScrollView : VisualElement { }

    /// <summary>
    /// A UXML view: each element's type, name, text or title, the bar's range and a hidden
    /// visibility.
    /// </summary>
    public class VisualTreeAsset : Object
    {
        private XElement view;

        public static VisualTreeAsset Load(string path) => new() { name = Path.GetFileNameWithoutExtension(path), view = XElement.Load(path) };

        public VisualElement CloneTree() => Build(view);

        private static VisualElement Build(XElement node)
        {
            Type type = typeof(VisualElement).Assembly.GetType("UnityEngine.UIElements." + node.Name.LocalName) ?? typeof(VisualElement);
            VisualElement element = (VisualElement)Activator.CreateInstance(type);
            element.name = (string)node.Attribute("name");
            element.visible = ((string)node.Attribute("style"))?.Contains("visibility: hidden") != true;
            if (element is Label label) label.text = (string)node.Attribute("text");
            if (element is ProgressBar bar)
            {
                bar.title = (string)node.Attribute("title");
                bar.highValue = (float?)node.Attribute("high-value") ?? 100;
            }

            foreach (XElement child in node.Elements()) element.Add(Build(child));
            return element;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        public VisualTreeAsset visualTreeAsset;
        private VisualElement root;

        public VisualElement rootVisualElement => root ??= visualTreeAsset.CloneTree();
    }

    public static class RuntimePanelUtils
    {
        /// <summary>
        /// Panel coordinates are screen pixels counted down from the top.
        /// </summary>
        public static Vector2 CameraTransformWorldToPanel(VisualElement panel, Vector3 worldPosition, Camera camera)
        {
            Vector3 screen = camera.WorldToScreenPoint(worldPosition);
            return new Vector2(screen.x, camera.pixelHeight - screen.y);
        }
    }
}
