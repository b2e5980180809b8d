/*
 * Calls one-argument Java methods through Unity's Android bridge: CallAndroid uses UnityPlayer's
 * current activity, and CallAndroidDetail uses a named static field of a named class. The using
 * blocks release both Java references after each call.
 */
using UnityEngine;

public class UnityAndroidUtil : MonoBehaviour
{
    public static T CallAndroid<T>(string methodName, object o)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            return jo.Call<T>(methodName, o);
        }
    }

    public static T CallAndroidDetail<T>(string packageName, string fieldName, string methodName, object o)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(packageName))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>(fieldName))
        {
            return jo.Call<T>(methodName, o);
        }
    }
}
