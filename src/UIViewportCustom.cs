using UnityEngine;

/// <summary>
/// Place this script on a camera that's used to render certain objects in the scene (such as 3D objects in a UI),
/// and you can use 'viewportTopLeft' and 'viewportBottomRight' parameters to set where it should render by
/// specifying the top-left and bottom-right transforms. The component will update the camera's 'rect' parameter
/// automatically by the transforms' screen positions.
/// PS : Ratio should be 16:9
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewportCustom : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if( sourceCamera==null ) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the camera's rect and orthographic size.
	/// </summary>
	void LateUpdate ()
	{
		if( topLeft!=null && bottomRight!=null )
		{
			// Fit the screen point to cameraa rect position
			Vector3 tl = sourceCamera.WorldToScreenPoint( topLeft.position );
			Vector3 br = sourceCamera.WorldToScreenPoint( bottomRight.position );
			Rect cameraRect = new Rect( tl.x/Screen.width, br.y/Screen.height, (br.x-tl.x)/Screen.width, (tl.y-br.y)/Screen.height );
			float cameraWindowHeight = sourceCamera.rect.height > sourceCamera.rect.width ? Screen.height : Screen.height * sourceCamera.rect.height;
			float size = (tl.y-br.y) / cameraWindowHeight;
			float scaleHeight = fullSize * size;
			
			if( cameraRect!=mCam.rect )
			{
				mCam.rect = cameraRect;
			}

			if (mCam.orthographicSize != scaleHeight)
			{
				mCam.orthographicSize = scaleHeight;
			}
		}
	}
}
