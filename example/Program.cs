// The start: sets up the objects that the game's two scenes would hold and drives 50 frames a second from typed commands.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityModifiedFPSController;

public static class Program
{
    static void Main()
    {
        Setup();
        // Runs one command per input line until a Quit has set Application.quitting or input ends;
        // time moves only where Do or Walk call Engine.Frame.
        for (string line; !Application.quitting && (line = Console.ReadLine()) != null;) Do(line);
    }

    /// <summary>
    /// LoadScene only records the name, so the Frame call is what runs the Menu builder, at the end
    /// of that frame after every object is cleared.
    /// </summary>
    public static void Setup()
    {
        SceneManager.scenes["Menu"] = () => new GameObject("Menu").AddComponent<MENU>();
        SceneManager.scenes["MainGame"] = MainGame;
        SceneManager.LoadScene("Menu");
        Engine.Frame();
    }

    public static void Do(string line)
    {
        // Splits at the first space only, so the rest is one name even with spaces: "look Main
        // Camera" gives look and Main Camera.
        var words = line.Trim().Split(' ', 2);
        var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        var menu = GameObject.Find("Menu")?.GetComponent<MENU>();
        // Play and Quit act on the menu at once, do nothing without an active Menu object, and are
        // followed by one frame at the end.
        if (words[0] == "Play") menu?.AAAAAA();
        else if (words[0] == "Quit") menu?.Quit();
        else if (words[0] == "scroll") Input.mouseScrollDelta = new Vector2(0, 1);
        else if (Enum.TryParse(words[0], out KeyCode key)) Input.down.Add(key);
        else if (words[0] == "wait")
        {
            // Each frame is 0.02 s, so wait 0.5 runs 25 frames and wait 0.03 truncates to 1; a
            // number must follow wait.
            for (int i = (int)(float.Parse(words[1]) * 50); i > 0; i--) Engine.Frame();
            return;
        }
        else if (target == null)
        {
            // An unknown word, or look or walk at a name with no active object, prints this and
            // runs no frame.
            Console.WriteLine("unknown: " + line);
            return;
        }
        else if (words[0] == "look")
        {
            // Turns the view without a frame; the eye is under the player, so the turn is stored
            // relative to the player's rotation.
            var eye = Camera.main.transform;
            eye.rotation = Quaternion.LookRotation(target.transform.position - eye.position);
            return;
        }
        else if (words[0] == "walk")
        {
            Walk(target.transform);
            return;
        }
        // One frame, so Update sees the key, scroll or menu call just made.
        Engine.Frame();
    }

    /// <summary>
    /// Steers the player flat at 3 units a second, one frame per step, until within 1.5 of the
    /// target or until FPSController is off. From the origin to Item1 at (0, 1, 6) the height is
    /// dropped and 75 steps of 0.06 leave 1.5. Zeroing the camera's local turn first makes it face
    /// the way the player walks.
    /// </summary>
    static void Walk(Transform target)
    {
        var player = GameObject.Find("Player");
        var body = player.GetComponent<Rigidbody>();
        Camera.main.transform.localRotation = Quaternion.identity;
        while (player.GetComponent<FPSController>().enabled)
        {
            var to = target.position - player.transform.position;
            to.y = 0;
            if (to.magnitude <= 1.5f) break;
            player.transform.rotation = Quaternion.LookRotation(to);
            body.velocity = to.normalized * 3;
            Engine.Frame();
        }
        body.velocity = Vector3.zero;
    }

