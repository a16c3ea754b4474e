// The singleplayer room as its scene would hold it, built in code from the game's own scripts: the
// touch controls with EasyTouch and GameInput, the event hub, the global manager, the room object
// with GameManager and RoomSingleplayerMenu, a player prefab, team spawn points, and two bots on
// waypoints, each a top-level object as in a scene. Textures and skins are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public class RoomScene
{
    public List<GameObject> objects = new List<GameObject>();
    public GameObject mainCamera;
    public RoomSingleplayerMenu menu;
    public GameManager gameManager;
    public AIController[] bots;

    static GameObject Child(Transform parent, string name, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A top-level object, built inactive until the scene wakes.
    /// </summary>
    GameObject Top(string name, Vector3 position = default(Vector3))
    {
        GameObject go = Child(null, name, position);
        go.SetActive(false);
        objects.Add(go);
        return go;
    }

    static GameObject Button<T>(Transform parent, string name, Rect area) where T : Component
    {
        GameObject button = Child(parent, name);
        button.AddComponent<EasyButton>().area = area;
        if (typeof(T) != typeof(EasyButton))
        {
            button.AddComponent<T>();
        }
        return button;
    }

    /// <summary>
    /// The controls GameInput finds by name, laid out on the 1280x800 screen (pixels from the
    /// bottom left): the joystick bottom left, the buttons bottom right.
    /// </summary>
    public static void BuildControls(Transform parent)
    {
        GameObject joystick = Child(parent, "MoveJoystick");
        EasyJoystick easyJoystick = joystick.AddComponent<EasyJoystick>();
        easyJoystick.areaCenter = new Vector2(160f, 160f);
        easyJoystick.areaRadius = 120f;
        joystick.AddComponent<MoveJoystick>();

        Button<JumpButton>(parent, "JumpButton", new Rect(1100f, 60f, 120f, 120f));
        Button<AimButton>(parent, "AimButton", new Rect(1100f, 220f, 120f, 120f));
        Button<ActivateButton>(parent, "ActivateButton", new Rect(960f, 60f, 120f, 120f));
        Button<ChangeButton>(parent, "ChangeButton", new Rect(960f, 220f, 120f, 120f));
        Button<ChangeLeftButton>(parent, "ChangeLeftButton", new Rect(820f, 220f, 120f, 120f));
        Button<EasyButton>(parent, "WeapBackgroundTexture", new Rect(820f, 380f, 260f, 100f));
        Button<ReloadButton>(parent, "ReloadButton", new Rect(820f, 60f, 120f, 120f));

        Child(parent, "EasyTouch").AddComponent<EasyTouch>();
        GameInput gameInput = Child(parent, "GameInput").AddComponent<GameInput>();
        gameInput.weaponIcons = new[] { new GameInput.UIWeaponIcon { weaponName = "Deagle", texture = new Texture2D(64, 64) { name = "Deagle icon" } } };
    }

    /// <summary>
    /// Sets the room's settings as the main menu does, builds the scene inactive and wakes its
    /// objects in the order they were built.
    /// </summary>
    public static RoomScene Build(string gameMode, int roundDuration)
    {
        // The room is loaded from the main menu, so the game's time is already running.
        Host.Frame();
        GameManager.gameMode = gameMode;
        GameManager.roundDuration = roundDuration;
        GameManager.maxPlayers = 3;

        RoomScene scene = new RoomScene();
        scene.mainCamera = scene.Top("Main Camera", new Vector3(0f, 10f, -25f));
        scene.mainCamera.tag = "MainCamera";
        scene.mainCamera.AddComponent<Camera>();
        scene.mainCamera.AddComponent<AudioListener>();

        BuildControls(scene.Top("Controls").transform);
        scene.Top("EventsManager").AddComponent<EventsManager>();
        scene.Top("GlobalManager").AddComponent<GlobalManager>();

        Vector3[] corners = { new Vector3(-12f, 1f, -12f), new Vector3(12f, 1f, -12f), new Vector3(12f, 1f, 12f), new Vector3(-12f, 1f, 12f) };
        for (int i = 0; i < corners.Length; i++)
        {
            scene.Top("Waypoint " + (i + 1), corners[i]).AddComponent<GalraTix.AiWaypoint>();
        }

        scene.bots = new AIController[2];
        for (int i = 0; i < scene.bots.Length; i++)
        {
            GameObject bot = scene.Top("Bot " + (i + 1), corners[i * 2]);
            bot.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            scene.bots[i] = bot.AddComponent<AIController>();
        }

        GameObject playerPrefab = Host.Prefab("Player");
        playerPrefab.tag = "Player";
        playerPrefab.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);

        GameObject room = scene.Top("Room");
        scene.menu = room.AddComponent<RoomSingleplayerMenu>();
        scene.gameManager = room.AddComponent<GameManager>();
        Child(room.transform, "EnableHelper");
        scene.menu.playerPrefab = playerPrefab;
        scene.menu.startingWeaponName = "Deagle";
        scene.menu.team_1.spawnPoints.Add(scene.Top("Spawn A", new Vector3(-4f, 1f, 0f)).transform);
        scene.menu.team_2.spawnPoints.Add(scene.Top("Spawn B", new Vector3(4f, 1f, 0f)).transform);
        scene.menu.guiSkin = new GUISkin();
        scene.menu.mySkin = new GUISkin();
        scene.menu.blackScreen = new Texture2D(1, 1);
        scene.menu.lodingTexture = new Texture2D(1, 1);
        scene.menu.roomCamera = scene.mainCamera;

        foreach (GameObject go in scene.objects)
        {
            go.SetActive(true);
        }
        return scene;
    }
}
