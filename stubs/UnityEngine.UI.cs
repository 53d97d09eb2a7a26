// Stand-in for the engine's UI package, and the SocialPlatforms namespace that ButtonEvent names.
namespace UnityEngine.SocialPlatforms { }

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; public Color color; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount; }
    public class Button : Behaviour { public Image image; }
    public class Outline : Behaviour { }
}
