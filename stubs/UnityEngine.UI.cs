// Stand-in for Unity's UI module (not Unity itself): graphics that hold a colour, a sprite or a
// text, and a button that is a plain Behaviour. Nothing is drawn.
namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic {
        public string text { get; set; }
    }

    public class Button : Behaviour { }
}
