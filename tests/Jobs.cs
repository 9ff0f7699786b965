/*
 * Drives each job through the player's text commands, then checks the result in scene objects,
 * static game state, files in the data folder and captured console output. Each test instance
 * sends console output to its own writer and owns a unique temp folder, which Dispose deletes.
 * Before each launch, Launch puts every writable static field back to its captured first value, so
 * launches start fresh but share the folder on disk. Because these statics are global, tests must
 * run one at a time. Launch must come before any command: it sets the data path and starts the
 * player.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading.Tasks;
using NatCorderU.Core;
using UnityEngine;
using Vuforia;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job as a person drives it through the player's commands, from the player's own scenes.
public class Jobs : IDisposable
{
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Named by a new GUID, so no two tests share saved data. It is created only when something
    /// writes to it; Job23 creates it itself.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public Jobs() => Console.SetOut(output);

    public void Dispose()
    {
        // The check is needed because a test may end without anything having created the folder.
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    // Every static field of the engine, stand-ins and app, as it is before any test.
    static readonly (FieldInfo Field, object Value)[] first = new[] { typeof(Engine), typeof(GameManager) }
        .SelectMany(a => a.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToArray();

    // Launches of the app, each from a fresh engine and app state (new empty objects in place of
    // the first ones), on the same data folder.
    void Launch(int times = 2)
    {
        for (var i = 0; i < times; i++)
        {
            // Nulls, strings and value types go back to their captured values. Any other object is
            // replaced by a new instance of its runtime type, built through a possibly non-public
            // parameterless constructor. For example, TrackerManager.Instance becomes a new
            // manager whose seen list is empty. Readonly and const fields were filtered out when
            // the values were captured, so they are never reset.
            foreach (var (f, v) in first)
                f.SetValue(null, v is null or string or ValueType ? v : Activator.CreateInstance(v.GetType(), true));
            // Every launch uses the same folder, so the next launch reads what this one saved; the
            // Job01 counts depend on this.
            Application.persistentDataPath = data;
            Player.Start();
            // Runs the startup for 0.2 seconds of player time before the caller takes over.
            Do("wait 0.2");
        }
        // Drops startup lines such as "[Camera] running". Job18 and Job19 compare the whole
        // trimmed output with a single line.
        output.GetStringBuilder().Clear();
    }

    /// <summary>
    /// Each string is either an object path followed by a method and its arguments, or a word such
    /// as wait, track, mouse, key or offline followed by its values.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (var line in lines) Player.Do(line);
    }

    /// <summary>
    /// The tests expect an ArgumentException when nothing matches the path.
    /// </summary>
    static GameObject Find(string path) => Player.Find(path);

    /// <summary>
    /// Reads the object's own active flag, whatever the state of its parents.
    /// </summary>
    static bool On(string path) => Find(path).activeSelf;

    static T Get<T>(string path) => Find(path).GetComponent<T>();

    /// <summary>
    /// Enumerating a Transform yields its direct children, so this lists the placed stickers' names
    /// in child order.
    /// </summary>
    static string[] Stickers() => Find("StickersParent").transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();

    static GameManager Game => Get<GameManager>("GameManager");

    int Count()
    {
        using var file = File.OpenRead(Path.Combine(data, "playerData.dat"));
        // Reads the saved file directly, without the app. It throws if no launch has saved the
        // file yet.
        return ((AppData)new BinaryFormatter().Deserialize(file)).NumberOfTimesEnteredApplication;
    }

    /// <summary>
    /// Matches the part anywhere in the full path, not only in the file name.
    /// </summary>
    string[] Files(string part) => Directory.GetFiles(data).Where(f => f.Contains(part)).ToArray();

    /// <summary>
    /// By 1.2 seconds the counter is still on, and by 1.5 it is gone (Job12), so 1.5 seconds leaves
    /// the app in edit mode.
    /// </summary>
    void Snapshot() => Do("track ImageTarget", "GameManager ScanImage", "wait 1.5");

    [Fact]
    public void Job01_FirstLaunchShowsTutorialLaterLaunchesLoadTheApp()
    {
        Launch(1);
        Assert.Equal(1, Count());
        Assert.True(On("Tutorial"));
        Launch(1);
        Assert.Equal(2, Count());
        Assert.NotNull(Game);
    }

    [Fact]
    public void Job01_CountIsSavedOnlyWhileBelowFive()
    {
        Launch(6);
        // Each launch saves the previous count plus one only while that result stays below five.
        // Launches one to four save 1 to 4. Launches five and six each compute 5, which is not
        // saved, so the file keeps 4.
        Assert.Equal(4, Count());
        Assert.NotNull(Game);
    }

    [Fact]
    public void Job02_TutorialLeadsIntoTheAppAndPopupsSwap()
    {
        Launch(1);
        Do("InitManager NoInternetConnction");
        Assert.True(On("NoInternetConnection") && !On("PopUpImage"));
        Do("InitManager ReTryConnection");
        Assert.True(On("PopUpImage") && !On("NoInternetConnection"));
        Do("InitManager ShowTutorial");
        Assert.True(On("Tutorial") && !On("PopUpImage"));
        // The wait lets the main scene load before Game is looked up.
        Do("InitManager LoadGame", "wait 0.1");
        Assert.NotNull(Game);
    }

    [Fact]
    public void Job03_TutorialPagesShowOneAfterAnotherAndTheLastStays()
    {
        Launch(1);
        bool[] Pages() => new[] { On("Page1"), On("Page2"), On("Page3") };
        Assert.Equal(new[] { true, false, false }, Pages());
        // Page 2 shows at 2 seconds. Page 3 shows after 5 more seconds and stays visible.
        Do("wait 2");
        Assert.Equal(new[] { false, true, false }, Pages());
        Do("wait 5");
        Assert.Equal(new[] { false, false, true }, Pages());
    }

    [Fact]
    public void Job04_MainSceneStartsAndRateUsShowsOnlyOnTheThirdLaunch()
    {
        Launch(2);
        // The first launch showed the tutorial and the second loaded the main scene, where no
        // tutorial object exists.
        Assert.Throws<ArgumentException>(() => Find("UI Root/Tutorial"));
        Assert.True(!On("UIBlocker") && On("ArCamera") && On("ArCautionPopUp") && !On("RateUs"));
        // The third launch shows RateUs; the fourth launch no longer does.
        Launch(1);
        Assert.True(On("RateUs") && !On("Settings"));
        Launch(1);
        Assert.False(On("RateUs"));
    }

    [Fact]
    public void Job05_TappingTheCautionPopupHidesIt()
    {
        Launch();
        Do("ArCautionPopUp OnPointerClick");
        Assert.False(On("ArCautionPopUp"));
    }

    [Fact]
    public void Job06_LinksOpenTheMarketWebAndMailAddresses()
    {
        Launch();
        Do("GameManager StartRateUs", "GameManager ShowPrivacyPolicy", "GameManager ContactUs");
        Assert.Contains("[OS] open market://details?id=com.stickers.example", output.ToString());
        Assert.Contains("[OS] open https://stickers.example/pages/privacy-policy-creativity", output.ToString());
        Assert.Contains("[OS] open mailto:sales@stickers.example?subject=Hello&body=", output.ToString());
    }

    [Fact]
    public void Job07_TutorialPopupAndItsPagesWrapBothWays()
    {
        Launch();
        // Going back from the first step wraps around to Step3. Going forward from Step3 wraps
        // around to Step1.
        Do("GameManager ShowTutorial", "TutorialPopUp PlayPreviousAnim");
        Assert.True(On("TutorialPopUp") && On("UIBlocker"));
        Assert.Equal("Step3", Get<Animator>("TutorialPopUp").state);
        Do("TutorialPopUp PlayNextAnim");
        Assert.Equal("Step1", Get<Animator>("TutorialPopUp").state);
        Do("GameManager HideTutorial");
        Assert.False(On("TutorialPopUp") || On("UIBlocker"));
    }

    [Fact]
    public void Job08_SiteImageIsShownFromItsAddress()
    {
        // Port 0 lets the operating system choose a free port, which is read back from
        // LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            // Reads at least one byte of the request before answering; its content is never
            // checked.
            client.GetStream().ReadAtLeast(new byte[4096], 1);
            var png = new byte[24];
            (png[1], png[19], png[23]) = ((byte)'P', 64, 32);
            // Content-Length must match the 24-byte body. The connection closes after a single
            // response.
            client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 24\r\nConnection: close\r\n\r\n").Concat(png).ToArray());
        });
        Environment.SetEnvironmentVariable("SITE_IMAGE_URL", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/site.png");
        Launch();
        Do("GameManager ReloadGalvolorImage");
        Assert.Equal("64x32", Get<UnityEngine.UI.RawImage>("SitePopUp").texture.ToString());
        Assert.False(On("NoInternet"));
        listener.Stop();
    }

    [Fact]
    public void Job08_UnreachableSiteShowsNoInternet()
    {
        // The test expects nothing on port 1 to accept the connection. The web request stub
        // catches that failure and sets isNetworkError.
        Environment.SetEnvironmentVariable("SITE_IMAGE_URL", "http://127.0.0.1:1/site.png");
        Launch();
        Do("GameManager ReloadGalvolorImage");
        Assert.True(On("NoInternet") && !On("SitePopUp"));
    }

    [Fact]
    public void Job09_PanelsShowAndHideFromButtons()
    {
        Launch();
        Do("SettingsButton ShowObject");
        Assert.True(On("Settings"));
        // A second press of the same button hides the panel again.
        Do("SettingsButton ShowObject");
        Assert.False(On("Settings"));
        // The filter buttons are used after a snapshot, in edit mode.
        Snapshot();
        Do("FiltersButton ShowObject");
        Assert.True(On("FiltersIcon") && On("BGSIcon") && !On("BGSIcon1") && !On("BGSIcon2"));
        Do("FiltersButton HideOneObject");
        Assert.False(On("BGSIcon"));
    }

    [Fact]
    public void Job10_FlashTurnsOnAndRestarts()
    {
        Launch();
        Do("GameManager FlashCamera");
        Assert.True(Get<MeshRenderer>("Flash").enabled);
        Assert.Equal("FlashAnimation", Get<Animator>("Flash").state);
    }

    [Fact]
    public void Job11_MuteAndUnmute()
    {
        Launch();
        Do("GameManager ToggleSound");
        Assert.Equal((0f, new Color(0.7f, 0.7f, 0.7f)), (AudioListener.volume, Get<UIButton>("Mute").defaultColor));
        Do("GameManager ToggleSound");
        Assert.Equal((1f, new Color(1f, 1f, 1f)), (AudioListener.volume, Get<UIButton>("Mute").defaultColor));
    }

    [Fact]
    public void Job12_SnapshotFreezesTargetsAndCamera()
    {
        Launch();
        // Marking ImageTarget as seen lets the scan find it.
        Do("track ImageTarget", "GameManager ScanImage", "wait 1.2");
        Assert.True(On("Counter"));
        Do("wait 0.3");
        Assert.False(On("Counter"));
        Assert.True(Get<SpriteRenderer>("Star").enabled && Get<BoxCollider>("Heart").enabled);
        Assert.False(Get<ImageTargetBehaviour>("ImageTarget").enabled || VuforiaBehaviour.Instance.enabled || CameraDevice.Instance.isRunning);
        // Each snapshot leaves exactly one screenshot file in the data folder.
        Assert.Single(Files("StickerScreenShot"));
        Assert.True(On("EditUI") && !On("ArUI"));
    }

    [Fact]
    public void Job12_SecondScanBeforeResetDoesNothing()
    {
        Launch();
        Snapshot();
        // A second scan before a reset starts no counter.
        Do("GameManager ScanImage");
        Assert.False(On("Counter"));
        Do("GameManager ResetApp", "wait 0.1");
        Assert.True(Get<ImageTargetBehaviour>("ImageTarget").enabled);
    }

    [Fact]
    public void Job13_ScrollHoldsOneIconPerSticker()
    {
        Launch();
        for (var i = 1; i <= 5; i++)
        {
            // The names "001" to "005" come from padding with "00", which works only for
            // single-digit numbers.
            var icon = Find("Grid/00" + i);
            Assert.Equal("00" + i, icon.GetComponent<UISprite>().spriteName);
            // Assert.Same requires the icon to hold the very object that Resources.Load returns.
            Assert.Same(Resources.Load("Prefabs/00" + i), icon.GetComponent<DropIconOnRoot>().PrefabToInstance);
        }
        Assert.False(On("IconTmp"));
    }

    [Fact]
    public void Job14_TappedAndDroppedIconsPlaceStickers()
    {
        Launch();
        Snapshot();
        // Tapping 001 places it at the origin. Dropping 002 on UI Root with the mouse at 640,1060
        // places it at (1,0,1). Dropping 003 on EditUI places nothing. Starting from 15, two
        // placements leave 13.
        Do("001 OnClick", "mouse 640 1060", "002 OnDragDropRelease UI Root", "003 OnDragDropRelease EditUI");
        Assert.Equal(Vector3.zero, Find("StickersParent/001(Clone)").transform.position);
        Assert.Equal(new Quaternion(0, 0, 0, 1), Find("StickersParent/001(Clone)").transform.rotation);
        Assert.Equal(new Vector3(1, 0, 1), Find("StickersParent/002(Clone)").transform.position);
        Assert.Equal(2, Stickers().Length);
        Assert.True(On("001"));
        Assert.Throws<ArgumentException>(() => Find("002"));
        Assert.Throws<ArgumentException>(() => Find("003"));
        Assert.Equal(13, GameManager.NumberOfStickersLeft);
    }

    [Fact]
    public void Job14_NoStickerIsPlacedWhenNoneAreLeft()
    {
        Launch();
        Snapshot();
        // Sixteen taps place only 15 stickers, because the count of stickers left reaches zero.
        for (var i = 0; i < 16; i++) Do("001 OnClick");
        Do("002 OnDrag 50 0");
        Assert.Equal(new Vector3(200, 0, 0), Find("002").transform.localPosition);
        // With none left, the drop places no sticker, yet the 002 icon is still removed.
        Do("002 OnDragDropRelease UI Root");
        Assert.Equal(15, Stickers().Length);
        Assert.True(On("001"));
        Assert.Throws<ArgumentException>(() => Find("002"));
    }

    [Fact]
    public void Job15_TouchedStickerIsSelectedAndMovesOnlyWhileAllowed()
    {
        Launch();
        Snapshot();
        // Moving the mouse to 740,760 while dragging puts the sticker at (2,0,-2).
        Do("001 OnClick", "001(Clone)/Sticker OnMouseDown", "mouse 740 760", "001(Clone)/Sticker OnMouseDrag");
        Assert.Same(Find("001(Clone)/Sticker"), ObjectTouchControler.SelectedItem);
        Assert.Equal(new Vector3(2, 0, -2), Find("001(Clone)").transform.position);
        // Switching to the camera UI turns isAbleToMove off (Job21), so the drag leaves the
        // sticker where it was.
        Do("UiManager SwitchToCamUI", "mouse 540 960", "001(Clone)/Sticker OnMouseDrag");
        Assert.Equal(new Vector3(2, 0, -2), Find("001(Clone)").transform.position);
    }

    [Fact]
    public void Job16_DeletingRemovesOnlyTheSelectedSticker()
    {
        Launch();
        Snapshot();
        // Placing a sticker does not select it, so this first delete removes nothing.
        Do("001 OnClick", "002 OnClick", "Delete DestroySelectedIte");
        // Only 002(Clone) is selected, so one delete removes it and the second finds nothing to
        // remove.
        Do("002(Clone)/Sticker OnMouseDown", "Delete DestroySelectedIte", "Delete DestroySelectedIte");
        Assert.Equal(new[] { "001(Clone)" }, Stickers());
    }

    [Fact]
    public void Job17_RecordsATenSecondClip()
    {
        Launch();
        Snapshot();
        Do("GameManager StartRecording");
        // Recording writes no screenshot file.
        Assert.Empty(Files("StickerScreenShot"));
        Assert.True(On("VideoCounter") && !On("Back") && !On("SettingsEdit"));
        Assert.True(Get<AudioSource>("GameManager").isPlaying);
        // Pressing Replay_button halfway through does not end the clip; it finishes after ten
        // seconds.
        Do("wait 5", "GameManager Replay_button", "wait 5");
        Assert.True(On("ShareUI") && On("Back") && On("SettingsEdit") && !On("VideoCounter"));
        // The file records 300 frames over the ten seconds waited.
        Assert.Contains("CameraRecorder frames: 300", File.ReadAllText(Files("recording").Single()));
        Do("GameManager StartRecording", "wait 10");
        // A second recording still leaves exactly one file matching "recording".
        Assert.Single(Files("recording"));
    }

    [Fact]
    public void Job18_PlaysTheLastClipOnlyWhenThereIsOne()
    {
        Launch();
        // Asking to play before any clip exists prints nothing, so the output holds exactly one
        // line.
        Do("GameManager PlayLastVideo", "GameManager StartRecording", "wait 10", "GameManager PlayLastVideo");
        Assert.Equal("[Handheld] full screen movie " + Files("recording").Single(), output.ToString().Trim());
    }

    [Fact]
    public void Job19_SharesTheClipOnlineAndFinished()
    {
        Launch();
        // Sharing before recording, and while recording, prints nothing. Only the finished clip is
        // shared.
        Do("GameManager ShareMovie", "GameManager StartRecording", "GameManager ShareMovie", "wait 10", "GameManager ShareMovie");
        Assert.Equal("[NatShare] share " + Files("recording").Single() + " \"Share video\"", output.ToString().Trim());
        Do("offline", "GameManager ShareMovie");
        Assert.True(On("NoInternet"));
    }

    [Fact]
    public void Job20_ResetReturnsToTheCamera()
    {
        Launch();
        Do("SettingsButton ShowObject");
        Snapshot();
        // Sets up settings, edit mode, a placed sticker and open filters, so the reset has
        // something to undo in each.
        Do("001 OnClick", "FiltersButton ShowObject", "GameManager ResetApp", "wait 0.1");
        Assert.True(On("ArUI") && !On("EditUI") && !On("FiltersIcon1") && !On("Settings") && !On("About"));
        // The reset restores the full count of 15 stickers and turns moving off.
        Assert.Equal((15, false), (GameManager.NumberOfStickersLeft, GameManager.isAbleToMove));
        Assert.Empty(Stickers());
        Assert.Equal(Vector3.zero, Find("Slider").transform.localPosition);
        Assert.True(VuforiaBehaviour.Instance.enabled && CameraDevice.Instance.isRunning && Get<ImageTargetBehaviour>("ImageTarget").enabled);
        Assert.False(Get<SpriteRenderer>("Star").enabled || Get<MeshRenderer>("Heart").enabled);
        // After the reset, scanning works again.
        Do("GameManager ScanImage");
        Assert.True(On("Counter"));
    }

    [Fact]
    public void Job20_ResetStopsARunningRecording()
    {
        Launch();
        // Resets two seconds into a ten-second recording.
        Do("GameManager StartRecording", "wait 2", "GameManager ResetApp", "wait 0.1");
        Assert.False(NatCorder.IsRecording || On("VideoCounter"));
        // Waiting past the clip's end does not bring up ShareUI, because the recording was
        // stopped.
        Do("wait 10");
        Assert.True(On("ArUI") && !On("ShareUI") && On("Back") && On("SettingsEdit"));
        Assert.Single(Files("recording"));
    }

    [Fact]
    public void Job21_ExactlyOnePanelIsShown()
    {
        Launch();
        // Edit mode is the only one of the three panels that turns isAbleToMove on.
        Do("GameManager SwitchToEditUI");
        (bool, bool, bool, bool) Panels() => (On("EditUI"), On("ArUI"), On("ShareUI"), GameManager.isAbleToMove);
        Assert.Equal((true, false, false, true), Panels());
        Do("UiManager SwitchToShareUI");
        Assert.Equal((false, false, true, true), Panels());
        Do("UiManager SwitchToCamUI");
        Assert.Equal((false, true, false, false), Panels());
    }

    [Fact]
    public void Job22_BackQuitsOnlyInCameraMode()
    {
        Launch();
        Snapshot();
        // Escape in edit mode does not quit the app; after a reset to camera mode it does.
        Do("key Escape");
        Assert.False(Application.quit);
        Do("GameManager ResetApp", "wait 0.1", "key Escape");
        Assert.True(Application.quit);
    }

    [Fact]
    public void Job23_PlayerDataRefusesAnyOtherType()
    {
        // Launch has not run yet, so the test creates the folder itself before planting a file of
        // another type.
        Directory.CreateDirectory(data);
        using (var file = File.Create(Path.Combine(data, "playerData.dat")))
            new BinaryFormatter().Serialize(file, new System.Collections.ArrayList());
        // The serializer's refusal reaches the test wrapped in a TargetInvocationException, so the
        // test checks the inner exception.
        var e = Assert.Throws<TargetInvocationException>(() => Launch(1));
        Assert.IsType<SerializationException>(e.InnerException);
    }
}
