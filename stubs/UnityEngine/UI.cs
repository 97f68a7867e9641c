// A plain stand-in for Unity's UI (namespace UnityEngine.UI): the text and slider that the scripts
// read and set. The host plays their events.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Slider : Component
	{
		public float value;
	}
}
