using System.Linq;
using GGEZ;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scene "Scene" (build index 2) as the scene file would: every inspector link the
/// scripts read, blank placeholder sprites and clips, and a unique name for each object.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Register names this layer and Ground() puts every ground collider on it, so both always use
    /// the same number.
    /// </summary>
    const int GroundLayer = 8;
    /// <summary>
    /// Program.Show prints the total as a literal 58, so this count and that text must change
    /// together.
    /// </summary>
    const int LineCount = 58;
    /// <summary>
    /// The line prefab, every built line and the height of every DirectionTrigger collider all use
    /// this value, so each trigger spans a full line.
    /// </summary>
    const float LineHeight = 0.8f;

    /// <summary>
    /// Build is only handed to SceneManager here and is not called, so this must run before
    /// SceneManager.LoadScene("Scene").
    /// </summary>
    public static void Register()
    {
        Engine.AddLayer(GroundLayer, "Ground");
        Application.identifier = "com.example.game";
        SceneManager.Register("Scene", 2, Build);
    }

    /// <summary>
    /// A null parent puts the object at the scene root. The position is local with z fixed at 0,
    /// and x and y default to the parent's origin.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Returns the new component rather than the object, so callers can set its fields in one
    /// expression.
    /// </summary>
    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component, new()
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    // An object with a box collider of that size.
    static GameObject Body(string name, Transform parent, float x, float y, string tag, bool isTrigger = false, float width = 0.05f, float height = 0.05f)
    {
        GameObject go = Make(name, parent, x, y);
        go.tag = tag;
        Collider col = go.AddComponent<Collider>();
        col.isTrigger = isTrigger;
        // Depth stays 1 whatever the width and height, so the boxes of this flat layout always
        // overlap in z. With the defaults the box is 0.05 by 0.05.
        col.size = new Vector3(width, height, 1);
        return go;
    }

    /// <summary>
    /// The box is always solid, never a trigger. The transform is returned because callers such as
    /// ReverseWall.moveObject take a Transform.
    /// </summary>
    static Transform Ground(string name, Transform parent, float x, float y, string tag, float width, float height)
    {
        GameObject ground = Body(name, parent, x, y, tag, false, width, height);
        ground.layer = GroundLayer;
        return ground.transform;
    }

    /// <summary>
    /// The sprite has only a name and no texture. Code that picks sprites can still be told apart
    /// by these names.
    /// </summary>
    static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Children of an inactive object stay inactive in the hierarchy until it is activated. The
    /// panels and the prefab holder rely on this.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    static void Build()
    {
        // Prefabs sit under an inactive holder, outside the play, as assets do.
        Transform prefabs = Hidden("Prefabs", null).transform;
        // The bullet is tagged Obstacle, with a 0.03 square box and a Rigidbody. It is the first
        // prefab handed to the pool.
        GameObject bullet = Body("Bullet", prefabs, 0, 0, "Obstacle", false, 0.03f, 0.03f).AddComponent<Bullet>().gameObject;
        bullet.AddComponent<Rigidbody>();
        GameObject deathEffect = Make("DeathEffect", prefabs);
        deathEffect.AddComponent<ParticleSystem>();
        // The line prefab carries its own blind so it has the same shape as the lines built below.
        // It is passed to map.prefLine.
        Line linePrefab = Add<Line>("LinePrefab", prefabs);
        linePrefab.height = LineHeight;
        linePrefab.blind = Add<SpriteRenderer>("LinePrefabBlind", linePrefab.transform);
        GameObject underline = Add<SpriteRenderer>("Underline", prefabs).gameObject;

        SoundManager sound = Add<SoundManager>("SoundManager", null);
        sound.bgm = Add<AudioSource>("BGM", sound.transform);
        sound.sfx = Add<AudioSource>("SFX", sound.transform);
        // SoundManager looks clips up by name only. These strings must therefore match the names
        // callers pass, and their order does not matter.
        sound.clips = new[] { "bgm", "skip_bgm", "open", "missile", "break", "jump", "die" }.Select(clip => new AudioClip { name = clip }).ToArray();

        PoolManager pool = Add<PoolManager>("PoolManager", null);
        // PoolManager keys each pool by its prefab's name, so these five names are the only keys
        // ActivateObject accepts. Two prefabs with the same name would make pools.Add throw in
        // Awake.
        pool.prefabs = new[] { bullet, Make("BulletEffect", prefabs), Make("BurstEffect", prefabs), Make("ObstacleBreakEffect", prefabs), deathEffect };
        // With 5 prefabs this makes 200 pooled copies, named Bullet0 to Bullet39 and so on.
        pool.poolSize = 40;

        // The UI object is the canvas and every panel is its child. Program.Show reads every field
        // ending in "Panel" and needs each one to hold an object.
        UIManager ui = Add<UIManager>("UI", null);
        Transform canvas = ui.transform;
        ui.background = Make("Background", canvas);
        ui.noads = Make("NoAdsButton", canvas);
        ui.objMainPanel = Hidden("MainPanel", canvas);
        ui.txtInfo = Add<Text>("Info", ui.objMainPanel.transform);
        ui.objEndPanel = Hidden("EndPanel", canvas);
        ui.skip_Button = Make("SkipButton", ui.objEndPanel.transform);
        ui.objSettingPanel = Hidden("SettingPanel", canvas);
        ui.buttonOn = Sprite("button_on");
        ui.buttonOff = Sprite("button_off");
        ui.imageBGM_Button = Add<Image>("BGMButton", ui.objSettingPanel.transform);
        ui.imageSFX_Button = Add<Image>("SFXButton", ui.objSettingPanel.transform);
        ui.imageVibe_Button = Add<Image>("VibeButton", ui.objSettingPanel.transform);
        ui.objCharacterPanel = Hidden("CharacterPanel", canvas);
        Transform gallery = ui.objCharacterPanel.transform;
        ui.character_Name = Add<Text>("CharacterName", gallery);
        ui.character_Info = Add<Text>("CharacterInfo", gallery);
        ui.character_adsCount = Add<Text>("CharacterAdsCount", gallery);
        ui.character_SelectButton = Add<Button>("SelectButton", gallery);
        ui.character_adsImage = Make("AdsImage", gallery);
        ui.character_lockImage = Make("LockImage", gallery);
        ui.character_AdsIcon = Make("AdsIcon", gallery);
        ui.character_select = Make("Selected", gallery);
        ui.character_NoAds = Make("NoAdsOffer", gallery);
        ui.character_Like = Make("LikeButton", gallery);
        ui.character_Rate = Make("RateButton", gallery);
        ui.character_leftButton = Add<Button>("LeftButton", gallery);
        ui.character_rightButton = Add<Button>("RightButton", gallery);
        ui.objCreditsPanel = Hidden("CreditsPanel", canvas);
        ui.objClearPanel = Hidden("ClearPanel", canvas);
        ui.clear_txtTries = Add<Text>("ClearTries", ui.objClearPanel.transform);
        ui.clear_txtSkipped = Add<Text>("ClearSkipped", ui.objClearPanel.transform);
        ui.objLoadingPanel = Hidden("LoadingPanel", canvas);
        ui.objExitPanel = Hidden("ExitPanel", canvas);
        ui.objTouchTutorialPanel = Hidden("TouchTutorialPanel", canvas);
        // This one object carries both a Text and a PreciseLocaleText component.
        Add<Text>("Locale", canvas).gameObject.AddComponent<PreciseLocaleText>();
        // The fade starts as fully transparent black. It later becomes GameManager.blindImage.
        Image fade = Add<Image>("Fade", canvas);
        fade.color = new Color(0, 0, 0, 0);

        // The gallery's characters stand 0.3 apart in front of their own camera.
        ui.character_Camera = Make("CharacterCamera", null, 0, -20).transform;
        Transform characters = Make("Characters", null, 0, -20).transform;
        // This builds 11 characters with indices 0 to 10, placed at x = i·0.3, so Character10
        // stands at 3.0. The trail colour moves from green towards red: for i = 3 it is (0.3, 0.7,
        // 0.5, 1).
        ui.character_Array = new GameObject[11];
        for (int i = 0; i < ui.character_Array.Length; i++)
        {
            ui.character_Array[i] = Make("Character" + i, characters, i * 0.3f);
            Add<ParticleSystem>("Trail" + i, ui.character_Array[i].transform).startColor = new Color(i / 10f, 1 - i / 10f, 0.5f, 1);
            Add<SpriteRenderer>("Look" + i, ui.character_Array[i].transform).sprite = Sprite("character" + i);
        }

        ADManager ads = Add<ADManager>("ADManager", null);
        ads.facebookLink = "https://www.facebook.com/example";
        ads.youtubeLink = "https://www.youtube.com/example";
        // It keeps itself across loads, so only the first load builds it, as the first scene would;
        // its name is the callback target that its init names.
        if (M_AppsFlyer.Instance == null) Add<M_AppsFlyer>("AppsFlyerTrackerCallbacks", null);
        // The purchase manager has no links to set here.
        Add<IapManager>("IapManager", null);

        // Lines alternate left and right of the centre; MapController stacks them by height.
        MapController map = Add<MapController>("Map", null);
        // The map gets a one-element prefab array holding the line prefab.
        map.prefLine = new[] { linePrefab.gameObject };
        for (int i = 0; i < LineCount; i++)
        {
            // Even lines get side -1 (x = -0.2) and odd lines get +1 (x = 0.2). All 58 share local
            // y 10.82.
            float side = i % 2 == 0 ? -1 : 1;
            Line line = Add<Line>("Line" + i, map.transform, 0.2f * side, 10.82f);
            line.height = LineHeight;
            line.blind = Add<SpriteRenderer>("Blind" + i, line.transform);
            // The blind is black at 0.8 alpha. Line.SetAlpha later changes only the alpha.
            line.blind.color = new Color(0, 0, 0, 0.8f);
            // The ground is 11.6 wide and centred on its line, so it spans local x -5.8 to 5.8.
            Ground("Ground" + i, line.transform, 0, 0, "Ground", 11.6f, 0.05f);
            Ground("DirectionTrigger" + i, line.transform, -5.75f * side, 0, "DirectionTrigger", 0.1f, LineHeight);
        }

        // Line 0, where a new game starts, holds one of each obstacle along the runner's way.
        Transform line0 = map.transform.GetChild(0);
        Body("TutorialTrigger", line0, -4.3f, 0.05f, "TutorialTrigger", true);
        Body("Obstacle", line0, -3.3f, 0.05f, "Obstacle").AddComponent<Obstacle>();
        // The Flicker object holds the collider, and its sprite sits on a child object.
        Add<SpriteRenderer>("FlickerSprite", Body("Flicker", line0, -2.8f, 0.05f, "Obstacle").AddComponent<Flicker>().transform);
        MovePingPong pingPong = Body("MovePingPong", line0, -2.3f, 0.05f, "Obstacle").AddComponent<MovePingPong>();
        Add<SpriteRenderer>("MovePingPongSprite", pingPong.transform);
        pingPong.underLine = underline;
        pingPong.lightSpike = Sprite("light_spike");
        pingPong.axis = PingPongAxis.X;
        pingPong.distance = 0.5f;
        Body("RotationObstacle", line0, -1.2f, 0.1f, "Obstacle").AddComponent<RotationObstacle>();
        // The shooter is made with Add, not Body, so it has no collider of its own. It is turned
        // -90 degrees about y.
        Shooting shooting = Add<Shooting>("Shooting", line0, -0.8f, 0.1f);
        shooting.transform.localRotation = Quaternion.Euler(0, -90, 0);
        shooting.spriteCannonNormal = Sprite("cannon");
        shooting.spriteCannonShot = Sprite("cannon_shot");
        shooting.delatyTime = 1;
        Add<SpriteRenderer>("Cannon", shooting.transform);
        // The laser gets a LineRenderer and no box collider.
        Add<Lazer>("Lazer", line0, 0.2f, 0.5f).gameObject.AddComponent<LineRenderer>();
        // The door is an untagged trigger, 0.1 by 0.2. It has an Animator, two empty child halves
        // and a fade sprite.
        Door door = Body("Door", line0, 1.2f, 0.1f, "Untagged", true, 0.1f, 0.2f).AddComponent<Door>();
        door.gameObject.AddComponent<Animator>();
        Make("DoorLeft", door.transform);
        Make("DoorRight", door.transform);
        Add<SpriteRenderer>("DoorFade", door.transform);
        // The trigger area spans x 1.9 to 2.5 and y 0 to 1 on the line. The spike hangs at x 2.4
        // inside it, flipped 180 degrees about z.
        DropObject drop = Body("DropObject", line0, 2.2f, 0.5f, "Untagged", true, 0.6f, 1).AddComponent<DropObject>();
        drop.dropObject = Body("DropSpike", line0, 2.4f, 0.5f, "Obstacle").transform;
        drop.dropObject.localRotation = Quaternion.Euler(0, 0, 180);
        // Two objects are tagged JumpTrigger: this panel at 3.2 and a bare trigger at 3.7.
        JumpPanel jumpPanel = Body("JumpPanel", line0, 3.2f, 0.03f, "JumpTrigger", true).AddComponent<JumpPanel>();
        jumpPanel.gameObject.AddComponent<SpriteRenderer>();
        jumpPanel.spriteNormal = Sprite("jump_panel");
        jumpPanel.spritePop = Sprite("jump_panel_pop");
        Body("JumpTrigger", line0, 3.7f, 0.05f, "JumpTrigger", true);
        Body("ReverseGravity", line0, 4.2f, 0.1f, "Untagged", true).AddComponent<ReverseGravity>();
        // The wall is a solid 0.05 by 0.2 box. The ground it moves sits at (4.9, 0.3) and gets an
        // offset of 0.2 upwards; one object is to be shown and one hidden.
        ReverseWall wall = Body("ReverseWall", line0, 4.7f, 0.1f, "ReverseWall", false, 0.05f, 0.2f).AddComponent<ReverseWall>();
        wall.moveObject = Ground("MovingGround", line0, 4.9f, 0.3f, "Ground", 0.4f, 0.05f);
        wall.moveOffset = new Vector3(0, 0.2f, 0);
        wall.arrObjActive = new[] { Make("WallShown", line0, 4.7f, 0.3f) };
        wall.arrObjDeactive = new[] { Make("WallHidden", line0, 4.7f, -0.3f) };
        // The mountain is a solid box on the ground layer with its own tag.
        Ground("Mountain", line0, 5.2f, 0.1f, "Mountain", 0.3f, 0.2f);

        // The runner starts on line 0 at its left end, running right.
        GameObject player = Make("Player", null, -5.449f, 10.849f);
        player.tag = "Player";
        player.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.moveSpeed = 1;
        Rigidbody rb = player.AddComponent<Rigidbody>();
        // The Rigidbody is kinematic and ignores gravity, so physics never moves the runner. The
        // constraints leave z rotation as the only free rotation.
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        player.AddComponent<Collider>();
        playerController.particleMove = Add<ParticleSystem>("PlayerTrail", player.transform);
        Add<SpriteRenderer>("PlayerLook", player.transform);

        // The settled whole-map view; a start below line 10 moves it to the runner.
        GameObject camera = Make("MainCamera", null);
        camera.transform.position = new Vector3(0, 1.14f, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<FollowCamera>().player = player.transform;
        // The pixel-perfect camera is added disabled.
        camera.AddComponent<PerfectPixelCamera>().enabled = false;

        // GameManager is made last because it points at the UI, player, map and fade made above.
        GameManager game = Add<GameManager>("GameManager", null);
        game.objStartUI = ui.objMainPanel;
        game.playerController = playerController;
        game.mapController = map;
        // The checkpoint starts exactly where the runner starts.
        game.checkPoint = Make("CheckPoint", null, -5.449f, 10.849f).transform;
        game.blindImage = fade;
        game.share = game.gameObject.AddComponent<UniShare>();
    }
}
