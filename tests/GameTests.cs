/*
 * xUnit tests that play the game through Program.Do, as if commands were typed, and then check
 * console output and scene state. The constructor sends all console output to a StringWriter and
 * runs Setup, whose frame clears any earlier test's objects and loads the Menu; engine statics
 * such as Time.time carry over between tests. Most tests start with Play, which loads MainGame and
 * waits five frames so its objects have run Start. Helpers reach the game through GameObject.Find
 * on each call, so they only see objects active at that moment.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityModifiedFPSController;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Collects every stub printout: "sound: " lines, show and hide lines and Text values, read
    /// back with ToString.
    /// </summary>
    readonly StringWriter output = new();

    public GameTests()
    {
        Console.SetOut(output);
        // A static flag that an earlier Quit or Escape test may have left set, which would stop
        // the start's loop.
        Application.quitting = false;
        Program.Setup();
    }

    static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static GameFlow Flow => Find("GameController").GetComponent<GameFlow>();
    static CameraStuff Cam => Find("GameController").GetComponent<CameraStuff>();
    static GameObject[] Guns => Camera.main.GetComponent<WeaponController>().guns;
    static GameObject Monster => Flow.enemy.gameObject;
    static bool Controls => Find("Player").GetComponent<FPSController>().enabled;

    /// <summary>
    /// The Play command loads the game at the end of its own frame; the five frames of wait 0.1
    /// then run Start and Update.
    /// </summary>
    static void Play() => Do("Play", "wait 0.1");

    /// <summary>
    /// Item8 at x 21 is picked up, then up to 100 frames (2 s) pass waiting for the monster to
    /// appear; the monster is returned even if it never does.
    /// </summary>
    static GameObject Hunt()
    {
        Do("walk Item8", "E");
        for (int frame = 0; frame < 100 && !Monster.activeSelf; frame++) Engine.Frame();
        return Monster;
    }

    static void Die()
    {
        Hunt();
        // Walk stops once FPSController is off, as after the kill, and the 2 s wait lets the death
        // sequence run.
        Do("walk Monster", "wait 2");
    }

    static void ShowMonster()
    {
        // Straight ahead of a player at the origin facing +z; the face, a child, moves with it to
        // (0, 1.8, 15.2).
        Monster.transform.position = new Vector3(0, 0, 15);
        Monster.SetActive(true);
    }

    static void Facing(string door, float x, float z)
    {
        var forward = Find(door).transform.forward;
        // Compared to 2 decimal places.
        Assert.Equal(x, forward.x, 2);
        Assert.Equal(z, forward.z, 2);
    }

    [Fact]
    public void MenuQuitEndsAndPlayLoadsGame()
    {
        Do("Quit");
        Assert.True(Application.quitting);
        Do("Play");
        Assert.Equal("MainGame", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameStartSetsVolumesAndPlaysAmbience()
    {
        Play();
        Assert.Contains("sound: ambient", output.ToString());
        Assert.Equal(0.1f, Flow.PlayerFootstep.volume);
        Assert.Equal(0.1f, Flow.sources[0].volume);
    }

    [Fact]
    public void QAndWheelSwapHeldItem()
    {
        Play();
        Do("Q");
        Assert.True(Guns[1].activeSelf && !Guns[0].activeSelf && !Guns[2].activeSelf);
        Do("scroll");
        Assert.True(Guns[0].activeSelf && !Guns[1].activeSelf);
    }

    [Fact]
    public void FacedItemIsCollected()
    {
        Play();
        Do("walk Item1", "E");
        Assert.Null(Find("Item1"));
        Assert.Equal(1, Flow.itemsCollected);
        Assert.Contains("Collected: 1/8", output.ToString());
    }

    [Fact]
    public void ItemOutOfReachOrNotFacedStays()
    {
        Play();
        // Item2 at (3, 1, 6) is about 6.8 away from the origin, out of reach; Item1 is then in
        // reach but the view is turned to the wood door.
        Do("look Item2", "E", "walk Item1", "look WoodDoor", "E");
        Assert.NotNull(Find("Item1"));
        Assert.NotNull(Find("Item2"));
        Assert.Equal(0, Flow.itemsCollected);
    }

    [Fact]
    public void WoodDoorSwingsOpenThenShut()
    {
        Play();
        Do("walk WoodDoor", "E", "wait 0.5");
        Facing("WoodDoor", -1, 0);
        Do("E", "wait 0.5");
        Facing("WoodDoor", 0, -1);
        // The open sound, the door's name and the close sound must be three consecutive lines.
        Assert.Contains("sound: doorOpenW\nWoodDoor\nsound: doorCloseW", output.ToString());
    }

    [Fact]
    public void MetalDoorTurnsTheOtherWay()
    {
        Play();
        Do("walk MetalDoor", "E", "wait 0.5");
        Facing("MetalDoor", 0, -1);
        Do("E", "wait 0.5");
        Facing("MetalDoor", -1, 0);
        Assert.Contains("sound: doorOpenM\nMetalDoor\nsound: doorCloseM", output.ToString());
    }

    [Fact]
    public void HeldCameraShowsFaceAndRaisesInsanity()
    {
        Play();
        ShowMonster();
        Do("wait 2");
        Assert.True(Cam.facethingy.gameObject.activeSelf);
        // The face is at x 0 and 0.5 higher while the held camera is at x 0.3, so the marker
        // should sit left of and above the screen's centre.
        Assert.True(Cam.facethingy.anchoredPosition.x < 0 && Cam.facethingy.anchoredPosition.y > 0);
        var insanity = Cam.insanity.value;
        Assert.True(insanity > 0.1f);
        // Q moves from the camera to the flashlight, so insanity should fall.
        Do("Q", "wait 1");
        Assert.True(Cam.insanity.value < insanity);
    }

    [Fact]
    public void BlockedOrSideFaceIsNotSeen()
    {
        Play();
        ShowMonster();
        // Sits on the line from the held camera to the face and blocks it.
        Find("Prop").transform.position = new Vector3(0, 1.7f, 5);
        Do("wait 1.5");
        Assert.False(Cam.facethingy.gameObject.activeSelf);
        Find("Prop").transform.position = new Vector3(0, 0.5f, 3);
        // Looking at the door at (-4, 1, 0) turns the view away from the face.
        Do("look WoodDoor", "wait 1");
        Assert.False(Cam.facethingy.gameObject.activeSelf);
        Assert.True(Cam.insanity.value < 0.1f);
    }

    [Fact]
    public void FirstItemStartsHuntThatClosesIn()
    {
        Play();
        var monster = Hunt().transform;
        var player = Find("Player").transform.position;
        var start = monster.position;
        Assert.True(Vector3.Distance(player, start) >= 10);
        Do("wait 2");
        // Under 1 degree means the monster moved almost straight toward where the player stands.
        Assert.True(Vector3.Angle(monster.position - start, player - start) < 1);
        Assert.Contains("sound: incoming", output.ToString());
        Assert.Contains("sound: heartbeat", output.ToString());
    }

    [Fact]
    public void NoHuntBeforeFirstItem()
    {
        Play();
        Do("wait 5");
        Assert.False(Monster.activeSelf);
        Assert.DoesNotContain("sound: incoming", output.ToString());
    }

    [Fact]
    public void BumpedPropClatters()
    {
        Play();
        Do("walk Item1");
        Assert.Contains("sound: propHit", output.ToString());
    }

    [Fact]
    public void SoftTouchOnPropIsSilent()
    {
        Play();
        // Starts 0.94 from the player's centre; at 0.5 a second the spheres touch after about 0.35
        // s with a relative speed of only 0.5.
        Find("Prop").transform.position = new Vector3(0, 0.5f, 0.8f);
        Find("Player").GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0.5f);
        Do("wait 1");
        Assert.DoesNotContain("sound: propHit", output.ToString());
    }

    [Fact]
    public void MonsterKillsThenSpaceReloads()
    {
        Play();
        Die();
        Assert.NotNull(Find("DeathScreen"));
        Assert.Null(Find("Collected"));
        Assert.True(Guns[2].activeSelf && !Guns[0].activeSelf);
        Assert.False(Controls);
        var said = output.ToString();
        // Only output after the death screen appears is checked for the heartbeat sound.
        Assert.DoesNotContain("heartbeat", said[said.IndexOf("show: DeathScreen")..]);
        Do("Space", "wait 0.1");
        Assert.NotNull(Find("Item1"));
        Assert.Null(Find("DeathScreen"));
    }

    [Fact]
    public void OtherTriggerDoesNotKill()
    {
        Play();
        // A trigger that is not the monster; touching it must leave the player in control.
        Find("Prop").GetComponent<Collider>().isTrigger = true;
        Do("walk Item1");
        Assert.DoesNotContain("diee", output.ToString());
        Assert.True(Controls);
    }

    [Fact]
    public void EscapeOnDeathScreenQuits()
    {
        Play();
        Die();
        Do("Escape");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void EighthItemWins()
    {
        Play();
        // Seven already counted, so the next pickup is the eighth.
        Flow.itemsCollected = 7;
        Do("walk Item1", "E", "wait 0.1");
        Assert.NotNull(Find("WinScreen"));
        Assert.Null(Find("Collected"));
        Assert.False(Controls);
    }
}
