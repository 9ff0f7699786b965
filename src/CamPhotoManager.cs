using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the snapshot for decorating: saves the screen and freezes the AR camera, which
/// GameManager.ResetApp turns back on.
/// </summary>
public class CamPhotoManager : MonoBehaviour
{
    public IEnumerator TakeSnapeShot()
    {
        //**wait for the frame to be drawn so the screenshot holds it
        yield return new WaitForEndOfFrame();
        //**GameManager.DeleteAllMovFilesinDirectory deletes it before each clip
        ScreenCapture.CaptureScreenshot("StickerScreenShot.png");

        //**freeze the camera image
        Vuforia.CameraDevice.Instance.Stop();
        Vuforia.CameraDevice.Instance.Deinit();
        Vuforia.VuforiaBehaviour.Instance.enabled = false;
    }
}
