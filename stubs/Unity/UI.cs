// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): components
// that hold their values. The host drags the ScrollRect as the event system would.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition;
		public float elasticity = 0.1f;
		public bool inertia = true;
		public bool horizontal = true;
		public bool vertical = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}

	public class StandaloneInputModule : MonoBehaviour
	{
	}
}
