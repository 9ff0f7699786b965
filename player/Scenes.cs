// The app's two scenes, built in code from the real scripts with the fields the editor sets.
// Placeholder art: empty objects, renderers without images.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// A null parent makes a scene root, and Engine.Step destroys every root with its children when
/// another scene loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The object is deactivated only after it exists. Scripts added later to an object made
    /// inactive here get no Awake until SetActive(true) on it or on an ancestor wakes the
    /// hierarchy.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    // A sticker's visible, touchable part.
    static GameObject Part(GameObject g, bool shown)
    {
        // One flag covers all three, so a part made hidden, like Star or Heart, can be neither
        // seen nor touched until all three are enabled again.
        g.AddComponent<SpriteRenderer>().enabled = shown;
        g.AddComponent<BoxCollider>().enabled = shown;
        g.AddComponent<MeshRenderer>().enabled = shown;
        return g;
    }

    static GameObject WithChildren(string name, GameObject parent)
    {
        var g = Go(name, parent);
        Go(name + "1", g);
        Go(name + "2", g);
        return g;
    }

    public static void Init()
    {
        // Inactive, so ShowObjectSequance does not wake until the tutorial is shown; each page is
        // also inactive on its own.
        var tutorial = Go("Tutorial", null, false);
        var pages = tutorial.AddComponent<ShowObjectSequance>();
        pages.objecttodisplay = new List<ShowObjectSequance.ObjectToDisplay>();
        for (var i = 1; i <= 3; i++)
            pages.objecttodisplay.Add(new ShowObjectSequance.ObjectToDisplay { Object = Go("Page" + i, tutorial, false), Length = 2 });
        // AddComponent wakes the script at once, so InitManager's Awake runs before the four
        // fields below are set. Its Start waits for the next Engine.Step, when they are all in
        // place.
        var init = Go("InitManager").AddComponent<InitManager>();
        init.Tutorial = tutorial;
        init.PopUpImage = Go("PopUpImage");
        init.NoInternetConnection = Go("NoInternetConnection", null, false);
        init.LoadingScreen = Go("LoadingScreen", null, false);
    }

    public static void Game()
    {
        for (var i = 1; i <= 5; i++)
        {
            // The format gives 001 to 005, so the prefabs load as Prefabs/001 to Prefabs/005.
            var prefab = Go(i.ToString("000"));
            Part(Go("Sticker", prefab), true).AddComponent<ObjectTouchControler>().TransformParent = prefab;
            // Registering takes the prefab and its children out of Engine.objects, so they never
            // update and Player.Find cannot reach them. A copy made by Instantiate gets
            // TransformParent pointing at its own root, because Instantiate remaps references into
            // the copy.
            Resources.Add("Prefabs/" + prefab.name, prefab);
        }

        // Inactive, so ArCamera and its child Flash stay out of the frame loop, and the Camera
        // added below is not Camera.main until ArCamera is turned on.
        var arCamera = Go("ArCamera", null, false);
        // Ten units above the ground, the stub camera puts world (0,0,0) at screen (540, 960) with
        // depth 10. So a drag to mouse (640, 960) moves a sticker to world x 1, z 0.
        arCamera.transform.position = new Vector3(0, 10, 0);
        arCamera.AddComponent<VuforiaBehaviour>();
        var flash = Go("Flash", arCamera);
        flash.AddComponent<MeshRenderer>().enabled = false;
        flash.AddComponent<Animator>();
        var target = Go("ImageTarget");
        target.AddComponent<ImageTargetBehaviour>();
        var deco = Go("Deco", target);
        Part(Go("Star", deco), false);
        var physical = Go("PhsiycalStickers", target);
        Part(Go("Heart", Go("Group", physical)), false);
        var stickers = Go("StickersParent");

        var ui = Go("UI Root");
        // EditUI starts inactive, so the icon template, grid and delete scripts under it do not
        // wake until it is shown.
        var edit = Go("EditUI", ui, false);
        var arUI = Go("ArUI", ui);
        var grid = Go("Grid", edit);
        var icon = Go("IconTmp", grid);
        icon.AddComponent<DropIconOnRoot>().StickerParent = stickers.transform;
        icon.AddComponent<UISprite>();
        var populate = grid.AddComponent<PopulateScrollStickers>();
        populate.IconTmp = icon;
        populate.uiGrid = grid.AddComponent<UIGrid>();
        populate.HowManyIcons = 5;
        Go("Delete", edit).AddComponent<DestroySelectedItem>();

        var uiManager = Go("UiManager").AddComponent<UiManager>();
        uiManager.EditUI = edit;
        uiManager.ArUI = arUI;
        uiManager.ShareUI = Go("ShareUI", ui, false);
        uiManager.BackEditUI_Button = Go("Back", edit);
        uiManager.SettingsEditUi_Button = Go("SettingsEdit", edit);

        // As with InitManager, Awake runs inside AddComponent, before any field below is set,
        // including the uiManager link; every field is in place by Start on the next step.
        var gm = Go("GameManager").AddComponent<GameManager>();
        uiManager.gameManager = gm;
        gm.uiManager = uiManager;
        gm.camPhotoManager = gm.gameObject.AddComponent<CamPhotoManager>();
        gm.assetBundleDownloadManager = gm.gameObject.AddComponent<AssetBundleDownloadManager>();
        gm.selectionSliderManager = gm.gameObject.AddComponent<SelectionSliderManager>();
        gm.populateScrollStickers = populate;
        gm.isPopulateStickersfromResources = true;
        gm.PhsiycalStickers = physical;
        gm.Deco = deco;
        gm.Counter = Go("Counter", ui, false);
        gm._FlashCamera = flash;
        gm.StickersParent = stickers.transform;
        gm.MuteButton = Go("Mute", arUI).AddComponent<UIButton>();
        gm.FiltersIcon = WithChildren("FiltersIcon", edit);
        gm.BGSIcon = WithChildren("BGSIcon", edit);
        // The tween's from stays at the origin, so PlayReverse moves the slider from y 300 down to
        // 0.
        gm.uislider = Go("Slider", ui).AddComponent<TweenPosition>();
        gm.uislider.transform.localPosition = new Vector3(0, 300, 0);
        gm.About = Go("About", ui, false);
        gm.Settings = Go("Settings", ui, false);
        // This is a second object named Tutorial. The Init scene's one was destroyed with its root
        // before this builder ran, so Player.Find Tutorial reaches this one.
        gm.Tutorial = Go("Tutorial", ui);
        gm.ArCamera = arCamera;
        gm.RateUs = Go("RateUs", ui, false);
        gm.NotInternetPopUp = Go("NoInternet", ui, false);
        gm.GalvolorSitePopUp = Go("SitePopUp", ui, false);
        gm.TutorialPopUp = Go("TutorialPopUp", ui, false);
        gm.PictureButt = Go("Snap", arUI);
        gm.UIBlocker = Go("UIBlocker", ui);
        gm.camToRecord = arCamera.AddComponent<Camera>();
        gm.videoRecorderCounter = Go("VideoCounter", ui, false);
        gm.ArCautionPopUp = Go("ArCautionPopUp", ui, false);
        gm.recordingAudioSource = gm.gameObject.AddComponent<AudioSource>();
        // clickSound and m_objectToHide are private. GetField looks only at private fields
        // declared on the script's own type, so a name not found there gives null and SetValue
        // throws.
        Set(gm, "clickSound", new AudioClip { name = "click", length = 0.2f });
        Set(gm.ArCautionPopUp.AddComponent<HideWindowOnClick>(), "m_objectToHide", gm.ArCautionPopUp);

        gm.getImageUrl = gm.GalvolorSitePopUp.AddComponent<GetImageFromURL>();
        // Without SITE_IMAGE_URL, a local server on port 8080 is assumed.
        gm.getImageUrl.url = Environment.GetEnvironmentVariable("SITE_IMAGE_URL") ?? "http://localhost:8080/site.png";
        gm.getImageUrl.image = gm.GalvolorSitePopUp.AddComponent<RawImage>();
        gm.getImageUrl.gameManager = gm;

        gm.TutorialPopUp.AddComponent<Animator>();
        gm.TutorialPopUp.AddComponent<PlayAnimationSequance>().Container = new List<PlayAnimationSequance.AnimContainer>
        {
            new PlayAnimationSequance.AnimContainer { AnimToPlay = "Step1", AnimLength = 2 },
            new PlayAnimationSequance.AnimContainer { AnimToPlay = "Step2", AnimLength = 2 },
            new PlayAnimationSequance.AnimContainer { AnimToPlay = "Step3", AnimLength = 2 },
        };

        var settings = Go("SettingsButton", arUI).AddComponent<HideOnClick>();
        settings.ObjectToShow = new[] { gm.Settings };
        settings.ObjectsToHide = new[] { gm.About };
        settings.AutoHide = true;
        var filters = Go("FiltersButton", edit).AddComponent<HideOnClick>();
        filters.ObjectToShow = new[] { gm.FiltersIcon };
        filters.ObjectsToHide = new[] { gm.BGSIcon };
        filters.hideCildren = true;
    }

    // A private field that the editor sets ([SerializeField]).
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
