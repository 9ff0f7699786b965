/*
 * Counts app launches in playerData.dat and sends the first launch to the tutorial and every later
 * launch to scene 1. Start creates the file if it is missing. Otherwise it reads the count,
 * increments it, and writes it back only while the new value is below 5. The other methods switch
 * which popup is visible.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitManager : MonoBehaviour
{
    public GameObject Tutorial;
    public GameObject PopUpImage;
    public GameObject NoInternetConnection;
    public GameObject LoadingScreen;

    [Header("Delete PlayerPrefs")] public bool isDeletePlayerPrefs;

    public int isFirstTimeLoading = 1;

    void Awake()
    {
        // Turns off Unity's log output for the whole app, so Debug.Log calls in every script write
        // nothing.
        Debug.logger.logEnabled = false;
    }

    void Start()
    {
         AppData data = new AppData();
         BinaryFormatter bf = new BinaryFormatter();
         bf.Binder = new AppDataBinder();

         if (!File.Exists(Application.persistentDataPath + "/playerData.dat"))
         {
             Debug.Log("Creating New File.");
             FileStream file = File.Open(Application.persistentDataPath + "/playerData.dat", FileMode.Create);
             // A new file stores the default AppData count incremented once, and this launch is
             // checked against that value below.
             data.NumberOfTimesEnteredApplication++;
             bf.Serialize(file, data);
             file.Close();
         }
         else
         {
             Debug.Log("Reading And Writing File.");
             FileStream file = File.Open(Application.persistentDataPath + "/playerData.dat", FileMode.Open);
             data = bf.Deserialize(file) as AppData;
             data.NumberOfTimesEnteredApplication++;
             file.Close();

             // Trace: a stored 4 becomes 5 and is not saved, so every later launch reads 4 again
             // and gets 5. GameManager's test for 3 can therefore match only once.
             if (data.NumberOfTimesEnteredApplication < 5)
             {
                 // This new formatter has no Binder, which only matters for deserializing; here it
                 // only writes.
                 bf = new BinaryFormatter();
                 FileStream file2 = File.Open(Application.persistentDataPath + "/playerData.dat", FileMode.Open);
                 bf.Serialize(file2, data);
                 file2.Close();
             }
         }

         Debug.Log("Number Loaded Init Manager : " + data.NumberOfTimesEnteredApplication);

         if (data.NumberOfTimesEnteredApplication == 1)
         {
             ShowTutorial();
         }
         else
         {
              LoadGame();
         }
    }
    

    void Load()
    {
        NoInternetConnection.SetActive(false);
        Tutorial.SetActive(false);
    }

    public void NoInternetConnction()
    {
        PopUpImage.SetActive(false);
        NoInternetConnection.SetActive(true);
    }

    public void ReTryConnection()
    {
        PopUpImage.SetActive(true);
        NoInternetConnection.SetActive(false);
    }

    public void ShowTutorial()
    {
        PopUpImage.SetActive(false);
        NoInternetConnection.SetActive(false);
        Tutorial.SetActive(true);
    }

    public void LoadGame()
    {
        PopUpImage.SetActive(false);
        NoInternetConnection.SetActive(false);
        Tutorial.SetActive(false);
        LoadingScreen.SetActive(true);
        // Loads the scene at build index 1 and replaces the current scene; LoadingScreen is
        // switched on just before.
        SceneManager.LoadScene(1);
    }
}
