// Stand-in for Unity's rendering, which is not rebuilt: Material, Texture, Texture2D, Sprite,
// MeshRenderer, Animation, TrailRenderer and ParticleSystem are plain holders of their values.
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color;
        public Texture mainTexture;
    }

    public class Texture
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Row by row from the bottom left; a blank placeholder is white all over.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) =>
            Enumerable.Repeat(new Color(1, 1, 1, 1), blockWidth * blockHeight).ToArray();
    }

    public class Sprite
    {
        public Texture2D texture;
    }

    public class MeshRenderer : Component
    {
        Material ownMaterial;

        /// <summary>Each renderer its own.</summary>
        public Material material => ownMaterial ??= new Material();
    }

    public class Animation : Behaviour
    {
        public void Play() { }
    }

    public class TrailRenderer : Component { }

    public class ParticleSystem : Component
    {
        internal MinMaxGradient startColor;

        public MainModule main => new MainModule(this);

        /// <summary>A handle: what is set on it is written through to its system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }
        }
    }
}
