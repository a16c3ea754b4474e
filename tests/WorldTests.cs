/*
 * Checks single components, each built on a bare object with Make and driven one frame or a
 * stretch of time at a time. They cover scene changes, input, the static event hub, the engine
 * host object, distance fading, random child activation, angle maths, saved player data and two
 * weapon-state watchers. Many checks test a timer or threshold from both sides, so a change of a
 * few frames shows up.
 */
using System.Collections.Generic;
using GalraTix;
using UnityEngine;
using Xunit;

public class WorldTests : EngineTest
{
    [Fact]
    public void TeleportLoadsTheLevelThreeSecondsAfterEntry()
    {
        GameObject pad = Make("Pad");
        pad.AddComponent<BoxCollider>().isTrigger = true;
        pad.AddComponent<Teleport>().LevelName = "Level2";
        GameObject player = Make("Player", new Vector3(5f, 0f, 0f));
        player.AddComponent<CharacterController>();
        Host.Frame();

        // Moving the controller onto the trigger pad starts the countdown. At 2.9 s no level has
        // loaded, and by 3.1 s "Level2" has.
        player.GetComponent<CharacterController>().Move(new Vector3(-5f, 0f, 0f));
        Host.Run(2.9f);
        Assert.Equal(string.Empty, Application.loadedLevelName);

        Host.Run(0.2f);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Pad"));
    }

    [Fact]
    public void FlashlightTogglesOnGAndClicks()
    {
        GameObject torch = Make("Torch");
        Light light = torch.AddComponent<Light>();
        AudioSource audio = torch.AddComponent<AudioSource>();
        Flashlight flashlight = torch.AddComponent<Flashlight>();
        flashlight.flashLight = light;
        // A clip is set here because each toggle is expected to play it through the object's
        // AudioSource.
        flashlight.OnOffAudio = new AudioClip();
        Host.Frame();
        Assert.False(light.enabled);

        Host.PressKey(KeyCode.G);
        Host.Frame();
        Assert.True(light.enabled);
        Assert.Same(flashlight.OnOffAudio, audio.clip);
        Assert.True(audio.isPlaying);

        Host.PressKey(KeyCode.G);
        Host.Frame();
        Assert.False(light.enabled);
    }

