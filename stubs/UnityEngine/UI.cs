// Stand-in for the game engine's UI components and pointer events (UnityEngine.UI,
// UnityEngine.EventSystems) and the scene-management namespace: they keep their values; the host
// sends the pointer events.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        public Color color = Color.white;
        Material materialField;
        /// <summary>Never null: without its own material a graphic shows the default one.</summary>
        public Material material { get => materialField ?? defaultMaterial; set => materialField = value; }
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable { }
    public class InputField : Selectable { public string text = ""; }
    public class Slider : Selectable { public float value; }

    public class Dropdown : Selectable
    {
        int selected;
        public string captionText = "";
        public string[] options = new string[0];
        /// <summary>Setting the value shows that option, as the engine's dropdown does.</summary>
        public int value { get => selected; set { selected = value; RefreshShownValue(); } }
        public void RefreshShownValue() => captionText = value >= 0 && value < options.Length ? options[value] : "";
    }

    public class ScrollRect : Behaviour { public bool vertical = true, horizontal = true; }
    public class Outline : Behaviour { public Color effectColor = Color.black; }
    public class GridLayoutGroup : Behaviour { public Vector2 cellSize; }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public bool dragging; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The namespace that EditMode names; the game calls nothing in it.</summary>
    public static class SceneManager { }
}
