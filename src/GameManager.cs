/*
 * Drives the app's camera, edit and share flow around Vuforia image targets. ScanImage stores the
 * targets tracked right now. TakePicture then counts down, freezes those targets with their child
 * renderers shown, starts the snapshot through camPhotoManager and switches to the edit UI.
 * ResetAppEnumerator stops any recording, returns to camera mode, unfreezes the same stored
 * targets and restarts the Vuforia camera. Recording runs for ten seconds through NatCorder, and
 * its callback stores the file path that PlayLastVideo and ShareMovie read. On start it reads the
 * launch count that InitManager saves and shows the rate prompt on the third launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NatCorderU.Core;
using NatCorderU.Core.Clocks;
using NatCorderU.Core.Recorders;
using UnityEngine.SceneManagement;

using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using NatShareU;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Only CAMERA_MODE lets Escape quit the app. CAMERA_MODE is the first member, so it is also
    /// the state at start; TakePicture moves to SCREENSHOT_MODE and ResetAppEnumerator moves back.
    /// </summary>
    private enum AppState
    {
        CAMERA_MODE,
        SCREENSHOT_MODE,

    }

  

    private AppState appState;
    public CamPhotoManager camPhotoManager;
    public AssetBundleDownloadManager assetBundleDownloadManager;
    public PopulateScrollStickers populateScrollStickers;
    public UiManager uiManager;
    /// <summary>
    /// Static, so it outlives this component; UiManager.SwitchToCamUI sets it back to 15 every time
    /// camera mode is entered.
    /// </summary>
    public static int NumberOfStickersLeft = 15;
    public SelectionSliderManager selectionSliderManager;
    private int thirdtimeRateUs;

    public GameObject PhsiycalStickers;

    [SerializeField] private Vuforia.BackgroundPlaneBehaviour backgroundPlaneBehaviour;
    [SerializeField] private Vuforia.VideoBackgroundBehaviour videoBackgroundBehaviour;

    public GameObject[] Filters;
    public GameObject Deco;

    public GameObject Counter;
    public GameObject _FlashCamera;


    public Transform StickersParent;
    public GameObject VideoBG;
    public UIButton MuteButton;

    public GameObject FiltersIcon;
    public GameObject BGSIcon;

    public TweenPosition uislider;
    public GameObject About;
    public GameObject Settings;
    public GameObject Tutorial;
    public GameObject ArCamera;
    public GameObject RateUs;
    public GameObject NotInternetPopUp;
    public GameObject GalvolorSitePopUp;
    public GameObject TutorialPopUp;

    public static bool didLoadBefore;
    /// <summary>
    /// Set true by InitApp and by UiManager when entering edit or share mode, and false on reset
    /// and when entering camera mode.
    /// </summary>
    public static bool isAbleToMove;
    public static bool isFirstTimePlaying;
    public bool isPopulateStickersfromResources = false;
    /// <summary>
    /// Set when a capture starts and cleared only at the end of ResetAppEnumerator, so ScanImage
    /// ignores presses from one capture until the app is reset.
    /// </summary>
    public bool isCounting;
    public static bool DidScanAugmanted = false;

    public bool isEditMode;
    /// <summary>
    /// Filled by ScanImage and ScanTrackable, then read by the freeze and unfreeze methods, so a
    /// reset restores exactly the targets that were frozen.
    /// </summary>
    private IList<Vuforia.TrackableBehaviour> activeTrackables = new List<Vuforia.TrackableBehaviour>();

    public GameObject PictureButt;
    public GameObject UIBlocker;

    public Camera camToRecord;
    public GameObject videoRecorderCounter;
    public GameObject ArCautionPopUp;

    public GetImageFromURL getImageUrl;

    /// <summary>
    /// Empty until NatCorder's callback delivers a file path; cleared again whenever a new
    /// recording starts.
    /// </summary>
    private string _recordedVideoPath = string.Empty;

    private void Start()
    {
        ReloadrateUs();
        InitApp();
    }

    private void Update()
    {
        // On Android the back button reports as KeyCode.Escape; in any mode other than CAMERA_MODE
        // the press is ignored.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (appState == AppState.CAMERA_MODE)
            {
                Debug.Log("[GameManager] App Quit.");
                Application.Quit();
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
        }
    }


    /// <summary>
    /// Reads the launch count that InitManager increments before this scene loads. The
    /// AppDataBinder lets only AppData be read back from the file.
    /// </summary>
    private void ReloadrateUs()
    {
        if (File.Exists(Application.persistentDataPath + "/playerData.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new AppDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerData.dat", FileMode.Open);
            AppData loaddata = bf.Deserialize(file) as AppData;
            file.Close();

            // InitManager stops saving the count once it would reach 5, so the stored value climbs
            // 1, 2, 3, 4 and then stays at 4. This test therefore matches only on the third
            // launch.
            if (loaddata.NumberOfTimesEnteredApplication == 3)
            {
                RateUS();
            }
        }
    }

    public void StartRateUs()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
    
    public void ShowPrivacyPolicy()
    {
        Application.OpenURL("https://stickers.example/pages/privacy-policy-creativity");
        
    }

    
    /// <summary>
    /// ////////////Tutorial UI///////////
    /// </summary>
    public void ShowTutorial()
    {
        // Settings is closed and UIBlocker is shown together with the popup; HideTutorial turns
        // all three off.
        Settings.SetActive(false);
        UIBlocker.SetActive(true);
        TutorialPopUp.SetActive(true);
    }

    public void HideTutorial()
    {
        Settings.SetActive(false);
        UIBlocker.SetActive(false);
        TutorialPopUp.SetActive(false);
    }
    
    
    /// <summary>
    /// Destroys the Tutorial object if one is assigned, turns on the AR camera and the caution
    /// popup, and fills the sticker list from Resources only when the inspector flag asks for it.
    /// </summary>
    public void InitApp()
    {
        if (Tutorial != null)
        {
            Destroy(Tutorial);
        }
        UIBlocker.SetActive(false);
        ArCamera.SetActive(true);
        // These flags are static, so their values carry over for as long as the app runs.
        didLoadBefore = true;
        isAbleToMove = true;
        ArCautionPopUp.SetActive(true);
        if (isPopulateStickersfromResources)
        {
            populateScrollStickers.PopulateFromResources();
        }
    }
    
    public void RateUS()
    {
        RateUs.SetActive(true);
        Settings.SetActive(false);
    }

    public void ShowNoInernetPopUp()
    {
        NotInternetPopUp.SetActive(true);
        GalvolorSitePopUp.SetActive(false);
    }

    public void ReloadGalvolorImage()
    {
        NotInternetPopUp.SetActive(false);
        GalvolorSitePopUp.SetActive(true);
        getImageUrl.LoadImageFromSite();
    }

    public void ContactUs()
    {
        string email = "sales@stickers.example";
        string subject = "Hello";
        string body = string.Empty;

        // The parts are joined as they stand; with an empty body the URI ends in "&body=".
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public void FlashCamera()
    {
        // The renderer is switched on here, and the Animator state restarts from normalized time
        // 0, so repeated calls replay the flash from its beginning.
        _FlashCamera.GetComponent<MeshRenderer>().enabled = true;
        _FlashCamera.GetComponent<Animator>().Play("FlashAnimation", -1, 0f);
    }

    public void ToggleSound()
    {
        // Only a volume of exactly 0 counts as muted; any other value, such as 0.5, goes to 0 on
        // the next press. The button turns grey while muted.
        if (AudioListener.volume == 0f)
        {
            AudioListener.volume = 1f;
            MuteButton.defaultColor = new Color(1f, 1f, 1f);
        }
        else
        {
            AudioListener.volume = 0f;
            MuteButton.defaultColor = new Color(0.7f, 0.7f, 0.7f);
        }
    }

    public void ScanImage()
    {

        // Stays false until a reset ends, so a second press during the countdown or in edit mode
        // starts nothing.
        if (!isCounting) // To Prevent Double Click On Button!!
        {
            Vuforia.StateManager stateManager = Vuforia.TrackerManager.Instance.GetStateManager();
            // Stores the targets tracked at the moment of the press; TakePicture freezes this list
            // and ResetAppEnumerator later unfreezes the same list.
            activeTrackables = (IList<Vuforia.TrackableBehaviour>)stateManager.GetActiveTrackableBehaviours();
            StartCoroutine(TakePicture());
        }
    }

    IEnumerator TakePicture()
    {
        isCounting = true;
        Counter.SetActive(true);
        appState = AppState.SCREENSHOT_MODE;
        // The Counter object stays visible for 1.3 seconds. After it is hidden, one more frame
        // passes before the targets are frozen and the snapshot starts.
        yield return new WaitForSeconds(1.3f);
        Counter.SetActive(false);
        yield return null;
        ShowandFrezzeAugmantableIcons(activeTrackables);
        // The snapshot coroutine runs on its own, so the switch to the edit UI below happens in
        // the same frame and does not wait for the capture to finish.
        StartCoroutine(camPhotoManager.TakeSnapeShot());
        // UiManager.SwitchToEditUI also deletes every sticker under StickersParent and sets
        // isAbleToMove to true.
        uiManager.SwitchToEditUI();
    }

    public void SwitchToEditUI()
    {
        Debug.Log("[Game Manager] Switching to Edit Ui....");

        uiManager.SwitchToEditUI();
    }

    
    public static bool _isRecordingVideo;
    private IClock recordingClock;
    public AudioSource recordingAudioSource;
    private CameraRecorder videoRecorder;
    private AudioRecorder audioRecorder;
    /// <summary>
    /// Kept so that ResetAppEnumerator can stop a recording before its ten-second wait ends.
    /// </summary>
    private Coroutine recordingCoroutine;

    [SerializeField] private AudioClip clickSound;

    public void ResetApp()
    {
        StartCoroutine(ResetAppEnumerator());
    }

    IEnumerator ResetAppEnumerator()
    {
        // During a recording this branch gives back the Back and Settings buttons that
        // RecordVideoEnumerator hid. It stops that coroutine so its own ending cannot run later
        // and dispose the recorders a second time.
        if (NatCorder.IsRecording)
        {
            _isRecordingVideo = false;
            videoRecorderCounter.SetActive(false);
            uiManager.BackEditUI_Button.SetActive(true);
            uiManager.SettingsEditUi_Button.SetActive(true);

            Debug.Log("Stop Recording Movie...");
            StopCoroutine(recordingCoroutine);
            // The recorders are disposed before StopRecording, the same order used at the end of
            // RecordVideoEnumerator.
            audioRecorder.Dispose();
            videoRecorder.Dispose();
            NatCorder.StopRecording();
        }

        Debug.Log("[Game Manager] Reset App");
        appState = AppState.CAMERA_MODE;
        uiManager.SwitchToCamUI();
        DeleteAllStickers();

        HideChildren(BGSIcon);
        HideChildren(FiltersIcon);
        About.SetActive(false);
        Settings.SetActive(false);
        uislider.PlayReverse();

        // Re-enables Vuforia and starts the default camera again for camera mode.
        Vuforia.VuforiaBehaviour.Instance.enabled = true; //ResetApp -> Turn Vuforia On
        Vuforia.CameraDevice.Instance.Init(Vuforia.CameraDevice.CameraDirection.CAMERA_DEFAULT);
        Vuforia.CameraDevice.Instance.Start(); //ResetApp -> Back Camera On!!!

        // ArCamera is switched off for one frame and back on in the next, so its components run
        // OnDisable and OnEnable again.
        yield return null;
        ArCamera.SetActive(false);
        yield return null;
        ArCamera.SetActive(true);
        
        isAbleToMove = false;
        // Unfreezes the targets stored at the last scan; ScanTrackable then stores whatever is
        // tracked now, ready for the next capture.
        HideandUnFrezzeAugmantableIcons(activeTrackables);
        ScanTrackable();
        // Cleared last, so ScanImage accepts a new capture only after the whole reset has run.
        isCounting = false;
    }

    public void ScanTrackable()
    {
        Vuforia.StateManager stateManager = Vuforia.TrackerManager.Instance.GetStateManager();
        activeTrackables = (IList<Vuforia.TrackableBehaviour>)stateManager.GetActiveTrackableBehaviours();
    }

    /// <summary>
    /// Acts on direct children only; deeper objects keep their own active state.
    /// </summary>
    private void HideChildren(GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            NGUITools.SetActive(child.gameObject, false);
        }
    }


    /// <summary>
    /// Destroy takes effect at the end of the frame, so the loop can walk the children while it
    /// destroys them.
    /// </summary>
    public void DeleteAllStickers()
    {
        foreach (Transform child in StickersParent)
        {
            Destroy(child.gameObject);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Turning off ImageTargetBehaviour stops tracking updates for that target, and forcing its
    /// child renderers on keeps its content in view during editing.
    /// </summary>
    public void ShowandFrezzeAugmantableIcons(IList<Vuforia.TrackableBehaviour> TrackableBehaviour)
    {
        foreach (var behaviour in TrackableBehaviour)
        {
            if (behaviour.gameObject.GetComponent<Vuforia.ImageTargetBehaviour>() != null)
            {
                behaviour.gameObject.GetComponent<Vuforia.ImageTargetBehaviour>().enabled = false;
            }
           
            ShowAllSpritesRenderer(behaviour.transform, true);
        }
    }

    /// <summary>
    /// PhsiycalStickers is hidden inside the loop, so when the list is empty it stays as it was.
    /// </summary>
    private void HideandUnFrezzeAugmantableIcons(IList<Vuforia.TrackableBehaviour> TrackableBehaviour)
    {
        foreach (var behaviour in TrackableBehaviour)
        {
            if (behaviour.gameObject.GetComponent<Vuforia.ImageTargetBehaviour>() != null)
            {
                behaviour.gameObject.GetComponent<Vuforia.ImageTargetBehaviour>().enabled = true;
            }
          
            ShowAllSpritesRenderer(behaviour.transform, false);
            ShowAllSpritesRenderer(PhsiycalStickers.transform, false);
        }
    }

    /// <summary>
    /// Recursion Method for Showing All sprite renderers
    /// </summary>
    private void ShowAllSpritesRenderer(Transform t, bool willShow)
    {
        // Components are switched on each child's own children, then the method recurses into the
        // child. Descendants two or more levels below t are each toggled once, while t's direct
        // children are never toggled. For t → A → B → C, B is toggled in the first call and C in
        // the call on A.
        foreach (Transform childSticker in t)
        {
            if (null == childSticker)
            {
                continue;
            }

            foreach (Transform child in childSticker)
            {
                if (child.GetComponent<SpriteRenderer>() != null)
                {
                    child.GetComponent<SpriteRenderer>().enabled = willShow;
                }

                if (child.GetComponent<BoxCollider>() != null)
                {
                    child.GetComponent<BoxCollider>().enabled = willShow;
                }

                if (child.GetComponent<MeshRenderer>() != null)
                {
                    child.GetComponent<MeshRenderer>().enabled = willShow;
                }

                if (child.GetComponent<SkinnedMeshRenderer>() != null)
                {
                    child.GetComponent<SkinnedMeshRenderer>().enabled = willShow;
                }
            }

            ShowAllSpritesRenderer(childSticker.transform, willShow);
        }
    }

    public void StartRecording()
    {
        // Plays the slider tween back, then starts a recording through the same path as the replay
        // button.
        uislider.PlayReverse();
        Replay_button();
    }

    public void Replay_button()
    {
        // Does nothing while a recording is running, so it cannot start two recordings at once.
        if (!_isRecordingVideo)
        {
            Debug.Log("Replay Function..");

            // StopAllCoroutines stops every coroutine on this GameManager, including TakePicture
            // or ResetAppEnumerator if either is still running.
            StopAllCoroutines(); // Stops any movie coutning that !can run in the back!
            // Clears the old path so that PlayLastVideo and ShareMovie see no video until the new
            // recording's callback arrives.
            if (_recordedVideoPath.Length > 0)
            {
                _recordedVideoPath = string.Empty;
            }
            
            recordingCoroutine = StartCoroutine(RecordVideoEnumerator());
        }
    }

    public void DeleteAllMovFilesinDirectory()
    {
        // Tests the full path, directory included, and deletes any file whose path contains either
        // marker. File.Delete does not throw when a file matching both markers is already gone.
        string[] fileName = Directory.GetFiles(Application.persistentDataPath);
        foreach (string name in fileName)
        {
            Debug.Log("Files in directory : " + name);
            if (name.Contains("recording"))
            {
                Debug.Log("Deleting Old File :" + name);
                File.Delete(name);
            }

            if (name.Contains("StickerScreenShot"))
            {
                Debug.Log("Deleting Old File :" + name);
                File.Delete(name);
            }
        }
    }

    private IEnumerator RecordVideoEnumerator()
    {
        // Back and Settings stay hidden for the whole recording; the normal ending and
        // ResetAppEnumerator both restore them.
        uiManager.BackEditUI_Button.SetActive(false);
        uiManager.SettingsEditUi_Button.SetActive(false);
        
        _isRecordingVideo = true;
        // Old recordings and screenshots are deleted before each new recording starts.
        DeleteAllMovFilesinDirectory();
        videoRecorderCounter.SetActive(true);
        int width = 720;
        // Keeps the screen's aspect ratio at a width of 720. For a 1080×1920 screen, 720 × 1920 /
        // 1080 = 1280. Multiplying before dividing keeps the integer result from being cut down
        // early.
        int height = width * Screen.height / Screen.width;
        var videoFormat = new VideoFormat(width, height, 30, 5909759, 3);

         _recordedVideoPath = string.Empty;


        recordingClock = new RealtimeClock();

        Debug.Log("Starting Recording");

        // The click sound plays only when the source is idle; audioRecorder captures this same
        // source.
        if (!recordingAudioSource.isPlaying)
        {
            recordingAudioSource.clip = clickSound;
            recordingAudioSource.Play();
        }

       

        // The recording starts before both recorders are created, and both recorders use
        // recordingClock so their timestamps come from one clock.
        NatCorder.StartRecording(Container.MP4, videoFormat, AudioFormat.Unity, onDoneRecordingVideo);
        videoRecorder = CameraRecorder.Create(camToRecord, recordingClock);
        audioRecorder = AudioRecorder.Create(recordingAudioSource, false, recordingClock);

        Debug.Log("Recording Movie...");

          
        // Every recording lasts a fixed ten seconds unless a reset stops it sooner.
        yield return new WaitForSeconds(10f);

        _isRecordingVideo = false;
        videoRecorderCounter.SetActive(false);

        uiManager.SwitchToShareUI();
        uiManager.BackEditUI_Button.SetActive(true);
        uiManager.SettingsEditUi_Button.SetActive(true);
        Debug.Log("Done Recording Movie...");

        // The path is set only when NatCorder calls onDoneRecordingVideo, so it can still be empty
        // right after this step.
        audioRecorder.Dispose();
        videoRecorder.Dispose();
        NatCorder.StopRecording();

        yield return null;
    }

    private void onDoneRecordingVideo(string path)
    {
        Debug.Log("Saved recording to: " + path);
        _recordedVideoPath = path;
    }

    public void PlayLastVideo()
    {
        // Plays only when the stored path is longer than one character; otherwise it just writes a
        // log line.
        if (_recordedVideoPath.Length > 1)
        {
            Debug.Log("Playing video at path :" + _recordedVideoPath);
            Handheld.PlayFullScreenMovie(_recordedVideoPath);
        }
        else
        {
            Debug.Log("Theres No Video To Play..");
        }
    }

    public void ShareMovie()
    {
        Debug.Log("Sharing Movie..");

        // Sharing does nothing during a recording. With no network it shows the no-internet popup,
        // and with no recorded path it returns without a message.
        if (_isRecordingVideo)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowNoInernetPopUp();
            Debug.Log("No Internet connection found");
            return;
        }

        if (_recordedVideoPath.Length > 0)
        {
            Debug.Log("Sharing Video :" + _recordedVideoPath);
            // NatShare.Share returns whether the share started, and the result is only logged.
            if (NatShare.Share(_recordedVideoPath, "Share video"))
            {
                Debug.Log("Found video for sharing..");
            }
            else
            {
                Debug.Log("Video not found for sharing..");
            }
        }
    }
}
