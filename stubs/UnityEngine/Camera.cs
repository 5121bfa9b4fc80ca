// Stands in for UnityEngine.Camera: the projections between the screen and the world, orthographic or perspective.
using System;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Private here, though public in Unity's Camera.
		/// </summary>
		Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }

		/// <summary>
		/// Read only, worked out from rect and Screen: the full rect at 720 by 1280 gives 0.5625,
		/// whereas Unity's Camera.aspect can also be set.
		/// </summary>
		public float aspect { get { Rect p = pixelRect; return p.width / p.height; } }

		// half extents of the view at depth z, in the camera's own axes
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView(local.z);
			Rect p = pixelRect;
			return new Vector3(p.x + (local.x / half.x + 1f) * 0.5f * p.width, p.y + (local.y / half.y + 1f) * 0.5f * p.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			Vector2 half = HalfView(position.z);
			var local = new Vector3(((position.x - p.x) / p.width * 2f - 1f) * half.x, ((position.y - p.y) / p.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, direction);
		}
	}
}
