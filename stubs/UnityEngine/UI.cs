// Stand-in for Unity's UI and event types that the scripts use.
namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
