/*
 * Each builder starts with NewScene, which clears the Buttons table and the execution order and
 * makes the canvas and the fader. It then creates objects with Make, Add and Panel and fills their
 * public fields as an inspector would. Button makes an Image and also records its handler under
 * the object's name, which is how Host's press reaches game code. Wire gives each public field
 * that is still null a placeholder object named after the field. City also builds one lot for each
 * pair of building type and ground type, plus a reference lot that renders previews for the build
 * menu.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ZenmerexGames.Rateme;
using static BA_BuildingArea;

/// <summary>
/// The three scenes as scene files would hold them: objects, components and inspector values.
/// Art is blank: named objects, and one 8-vertex cube mesh for the buildings.
/// </summary>
public static partial class Host
{
    // The city's building catalogue. ID 0 is the empty lot; each type's IDs count up from 1.
    static readonly (int ID, string Name, BuildingTypes Type, GroundTypes Ground, long Money, float Ticks, float Size)[] Catalogue = {
        (0, "EmptyLot", BuildingTypes.Urban, GroundTypes.Small, 0, 0, 0.2f),
        (1, "House", BuildingTypes.Urban, GroundTypes.Small, 10, 1, 2),
        (2, "Apartments", BuildingTypes.Urban, GroundTypes.Small, 60, 1, 3),
        (1, "Workshop", BuildingTypes.Industrial, GroundTypes.Medium, 80, 0.5f, 3),
        (1, "Factory", BuildingTypes.Factory, GroundTypes.Big, 200, 0.5f, 4),
        (1, "Stadium", BuildingTypes.Stadium, GroundTypes.Big, 1000, 0.25f, 12) };

    /// <summary>
    /// The eight corners have x and z from -0.5 to 0.5 and y from 0 to 1. The cube therefore stands
    /// on its origin, and a building scaled by Size is Size tall, resting on its lot.
    /// </summary>
    static readonly Mesh Cube = new Mesh { name = "Cube", vertices = (from x in new[] { -0.5f, 0.5f } from y in new[] { 0f, 1f } from z in new[] { -0.5f, 0.5f } select new Vector3(x, y, z)).ToArray() };

    /// <summary>
    /// With Active false, the object is already inactive when Add attaches its component; the
    /// hidden buildings, help panel and build menu are made this way.
    /// </summary>
    static GameObject Make(string Name, Transform Parent = null, bool Active = true)
    {
        GameObject G = new GameObject(Name);
        G.transform.parent = Parent;
        G.SetActive(Active);
        return G;
    }

    static T Add<T>(string Name, Transform Parent = null, bool Active = true) where T : Component, new() => Make(Name, Parent, Active).AddComponent<T>();

    static GameObject Panel(string Name, Transform Parent, bool Active = true) => Add<Image>(Name, Parent, Active).gameObject;

    /// <summary>
    /// Handlers are keyed by object name, so a later button with the same name replaces the earlier
    /// entry. In the level game the Replay, MainMenu and Close buttons repeat names, but each
    /// repeat gets the same handler.
    /// </summary>
    static Image Button(string Name, Transform Parent, Action OnClick)
    {
        Buttons[Name] = OnClick;
        return Add<Image>(Name, Parent);
    }

    /// <summary>Fills each unset public field of type T with an object named after the field.</summary>
    static void Wire<T>(object Target, Func<string, T> New)
    {
        // Only fields whose type is exactly T and whose value is null are filled, so fields set by
        // hand before the call are kept. GetFields without flags returns public static fields as
        // well as public instance ones.
        foreach (FieldInfo F in Target.GetType().GetFields().Where(F => F.FieldType == typeof(T) && F.GetValue(Target) == null))
            F.SetValue(Target, New(F.Name));
    }

    // Every scene: a canvas and the screen fader.
    static Transform NewScene()
    {
        // Clearing Buttons keeps a press from reaching the previous scene's handlers.
        // ExecutionOrder is reset here, so City sets its own order only after calling NewScene.
        Buttons.Clear();
        Engine.ExecutionOrder = new Type[0];
        Transform Canvas = Make("Canvas").transform;
        ScreenFader Fader = Add<ScreenFader>("Fader");
        Fader.FadeImage = Add<Image>("FadeImage", Canvas);
        // The fader starts transparent and disabled; ScreenFader.Update enables the image only
        // while its alpha is above zero.
        Fader.FadeImage.color = new Color(0, 0, 0, 0);
        Fader.FadeImage.enabled = false;
        return Canvas;
    }

    // Sound and ads, in scenes 1 and 2.
    static GameObject Services()
    {
        GameObject S = Make("Services");
        // The AudioSource is added first, so it is already there when SoundManager.Awake looks it
        // up.
        S.AddComponent<AudioSource>();
        // Each null AudioClip field of SoundManager gets a clip named after the field, so a played
        // sound logs under that field's name.
        Wire(S.AddComponent<SoundManager>(), N => new AudioClip { name = N });
        S.AddComponent<AdsHandler>();
        S.AddComponent<vg_interstitial>();
        return S;
    }

    static void Splash()
    {
        Panel("SplashLogo", NewScene());
        Add<MoveToGameScene>("Splash");
    }

    static void City()
    {
        Transform Canvas = NewScene();
        Engine.ExecutionOrder = new[] { typeof(BA_Tutorial), typeof(BA_Manager) };
        // Each unset GameObject field of the tutorial becomes a panel under the canvas.
        Wire(Add<BA_Tutorial>("Tutorial"), N => Panel(N, Canvas));

        BA_Manager M = Add<BA_Manager>("Manager");
        // Each unset ParticleSystem field of the manager gets its own root object named after the
        // field.
        Wire(M, N => Add<ParticleSystem>(N));
        M.UI_MainMenu = Panel("UI_MainMenu", Canvas);
        Button("Play", M.UI_MainMenu.transform, M.StartGame);
        M.UI_InGame = Panel("UI_InGame", Canvas);
        Transform InGame = M.UI_InGame.transform;
        M.Text_Money = Add<Text>("Text_Money", InGame);
        M.Button_Collect = Button("Collect", InGame, M.SwitchToCollect);
        M.Button_Build = Button("Build", InGame, M.SwitchToBuild);
        M.Button_Speed = Button("Speed", InGame, M.SwitchToUpgradeSpeed);
        M.Button_Revenue = Button("Revenue", InGame, M.SwitchToUpgradeRevenue);
        M.ButtonEnabled = new Sprite { name = "ButtonOn" };
        M.ButtonDisabled = new Sprite { name = "ButtonOff" };
        // The help panel starts inactive; the Help and CloseHelp buttons open and close it through
        // the manager.
        GameObject Help = Panel("UI_Help", Canvas, false);
        Add<Text>("HelpText", Help.transform).text = "Collect: swipe over lots. Build, Speed, Revenue: tap a lot.";
        Button("Help", InGame, () => M.OpenMenu(Help));
        Button("CloseHelp", Help.transform, () => M.CloseMenu(Help));

        BA_BuildingMenu Menu = Add<BA_BuildingMenu>("BuildMenu", Canvas, false);
        Menu.gameObject.AddComponent<Image>();
        M.BuildingMenu = Menu;
        Menu.Slider = Make("Slider", Menu.transform).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Button registers null here because the construct component exists only after Button
            // returns; the next line replaces that entry with the component's OnClick. BuyHouse
            // below follows the same pattern.
            BA_ConstructButton B = Button("Construct_" + i, Menu.Slider, null).gameObject.AddComponent<BA_ConstructButton>();
            Buttons[B.name] = B.OnClick;
            Wire(B, N => Add<Text>(N, B.transform));
            B.Rendertexture = Add<RawImage>("Preview", B.transform);
        }
        Button("CloseMenu", Menu.transform, Menu.CloseMenu);
        BA_BuyBuildingButton Buy = Button("BuyHouse", Menu.transform, null).gameObject.AddComponent<BA_BuyBuildingButton>();
        Buttons[Buy.name] = Buy.OnClick;

        // One render texture for each building of a type, in ID order.
        RenderTexture[][] RT = Enum.GetValues<BuildingTypes>().Select(T => Catalogue.Where(B => B.Type == T && B.ID > 0).Select(B => new RenderTexture { name = T + "_RT_" + B.ID }).ToArray()).ToArray();
        // There is one lot for each building type and ground type, on a grid spaced 8 apart in x
        // and 7 in z. For example, type value 1 with ground value 2 gives (-44, 0, -8).
        foreach (BuildingTypes T in Enum.GetValues<BuildingTypes>())
            foreach (GroundTypes G in Enum.GetValues<GroundTypes>())
                Lot("Lot_" + T + "_" + G, T, G, new Vector3(-52 + (int)T * 8, 0, -22 + (int)G * 7), RT);

        // The reference lot, out of the main camera's sight, renders the previews and feeds the menu.
        BA_BuildingArea Reference = Lot("Lot_Reference", BuildingTypes.Urban, GroundTypes.Small, new Vector3(200, 0, 0), RT);
        // At x 200 this lot lies away from the main camera's view. RenderCam sits 4 up and 10 back
        // from the lot and is pitched 17 degrees down.
        BA_RenderBuildings R = Reference.gameObject.AddComponent<BA_RenderBuildings>();
        R.BA = Reference;
        R.RenderCam = Add<Camera>("RenderCam", Reference.transform);
        R.RenderCam.transform.localPosition = new Vector3(0, 4, -10);
        R.RenderCam.transform.eulerAngles = new Vector3(17, 0, 0);
        // RT rows follow Enum.GetValues order, so these four assignments line up only while Urban,
        // Industrial, Factory and Stadium have the values 0 to 3. Urban gets two textures (IDs 1
        // and 2); each other type gets one.
        R.Urban_RT = RT[0];
        R.Industrial_RT = RT[1];
        R.Factory_RT = RT[2];
        R.Stadium_RT = RT[3];
        R.BuildingOverlay = Reference.BuildingOverlay;
        // ChildBuildings follows Catalogue order, so index 0 is EmptyLot and index 1 is House, the
        // building that BuyHouse buys.
        R.EmptyLot = Reference.ChildBuildings[0].gameObject;
        Menu.BuildingAreaReference = Reference;
        Buy.BuildingToBuy = Reference.ChildBuildings[1];

        Camera Cam = Add<Camera>("MainCamera");
        // The tag lets Camera.main find this camera; Host's tap and swipe use Camera.main to turn
        // objects into screen points.
        Cam.gameObject.tag = "MainCamera";
        Cam.transform.position = new Vector3(-40, 16, -30);
        Cam.transform.eulerAngles = new Vector3(55, 0, 0);
        Joystick Stick = Add<Joystick>("Joystick", InGame);
        Stick.gameObject.AddComponent<Image>();
        Cam.gameObject.AddComponent<BA_CameraMovement>().JS = Stick;

        Services().AddComponent<RatemeHandler>();
    }

    static BA_BuildingArea Lot(string Name, BuildingTypes Type, GroundTypes Ground, Vector3 Position, RenderTexture[][] RT)
    {
        BA_BuildingArea A = Add<BA_BuildingArea>(Name);
        A.gameObject.tag = "BuildingArea";
        A.transform.position = Position;
        // The box is 6 by 6 and spans from the lot's position up to 1 above it.
        BoxCollider Box = A.gameObject.AddComponent<BoxCollider>();
        Box.center = new Vector3(0, 0.5f, 0);
        Box.size = new Vector3(6, 1, 6);
        A.BuildingType = Type;
        A.GroundType = Ground;
        // Ground value 0 prices the lot at 1000, and ground value 2 prices it at 3000.
        A.LotPrice = 1000 * ((int)Ground + 1);

        // Every building of the catalogue stands hidden in every lot, as the serialized list holds them.
        A.ChildBuildings = Catalogue.Select(C =>
        {
            BA_Building B = Add<BA_Building>(C.Name, A.transform, false);
            B.BuildingID = C.ID;
            B.BuildingName = C.Name;
            B.BuildingType = C.Type;
            B.RequiredGroundType = C.Ground;
            B.MoneyPerTick = C.Money;
            B.TicksPerSecond = C.Ticks;
            // A building with ID n takes texture n - 1 of its type's row. This matches because RT
            // was built from Catalogue in order, with each type's IDs counting up from 1. For
            // example, Apartments (Urban ID 2) takes Urban_RT_2.
            B.Render_Texture = C.ID > 0 ? RT[(int)C.Type][C.ID - 1] : null;
            B.transform.localScale = new Vector3(C.Size, C.Size, C.Size);
            B.gameObject.AddComponent<MeshFilter>().mesh = Cube;
            B.gameObject.AddComponent<MeshRenderer>();
            return B;
        }).ToArray();

        // The five overlays are siblings under Overlay. The tick bar and the stacked money text
        // sit under the collect overlay, and each price text sits under its own overlay.
        A.BuildingOverlay = Make("Overlay", A.transform);
        Transform O = A.BuildingOverlay.transform;
        A.Overlay_Collect = Add<SpriteRenderer>("Overlay_Collect", O).gameObject;
        A.Overlay_Build = Add<SpriteRenderer>("Overlay_Build", O).gameObject;
        A.Overlay_Speed = Add<SpriteRenderer>("Overlay_Speed", O).gameObject;
        A.Overlay_Revenue = Add<SpriteRenderer>("Overlay_Revenue", O).gameObject;
        A.Overlay_EmptyLot = Add<SpriteRenderer>("Overlay_EmptyLot", O).gameObject;
        A.Overlay_Collect.AddComponent<BA_ScaleAnimation>();
        A.TickLoadingBar = Add<SpriteRenderer>("TickBar", A.Overlay_Collect.transform);
        A.Text_StackedMoney = Add<TextMeshPro>("Text_StackedMoney", A.Overlay_Collect.transform);
        A.Text_LotPrice = Add<TextMeshPro>("Text_LotPrice", A.Overlay_EmptyLot.transform);
        A.Text_SpeedLevel = Add<TextMeshPro>("Text_SpeedLevel", A.Overlay_Speed.transform);
        A.Text_SpeedLevelPrice = Add<TextMeshPro>("Text_SpeedLevelPrice", A.Overlay_Speed.transform);
        A.Text_RevenueLevel = Add<TextMeshPro>("Text_RevenueLevel", A.Overlay_Revenue.transform);
        A.Text_RevenueLevelPrice = Add<TextMeshPro>("Text_RevenueLevelPrice", A.Overlay_Revenue.transform);
        return A;
    }

    static void LevelGame()
    {
        Transform Canvas = NewScene();
        GameManager GM = Add<GameManager>("GameManager");
        GM.UI_MainMenu = Panel("UI_MainMenu", Canvas);
        Transform Main = GM.UI_MainMenu.transform;
        GM.NewSkinsTextObject = Add<Text>("NewSkins", Main).gameObject;
        GM.NewSkinsTextObject.GetComponent<Text>().text = "New skins!";
        GM.UI_Tutorial = Panel("UI_Tutorial", Canvas, false);
        GM.UI_Tut_1 = Panel("UI_Tut_1", GM.UI_Tutorial.transform);
        GM.UI_Tut_2 = Panel("UI_Tut_2", GM.UI_Tutorial.transform);
        GM.UI_Tut_3 = Panel("UI_Tut_3", GM.UI_Tutorial.transform);
        // This runs after the hand-set panels, so they are kept. It also runs before the lines
        // below, which use the panels it creates, such as UI_LevelSelection, UI_InGame and
        // UI_PauseMenu.
        Wire(GM, N => Panel(N, Canvas));

        Button("Play", Main, GM.ShowLevelSelection);
        Button("Endless", Main, () => GM.StartGame(true));
        Button("Skins", Main, GM.ShowSkinsMenu);
        Button("Inventory", Main, GM.ShowInventoryMenu);
        Add<Image>("HouseAd", Main).gameObject.AddComponent<HouseAdsScaler>();
        // The length of Levels sets how many level buttons are made, named Level (1) to Level (5).
        GM.Levels = new[] { 1, 2, 3, 4, 5 };
        for (int i = 1; i <= GM.Levels.Length; i++)
        {
            Game_LevelButton L = Button("Level (" + i + ")", GM.UI_LevelSelection.transform, null).gameObject.AddComponent<Game_LevelButton>();
            Buttons[L.name] = L.LevelButtonPressed;
            Panel("LevelLock", L.transform);
        }
        Button("Back", GM.UI_LevelSelection.transform, GM.BackToMainMenu);
        Button("Pause", GM.UI_InGame.transform, GM.PauseTheGame);
        Button("InstantCash", GM.UI_InGame.transform, GM.InstantCash);
        Button("Resume", GM.UI_PauseMenu.transform, GM.PauseTheGame);
        GM.NextContinueLevelButton = Add<Text>("Label", Button("NextLevel", GM.UI_LevelFinished.transform, GM.NextLevel).transform);
        foreach (GameObject P in new[] { GM.UI_LevelFinished, GM.UI_LevelFailed })
            Button("Replay", P.transform, GM.ReplayLevel);
        foreach (GameObject P in new[] { GM.UI_PauseMenu, GM.UI_LevelFinished, GM.UI_LevelFailed })
            Button("MainMenu", P.transform, GM.BackToMainMenu);
        GM.VendingMachineMaterials = new Material[3];
        for (int i = 0; i < GM.VendingMachineMaterials.Length; i++)
        {
            // The lambdas capture ID, which is a fresh copy on each pass. Capturing i instead
            // would give every skin and inventory button 3, the value i has after the loop.
            int ID = i;
            GM.VendingMachineMaterials[i] = new Material { name = "Skin_" + i };
            Button("Skin_" + i, GM.UI_SkinsMenu.transform, () => GM.SelectOrUnlockVendingMachineSkin(ID));
            Button("Inventory_" + i, GM.UI_InventoryMenu.transform, () => GM.SelectOrUnlockInventory(ID));
        }
        foreach (GameObject P in new[] { GM.UI_SkinsMenu, GM.UI_InventoryMenu })
            Button("Close", P.transform, GM.CloseSkinsMenu);

        Coin C = Add<Coin>("Coin", GM.UI_Tut_1.transform);
        C.gameObject.AddComponent<Image>();
        C.gameObject.AddComponent<ObjectRotater>();
        C.Target = Make("CoinTarget", GM.UI_Tut_1.transform).transform;
        C.Target.localPosition = new Vector3(2, 1, 0);
        C.Target2 = Make("CoinTarget2", GM.UI_Tut_1.transform).transform;
        C.Target2.localPosition = new Vector3(4, 3, 0);
        // The rotating background is one of the panels Wire made; it turns about z at speed 20.
        ObjectRotater Background = GM.UI_RotatingBG.AddComponent<ObjectRotater>();
        Background.Yaxis = false;
        Background.Zaxis = true;
        Background.Speed = 20;
        Background.DeactivateOnStart = false;

        // 1 << 8 is 256, the mask for layer 8 alone, and 1 << 9 is 512, the mask for layer 9.
        GM.RowMask = 1 << 8;
        GM.ItemMask = 1 << 9;
        GM.VendingMachineRenderer = Add<MeshRenderer>("VendingMachine");
        Camera Cam = Add<Camera>("MainCamera");
        Cam.gameObject.tag = "MainCamera";
        Cam.transform.position = new Vector3(0, 1, -10);
        MeshRenderer Sign = Add<MeshRenderer>("Sign");
        Sign.transform.position = new Vector3(3, 2, 0);
        Sign.gameObject.AddComponent<LookAtCamera>().Invert = true;
        MeshRenderer Wall = Add<MeshRenderer>("InvisibleWall");
        Wall.gameObject.AddComponent<BoxCollider>();
        Wall.gameObject.AddComponent<DisableOnStart>();

        GameObject S = Services();
        GM.SM = S.GetComponent<SoundManager>();
        GM.S = S.AddComponent<Socials>();
        S.AddComponent<VideoAdHandler>();
        S.AddComponent<GoogleAnalyticsV4>();
    }
}
