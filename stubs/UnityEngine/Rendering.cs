// Stand-ins for the engine's cameras, sprites, materials, textures and audio. Nothing is drawn or
// heard: a camera runs its scripts' OnRenderImage each frame, Blit keeps the material it was given,
// and what an AudioSource plays is logged through Host.Report, one sound after another.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public RenderTexture targetTexture;
		[System.NonSerialized] RenderTexture image;

		/// <summary>The enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Host.objects) {
					Camera camera = go.GetComponent<Camera> ();
					if (camera != null && go.CompareTag ("MainCamera") && camera.isActiveAndEnabled) {
						return camera;
					}
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint (Vector3 _screen)
		{
			Vector3 eye = transform.position;
			return new Vector3 (eye.x + (_screen.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (_screen.y - Screen.height / 2f) * UnitsPerPixel, eye.z + _screen.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 _world)
		{
			Vector3 eye = transform.position;
			return new Vector3 (Screen.width / 2f + (_world.x - eye.x) / UnitsPerPixel, Screen.height / 2f + (_world.y - eye.y) / UnitsPerPixel, _world.z - eye.z);
		}

		/// <summary>Renders into targetTexture (the screen when null): the camera's scripts get OnRenderImage.</summary>
		public void Render ()
		{
			if (image == null) {
				image = new RenderTexture (Screen.width, Screen.height, 24);
			}
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour> ()) {
				script.Send ("OnRenderImage", image, targetTexture);
			}
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture
	{
		/// <summary>The material of the last Blit into this texture.</summary>
		public Material material;

		public RenderTexture (int _width, int _height, int _depth)
		{
			width = _width;
			height = _height;
		}
	}

	public static class Graphics
	{
		/// <summary>The material of the last Blit (null: a plain copy).</summary>
		public static Material lastMaterial;

		public static void Blit (Texture _source, RenderTexture _destination)
		{
			Blit (_source, _destination, null);
		}

		public static void Blit (Texture _source, RenderTexture _destination, Material _material)
		{
			lastMaterial = _material;
			if (_destination != null) {
				_destination.material = _material;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Material (string _name)
		{
			name = _name;
		}

		public void SetColor (string _property, Color _color)
		{
			colors [_property] = _color;
		}

		public Color GetColor (string _property)
		{
			Color color;
			return colors.TryGetValue (_property, out color) ? color : Color.white;
		}
	}

	/// <summary>A blank placeholder for missing art: one unit square unless the host gives a size.</summary>
	public class Sprite : Object
	{
		public Bounds bounds = new Bounds (Vector3.zero, new Vector3 (1, 1, 0.2f));
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1;

		public void PlayOneShot (AudioClip _clip, float _volume)
		{
			string earlier;
			Host.lastActions.TryGetValue ("audio", out earlier);
			Host.Report ("audio", (earlier == null ? "played " : earlier + ", ") + string.Format ("{0} (volume {1:0.##}, pitch {2:0.##})", _clip == null ? "nothing" : _clip.name, _volume, pitch));
		}
	}
}
