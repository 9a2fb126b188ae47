using UnityEngine;

public class TurrentRotate : MonoBehaviour {

    /// <summary>
    /// Static, so these flags apply to every turret at once.
    /// </summary>
    public static bool bUseRotateX = true;
    public static bool bUseRotateY = false;
    private Transform gunMain = null;
    void Start()
    {
        gunMain = gameObject.transform.Find("body/Turret/GunMain");
    }

    void OnGUI()
    {
        if (!gunMain)
        {
            // gun lost it. find again.
            gunMain = transform.Find("body/Turret/GunMain");
            return;
        }

        // While Y rotation is off, the gun's local rotation is reset to identity on every GUI
        // event.
        if (!bUseRotateY)
        {
            //  take effect for my tank . and restore the locale rotate of AI's gun to default initialize.
            gunMain.localRotation = Quaternion.Euler(0,
                0, 0);
        }

    }
}
