/*
 * Plays an AdColony rewarded video for the manager's zone when one is available; otherwise it only
 * logs that none is ready.
 */
using UnityEngine;

public class AdColonyButton : MonoBehaviour
{

    public static void PlayAVideo()
    {
        if ( AdColony.IsV4VCAvailable( AdColonyManager.ZoneId ) )
        {
                AdColony.ShowV4VC( false , AdColonyManager.ZoneId );
        }
        else
        {
            Debug.Log( "Video Not Available" );
        }
    }
}
