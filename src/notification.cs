/*
 * Initaraize creates a GameObject that carries this component and keeps it alive across scene
 * loads.
 */
using UnityEngine;


public class notification : MonoBehaviour
{

    public static void Initaraize()
    {
        var obj = new GameObject("notification");
        obj.AddComponent<notification>();
        GameObject.DontDestroyOnLoad(obj);

    }




    public void RegisterNotificationSettings()
    {
    }



    public void SetNotification()
    {
    }

    public void OpenApplicationSettings()
    {
    }

}
