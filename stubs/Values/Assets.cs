// Stand-in for the Unity engine: the assets Material, Sprite, Font and AudioClip, plain objects that keep their values.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        internal Renderer owner;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
    }
}