    /// <summary>
    /// The parent is set before the position, so the world coordinates given are stored relative to
    /// it: HandheldCamera at (0.3, 1.3, 0.5) under the eye at height 1.6 becomes (0.3, -0.3, 0.5).
    /// A positive radius adds a sphere collider.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = "Untagged", float radius = 0)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, z);
        if (radius > 0) g.AddComponent<Collider>().radius = radius;
        return g;
    }

    static RectTransform Ui(string name, Transform parent = null)
    {
        var r = new GameObject(name).AddComponent<RectTransform>();
        r.parent = parent;
        return r;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Runs at the end of a frame, after the load cleared every object, so all this wiring is done
    /// before the first Start in the next frame.
    /// </summary>
    static void MainGame()
    {
        NavMesh.size = 50;
        var gc = Make("GameController", 0, 0, 0);
        var flow = gc.AddComponent<GameFlow>();
        var ai = gc.AddComponent<EnemyAI>();
        var cam = gc.AddComponent<CameraStuff>();

        var player = Make("Player", 0, 0, 0, null, "Player", 0.5f);
        player.AddComponent<Rigidbody>();
        var helf = player.AddComponent<PlayerHelf>();
        var eye = Make("Main Camera", 0, 1.6f, 0, player.transform, "MainCamera");
        eye.AddComponent<Camera>();
        var wc = eye.AddComponent<WeaponController>();
        wc.mask = -1;
        var handheld = Make("HandheldCamera", 0.3f, 1.3f, 0.5f, eye.transform);
        Make("CameraActual", 0.3f, 1.3f, 0.5f, handheld.transform).AddComponent<Camera>();
        // Order matters to the tests: index 0 is the held camera, 1 the flashlight, 2 the death
        // hands.
        wc.guns = new[] { handheld, Make("Flashlight", -0.3f, 1.3f, 0.5f, eye.transform), Make("DeathHands", 0, 1.3f, 0.5f, eye.transform) };

        // A trigger, so touching the player sends OnTriggerEnter instead of a collision.
        var monster = Make("Monster", 0, 20, 0, null, "KILL", 1);
        monster.GetComponent<Collider>().isTrigger = true;
        var agent = monster.AddComponent<NavMeshAgent>();
        var model = Make("Model", 0, 20, 0, monster.transform);
        var neck = Make("Neck", 0, 21.8f, 0, monster.transform);
        var face = Make("Face", 0, 21.8f, 0.2f, neck.transform, "FACE", 0.3f);

        var slider = Ui("Insanity");
        var collect = Ui("Collected");
        var death = Ui("DeathScreen");
        var win = Ui("WinScreen");
        win.gameObject.SetActive(false);
        var screen = Ui("CameraScreen", handheld.transform);
        screen.sizeDelta = new Vector2(320, 240);

        // Item i sits at x = 3i - 3: Item1 at x 0, Item8 at x 21, all at z 6.
        for (int i = 1; i <= 8; i++) Make("Item" + i, 3 * i - 3, 1, 6, null, "COLLECT", 0.3f);
        var wood = Make("WoodDoor", -4, 1, 0, null, "DOOR", 0.5f);
        wood.transform.localRotation = Quaternion.Euler(0, -180, 0);
        wood.AddComponent<OpenDoor>().wood = true;
        var metal = Make("MetalDoor", -4, 1, 3, null, "DOOR", 0.5f);
        metal.transform.localRotation = Quaternion.Euler(0, -90, 0);
        metal.AddComponent<OpenDoor>();
        // A solid body of radius 0.3 on the path from the origin to Item1, so walking there bumps
        // it once the two centres are under 0.8 apart.
        var prop = Make("Prop", 0, 0.5f, 3, null, "Untagged", 0.3f);
        prop.AddComponent<Rigidbody>();
        prop.AddComponent<AudioSource>();
        var noise = prop.AddComponent<noisy>();
        noise.clips = new[] { Clip("propHit1"), Clip("propHit2") };
        noise.controller = flow;

        flow.itemkollk = collect.gameObject.AddComponent<Text>();
        flow.player = player.transform;
        flow.enemy = monster.transform;
        flow.ambient = Clip("ambient");
        flow.incoming = new[] { Clip("incoming1"), Clip("incoming2") };
        flow.gone = Clip("gone");
        flow.heartbeat = Clip("heartbeat");
        flow.sources = new[] { gc.AddComponent<AudioSource>(), gc.AddComponent<AudioSource>(), gc.AddComponent<AudioSource>() };
        flow.PlayerFootstep = player.AddComponent<AudioSource>();
        flow.doorOpenW = Clip("doorOpenW");
        flow.doorCloseW = Clip("doorCloseW");
        flow.doorOpenM = Clip("doorOpenM");
        flow.doorCloseM = Clip("doorCloseM");

        ai.target = player.transform;
        ai.model = model;
        ai.controller = flow;
        ai.camControl = cam;
        ai.aiController = agent;

        cam.faceTarget = face.transform;
        cam.camCanvas = screen;
        cam.facethingy = Ui("FaceMarker", screen);
        cam.raycastMask = -1;
        cam.insanity = slider.gameObject.AddComponent<Slider>();
        cam.cameraObj = handheld;

        helf.aiController = agent;
        helf.wc = wc;
        helf.fps = player.AddComponent<FPSController>();
        helf.face = face.transform;
        helf.enemyModel = monster.transform;
        helf.enemyNeckBone = neck.transform;
        helf.slider = slider;
        helf.collect = collect;
        helf.deaddrop = death;
        helf.windrop = win;
        helf.controller = flow;
    }
}
