// Stand-in for the Unity engine (4.x API): renderers, materials, text, sound, cameras and the
// immediate-mode GUI, plain: nothing is drawn or heard, what the game asks for is recorded in
// Engine.Drawn and Engine.Events. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material current;

        public Material material
        {
            // Hands out a lazily made white material holding only _Color, the same one each time;
            // Unity's getter copies the shared material instead.
            get { return current ?? (current = new Material("_Color")); }
            set { current = value; }
        }
    }

    /// <summary>
    /// Holds the colour properties it was made with.
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Vector2 mainTextureOffset;

        public Material(params string[] colorProperties)
        {
            foreach (string property in colorProperties)
            {
                colors[property] = Color.white;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string property)
        {
            return colors.ContainsKey(property);
        }

        public Color GetColor(string property)
        {
            Color c;
            colors.TryGetValue(property, out c);
            return c;
        }

        public void SetColor(string property, Color value)
        {
            // Adds the property if it is missing, so HasProperty turns true afterwards; in Unity,
            // HasProperty depends on the shader alone.
            colors[property] = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time;
        public float startWidth;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Nothing is drawn here.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Animator : Component
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            // Records the object's name, not the clip's.
            Engine.Events.Add("sound: " + name);
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }
    }

    public class Font : Object
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public bool richText;
    }

    public class GUISkin : Object
    {
        private Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public Font font;

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!styles.TryGetValue(styleName, out style))
            {
                styles[styleName] = style = new GUIStyle();
            }
            return style;
        }
    }

    public static class GUI
    {
        private static GUISkin defaultSkin = new GUISkin();
        private static GUISkin currentSkin = defaultSkin;
        private static Vector2 origin;

        public static Color color = Color.white;
        public static Color contentColor = Color.white;

        public delegate void WindowFunction(int id);

        /// <summary>
        /// Setting null brings back the default skin.
        /// </summary>
        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value ?? defaultSkin; }
        }

        public static void Label(Rect position, string text)
        {
            Engine.Drawn.Add(text + " " + contentColor);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Engine.Drawn.Add("texture " + image.name + " " + color);
        }

        /// <summary>
        /// Buttons drawn by func are placed in the window's coordinates.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Engine.Drawn.Add("window " + text);
            origin = new Vector2(clientRect.x, clientRect.y);
            func(id);
            origin = new Vector2(0, 0);
            return clientRect;
        }

        /// <summary>
        /// True when this frame's mouse click lies in the button.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Engine.Drawn.Add("[" + text + "]");
            Vector2? click = Engine.Click;
            return click.HasValue && position.Contains(new Vector2(click.Value.x - origin.x, click.Value.y - origin.y));
        }
    }
}
