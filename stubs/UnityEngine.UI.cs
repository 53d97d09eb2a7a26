// Stand-in for the engine's UI package: only the members the game's scripts call.
namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; public Color color; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount; }
    public class Button : Behaviour { public Image image; }
    public class Outline : Behaviour { }
}
