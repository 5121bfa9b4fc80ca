/*
 * Stores a camera and a color, both assigned in the inspector.
 */
using UnityEngine;
public class BackgroundColorIOS : MonoBehaviour
{
    [SerializeField]
    private Camera camera;

    [SerializeField]
    private Color color;
}
