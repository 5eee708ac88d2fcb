// Stand-in for the engine's UI module (namespace UnityEngine.UI): only the members the game's
// scripts use. Nothing is drawn; the example's "look" command prints what these hold.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
        }
    }

    public class Button : MonoBehaviour
    {
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
