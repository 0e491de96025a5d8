// Stand-in for Unity's UI (UnityEngine.UI): not the engine's UI, plain components that hold what the
// game sets, for the host to show. A canvas takes taps only while its GraphicRaycaster is enabled.
namespace UnityEngine.UI
{
    public sealed class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public sealed class GraphicRaycaster : Behaviour { }
}
