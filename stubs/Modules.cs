// Stand-in for the Unity engine: the UI, event, scene and web-request modules that the scripts in src/Assets use.
using System.IO;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    // Setting its text also sets the Text it shows it in.
    public class InputField : Component
    {
        public Text textComponent;
        string typed = "";
        public string text
        {
            get => typed;
            set { typed = value; if (textComponent is not null) textComponent.text = value; }
        }
    }

    public class Slider : Component { public float value; }

    public class ScrollRect : Component
    {
        public RectTransform content;
        public float decelerationRate;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame, through the builder the host registers.
        public static void LoadScene(int sceneBuildIndex) => Player.next = sceneBuildIndex;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler { public string text = ""; }

    // Reads the local file that a file:// url names; anything else gives "".
    public class UnityWebRequest
    {
        string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isDone;
        public static UnityWebRequest Get(string url) => new UnityWebRequest { url = url };

        public void SendWebRequest()
        {
            // Finishes at once here; in Unity the request runs over later frames.
            int i = url.IndexOf("file://");
            string path = i < 0 ? url : url.Substring(i + 7);
            downloadHandler.text = File.Exists(path) ? File.ReadAllText(path) : "";
            isDone = true;
        }
    }
}
