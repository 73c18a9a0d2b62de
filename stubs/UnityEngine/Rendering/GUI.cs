// Stand-in of Unity's immediate-mode GUI and Gizmos (engine host): there is no drawing or input surface.
namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>Never clicked: nothing can press it.</summary>
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
