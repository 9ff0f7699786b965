using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Fills the site popup with the image at url; when it can't be fetched, shows the no-internet
/// popup instead.
/// </summary>
public class GetImageFromURL : MonoBehaviour
{
    public string url;//(Assign In Editor)
    public RawImage image;//(Assign In Editor)
    public GameManager gameManager;//(Assign In Editor)

    public void LoadImageFromSite()
    {
        StartCoroutine(LoadImage());
    }

    IEnumerator LoadImage()
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            gameManager.ShowNoInernetPopUp();
        }
        else
        {
            image.texture = DownloadHandlerTexture.GetContent(www);
        }
    }
}
