// Stand-ins for the engine's UI system (UnityEngine.UI, UnityEngine.EventSystems) and the scene
// manager's namespace. Nothing is laid out or drawn: components keep what the scripts set, and the
// host says when the pointer is over a UI element (it is while the host clicks a button).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive ()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;

		/// <summary>Host: true while a UI element is under the pointer.</summary>
		public bool pointerOverUI;

		void OnEnable ()
		{
			current = this;
		}

		public bool IsPointerOverGameObject ()
		{
			return pointerOverUI;
		}

		public bool IsPointerOverGameObject (int _pointerId)
		{
			return pointerOverUI;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scripts name this namespace; the single scene is built by the host.</summary>
	public static class SceneManager
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public static readonly Material defaultGraphicMaterial = new Material ("Default UI Material");

		public Color color = Color.white;
		Material customMaterial;

		public Material material {
			get { return customMaterial ?? defaultGraphicMaterial; }
			set { customMaterial = value; }
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect (0, 0, 1, 1);
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor;
	}

	public class Button : UIBehaviour
	{
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white };
	}

	public class Outline : UIBehaviour
	{
		public Color effectColor = new Color (0, 0, 0, 0.5f);
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	/// <summary>A mesh effect on a UI element: the UI renderer hands it the element's vertices.</summary>
	public abstract class BaseVertexEffect : UIBehaviour
	{
		public abstract void ModifyVertices (List<UIVertex> _vertices);
	}
}
