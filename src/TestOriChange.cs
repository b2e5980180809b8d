/*
 * Switches the screen between portrait and a landscape mode that follows the device's tilt, and
 * sets the Android status bar style. OpenLandscape toggles a flag. While the flag is set, Update
 * reads the device orientation every frame and applies a matching landscape screen orientation.
 * ChangeOri maps small integers to status bar states.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestOriChange : MonoBehaviour
{
    bool openland = false;
    void Start()
    {
    }

    void Update()
    {
        // Does nothing while the flag is off, so the portrait orientation set by
        // OpenLandscape(false) is left in place.
        if (openland)
        {
            DeviceOrientation ori=Input.deviceOrientation;
            switch (ori)
            {
                case DeviceOrientation.LandscapeLeft:
                    Screen.orientation=ScreenOrientation.LandscapeLeft;
                    break;
                case DeviceOrientation.LandscapeRight:
                    Screen.orientation=ScreenOrientation.LandscapeRight;
                    break;
                // Portrait, face-up, face-down and unknown readings all land here, so the screen
                // never leaves landscape while the flag is on.
                default:
                    Screen.orientation=ScreenOrientation.LandscapeRight;
                    break;
            }
        }
    }

    /// <summary>
    /// Setting true hands control to Update. Setting false forces portrait once, immediately.
    /// </summary>
    public void OpenLandscape(bool v)
    {
        openland=v;
        if (!openland)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    /// <summary>
    /// Only 1 to 4 select a state, from translucent overlay to hidden. Any other value leaves the
    /// status bar unchanged.
    /// </summary>
    public void ChangeOri(int n)
    {
        switch (n)
        {
            case 1:
                    AndroidStatusBar.statusBarState = AndroidStatusBar.States.TranslucentOverContent;
                break;
            case 2:
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.VisibleOverContent;
                break;
            case 3:
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Visible;
                break;
            case 4:
                AndroidStatusBar.statusBarState = AndroidStatusBar.States.Hidden;
                break;
        }
    }
}
