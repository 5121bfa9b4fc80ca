/*
 * Awake clears Resources.LoadStop, reopening the uncached loads that SceneManager2.Load blocks.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{

    void Awake()
    {
        Resources.LoadStop = false;
    }
}
