/*
 * Opens a fixed YouTube channel page with a subscribe-confirmation query when the button calls it.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour {

    public void OpenUrlYouTube()
    {
        Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID?sub_confirmation=1");
    }
}
