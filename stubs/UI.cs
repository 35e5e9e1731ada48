// Stand-in for UnityEngine.UI, which is not rebuilt: Text, Image and Shadow are plain holders.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Shadow : Behaviour { }
}