    [Fact]
    public void EventHubDeliversImmediateAndDeferredEventsToRegisteredHandlers()
    {
        List<eEventType> received = new List<eEventType>();
        EventsManager.GameEventHandler handler = (sender, e) => received.Add(e.nType);
        EventsManager.Register(handler);
        // With no EventsManager object present, registering only logs a warning. The single
        // delivery below shows that the handler runs once even though Register was called twice.
        Assert.Contains("Invalid event register", Host.Log);

        Make("Events").AddComponent<EventsManager>();
        EventsManager.Register(handler);
        EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_DEAD));
        Assert.Single(received);

        // A deferred event waits for the next frame. It then arrives after the immediate one.
        EventsManager.SendEventDeferred(new GameEventArgs(eEventType.NONE));
        Assert.Single(received);
        Host.Frame();
        Assert.Equal(new[] { eEventType.PLAYER_DEAD, eEventType.NONE }, received);

        EventsManager.UnRegister(handler);
        EventsManager.SendEvent(new GameEventArgs(eEventType.PLAYER_DEAD));
        Assert.Equal(2, received.Count);
    }

    [Fact]
    public void EngineHostObjectIsCreatedReplacedAndDestroyed()
    {
        Engine.Create();
        GameObject first = Engine.EngineInstance;
        Host.Frame();
        Assert.Equal("TalriViaEngine", first.name);
        Assert.NotNull(first.GetComponent<DebugManager>());
        Assert.Null(first.GetComponent<Renderer>());
        Assert.Null(first.GetComponent<Collider>());
        Assert.Null(first.GetComponent<MeshFilter>());

        // A second Create destroys the first object, logs a warning and puts a new object in
        // EngineInstance. Destroy then removes that object and clears the reference.
        Engine.Create();
        GameObject second = Engine.EngineInstance;
        Host.Frame();
        // Unity's overloaded == treats a destroyed object as null, which Assert.Null would not
        // detect.
        Assert.True(first == null);
        Assert.Contains("Warning: Engine already initialized!", Host.Log);

        Engine.Destroy();
        Host.Frame();
        Assert.True(second == null);
        Assert.Null(Engine.EngineInstance);
    }

    [Fact]
    public void FadeLodHidesBeyondTheEndAndFadesAndShrinksInBetween()
    {
        GalraTix.GameManager defaults = Make("Game").AddComponent<GalraTix.GameManager>();
        defaults.ObjectsLodStart = 10f;
        defaults.ObjectsLodEnd = 20f;
        defaults.ObjectsLodEnableFade = true;
        defaults.ObjectsLodEnableScale = true;
        GameObject camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject crate = GameObject.CreatePrimitive(PrimitiveType.Cube);
        crate.transform.position = new Vector3(0f, 0f, 15f);
        crate.transform.localScale = new Vector3(2f, 2f, 2f);
        crate.AddComponent<FadeLod>();
        Renderer renderer = crate.GetComponent<Renderer>();

        // 15 is (225 - 100) / (400 - 100) of the way from 10 to 20 in squared distance.
        Host.Frame();
        // Here 125/300 is about 0.417, so alpha is about 0.583 and the scale is 2 × 0.583, about
        // 1.167, checked to four decimals.
        Assert.Equal(1f - 125f / 300f, renderer.material.color.a, 4);
        Assert.Equal(2f * (1f - 125f / 300f), crate.transform.localScale.x, 4);

        crate.transform.position = new Vector3(0f, 0f, 25f);
        Host.Frame();
        Assert.False(renderer.enabled);

        crate.transform.position = new Vector3(0f, 0f, 5f);
        Host.Frame();
        // Back at 5, inside the start of the range, full opacity and the original scale of 2
        // return.
        Assert.True(renderer.enabled);
        Assert.Equal(1f, renderer.material.color.a);
        Assert.Equal(new Vector3(2f, 2f, 2f), crate.transform.localScale);

        // Off screen, nothing fades.
        crate.transform.position = new Vector3(14f, 0f, 5f);
        // The squared distance is 196 + 25 = 221, inside the 100 to 400 band, yet alpha stays 1
        // because at x = 14, z = 5 the crate is outside the camera's view.
        Host.Frame();
        Assert.Equal(1f, renderer.material.color.a);
    }

    [Fact]
    public void RandomizeActiveChildrenLeavesOneChildActive()
    {
        GameObject parent = Make("Props");
        // The parent stays inactive while its four children are added, so the component first runs
        // on activation with every child already present.
        parent.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            Make("Prop " + i, default(Vector3), parent.transform);
        }
        parent.AddComponent<RandomizeActiveChildren>();
        parent.SetActive(true);

        int active = 0;
        foreach (Transform child in parent.transform)
        {
            if (child.gameObject.activeSelf) active++;
        }
        Assert.Equal(1, active);
    }

    [Fact]
    public void AngleHelpersGiveSignedAnglesAndWrap()
    {
        // Angles are signed around the up axis in 3D and counter-clockwise in 2D. 200 wraps to 200
        // − 360 = −160, and the short way from 350 to 10 is +20, or −20 in the reverse direction.
        Assert.Equal(90f, UtilsMath.AngleDiff(Vector3.forward, Vector3.right, Vector3.up), 3);
        Assert.Equal(-90f, UtilsMath.AngleDiff(Vector3.forward, Vector3.left, Vector3.up), 3);
        Assert.Equal(90f, UtilsMath.AngleDiff(new Vector2(1f, 0f), new Vector2(0f, 1f)), 3);
        Assert.Equal(-90f, UtilsMath.AngleDiff(new Vector2(1f, 0f), new Vector2(0f, -1f)), 3);
        Assert.Equal(-160f, UtilsMath.NormalizeAngle(200f));
        Assert.Equal(20f, UtilsMath.SmallestDiffBetweenAngles(350f, 10f));
        Assert.Equal(-20f, UtilsMath.SmallestDiffBetweenAngles(10f, 350f));
        Assert.Equal(2f, UtilsMath.ClampValue(5f, 0f, 2f));
    }

    [Fact]
    public void PlayerDataSurvivesARestartOnlyOnceSaved()
    {
        PlayerData.ClearPrefs();
        PlayerData.SetPlayerName("Ana");
        PlayerData.SetProgress(3);
        PlayerData.EnableSound(false);
        // Loading before any save still returns the name set in memory. Only after SaveToPrefs
        // does the data survive Host.Reset, with progress 3 and sound off.
        PlayerData.LoadFromPrefs();
        Assert.Equal("Ana", PlayerData.GetPlayerName());

        PlayerData.SaveToPrefs();
        Host.Reset();
        PlayerData.Instance.Init();
        PlayerData.LoadFromPrefs();
        Assert.Equal("Ana", PlayerData.GetPlayerName());
        Assert.Equal(3, PlayerData.GetProgress());
        Assert.False(PlayerData.IsSoundEnabled());

        PlayerData.ClearPrefs();
        Assert.Equal(string.Empty, PlayerData.GetPlayerName());
        Assert.False(PlayerPrefs.HasKey("MaskedShooters$PlayerName"));
    }

    [Fact]
    public void WaitForDestroyRemovesItsObjectAfterItsLifeTime()
    {
        GameObject smoke = Make("Smoke");
        smoke.AddComponent<WaitForDestroy>();
        // The default lifetime lies between 1.9 s and 2.1 s.
        Host.Run(1.9f);
        Assert.True(smoke != null);
        Host.Run(0.2f);
        Assert.True(smoke == null);
    }

    [Fact]
    public void GrenadeAmmoShowsOrHidesTheListedObjects()
    {
        GameObject launcher = Make("Launcher");
        WeaponScript weapon = launcher.AddComponent<WeaponScript>();
        weapon.GunType = WeaponScript.gunType.GRENADE_LAUNCHER;
        GameObject grenade = Make("Grenade", default(Vector3), launcher.transform);
        launcher.AddComponent<AmmoDeactivator>().objectsToDeactivate.Add(grenade);

        // As a grenade launcher with no ammo, the weapon keeps the listed grenade hidden, and one
        // round shows it.
        Host.Frame();
        Assert.False(grenade.activeSelf);
        weapon.grenadeLauncher.ammoCount = 1;
        Host.Frame();
        Assert.True(grenade.activeSelf);

        // Other weapons are left alone.
        weapon.GunType = WeaponScript.gunType.MACHINE_GUN;
        weapon.grenadeLauncher.ammoCount = 0;
        Host.Frame();
        Assert.True(grenade.activeSelf);
    }

    [Fact]
    public void SniperScopeCoversTheScreenWhileAimed()
    {
        GameObject rifle = Make("Rifle");
        WeaponScript weapon = rifle.AddComponent<WeaponScript>();
        GameObject model = Make("Model", default(Vector3), rifle.transform);
        SniperScope scope = rifle.AddComponent<SniperScope>();
        // The texture is named so that Host.Shows can find it when it is drawn.
        scope.scopeTexture = new Texture2D(16, 16) { name = "Scope" };
        scope.objectsToDeactivate = new[] { model };

        weapon.aimed = true;
        Host.Frame();
        Assert.True(Host.Shows("Scope"));
        Assert.False(model.activeSelf);

        weapon.aimed = false;
        Host.Frame();
        Assert.False(Host.Shows("Scope"));
        Assert.True(model.activeSelf);
    }
}
