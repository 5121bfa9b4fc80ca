/*
 * Declares a component with no members, so attaching it adds only its type to a GameObject.
 */
using UnityEngine;

public class AndroidOnlyObject : MonoBehaviour
{
}
