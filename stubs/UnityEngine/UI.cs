// Stands in for the Unity engine's UI (not Unity's code): images and texts kept as plain data, with no
// rendering. They belong on GameObjects made with a RectTransform.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
		[SerializeField] float fill = 1f;

		/// <summary>Kept within 0 to 1.</summary>
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.black;
	}
}
