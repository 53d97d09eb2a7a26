/*
 * Each test drives the example scene with the same command lines as typed input, then checks the
 * fields Example keeps or the sound lines printed to the console. xUnit makes a fresh instance for
 * every test, whose constructor empties PlayerPrefs, puts deltaTime back to 1/60 s and routes
 * console output into heard. Run builds the scene on first use, Until advances frame by frame
 * toward a condition, and Steer plays by tapping at turns. Prefs are set before the first Run, so
 * the scene finds them from its first frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;
using Object = UnityEngine.Object;

// The game through the example's scene; one class, so none run in parallel.
public class GameTests
{
    Example e;
    readonly StringWriter heard = new();
    string Heard => heard.ToString();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        // deltaTime is static and one test raises it to 1/30 s, so each test puts it back.
        Time.deltaTime = 1 / 60f;
        Console.SetOut(heard);
    }

    // The first command builds the scene.
    void Run(params string[] lines)
    {
        e ??= Example.Build();
        // A command that Example.Run doesn't know fails the test here.
        Array.ForEach(lines, line => Assert.True(e.Run(line)));
    }

    void Until(Func<bool> done)
    {
        // Gives up after 1200 frames, 20 s at 1/60 s, without failing; the asserts that follow
        // catch a condition never met.
        for (int i = 0; i < 1200 && !done(); i++) Run("frames 1");
    }

    // Taps as the ball reaches the middle of its tile when the next tile lies the other way.
    void Steer(int frames, Func<bool> done = null)
    {
        for (int i = 0; i < frames && done?.Invoke() != true; i++)
        {
            var p = e.Ball.transform.position;
            var places = CubeSpawn.cs.Select(t => t.GetComponent<cube>().Target).ToList();
            // Tiles are 2 wide, so the tile under the ball is the one whose target lies within 1
            // of it in both x and z.
            int k = places.FindIndex(t => Math.Abs(t.x - p.x) <= 1 && Math.Abs(t.z - p.z) <= 1);
            // For example, heading right on the tile at x 4, z 6 with the next tile at z 8: right
            // is false while Ball.Right is true, so the tap comes on the first frame with p.x at
            // least 4.
            bool right = places[k + 1].x > places[k].x, centred = e.Ball.Right ? p.x >= places[k].x : p.z >= places[k].z;
            Run(right != e.Ball.Right && centred ? "tap" : "frames 1");
        }
        Assert.False(e.Ball.Dead);
    }

    [Fact]
    public void Start_menu_waits_and_start_begins_the_run()
    {
        // Stored before the scene exists, the best time of 7 shows in PlayTime on the start menu.
        ObscuredPrefs.SetInt("BT", 7);
        Run("frames 30");
        var alpha = e.Menu.StartT.color.a;
        Run("frames 10");
        Assert.NotEqual(alpha, e.Menu.StartT.color.a);
        Assert.Equal("7", e.Menu.PlayTime.text);
        Assert.True(e.Ball.GetComponent<Rigidbody>().isKinematic);
        Run("start", "frames 1");
        // An exact match, so the start sound is the only thing printed.
        Assert.Equal("sound start\n", Heard);
        Assert.False(e.Menu.Startmuen.activeSelf);
    }

    // Several paths, so both first steps are seen.
    [Fact]
    public void Path_tiles_fly_onto_places_one_step_apart()
    {
        // Setting e to null makes the next Run build a new scene, so each pass starts a fresh
        // path.
        for (int path = 0; path < 8; path++, e = null)
        {
            Run("frames 1");
            Until(() => CubeSpawn.cs.Count == 1);
            Assert.Equal("(10.00, 20.00, 10.00)", CubeSpawn.cs[0].transform.position.ToString());
            Run("frames 120");
            var places = CubeSpawn.cs.Select(t => t.transform.position).ToList();
            Assert.Equal(e.Spawner.MaxCount + 1, places.Count);
            for (int i = 1; i < 10; i++)
                Assert.Contains((places[i] - places[i - 1]).ToString(), new[] { "(2.00, 0.00, 0.00)", "(0.00, 0.00, 2.00)" });
            Assert.Equal(places[1].x > 1, e.Ball.Right);
        }
    }

    [Fact]
    public void Ball_rolls_along_its_heading_and_a_tap_turns_it()
    {
        Run("frames 60", "start", "frames 1");
        bool right = e.Ball.Right;
        Run("tap", "frames 1");
        Assert.Contains("sound turn", Heard);
        var from = e.Ball.transform.position;
        Time.deltaTime = 1 / 30f;
        Run("frames 30");
        var moved = e.Ball.transform.position - from;
        // After the tap, the axis of the old heading must not move at all, even with the doubled
        // deltaTime.
        Assert.Equal(0, right ? moved.x : moved.z);
        Assert.InRange(right ? moved.z : moved.x, 4.16f, 4.18f);
        Assert.InRange(e.Ball.MoveSpeed, 250.8f, 250.9f);
    }

    [Fact]
    public void Rolling_off_kills_the_ball_and_stops_the_run()
    {
        Run("frames 60", "start");
        Until(() => e.Ball.Dead);
        Assert.Null(e.Ball.cs.Player);
        Run("frames 40");
        Assert.True(e.Menu.DeadMuen.activeSelf && e.Menu.BakcImage.fillAmount > 0.95f);
        var shown = e.Menu.PlayTime.text;
        heard.GetStringBuilder().Clear();
        // After death, taps and time change nothing: no sound and the same time.
        Run("frames 120", "tap");
        Assert.Equal(shown, e.Menu.PlayTime.text);
        Assert.Empty(Heard);
    }

    // The camera too: it follows the ball and eases the background.
    [Fact]
    public void Passed_tiles_sink_and_new_ones_are_laid()
    {
        Run("frames 60", "start");
        var first = CubeSpawn.cs[0];
        e.Ball.cs.Timer = 0.1f;
        Steer(120);
        var lag = e.Ball.cs.transform.position - e.Ball.transform.position;
        Assert.InRange(Math.Abs(lag.x) + Math.Abs(lag.y) + Math.Abs(lag.z), 0.1f, 1);
        Assert.DoesNotContain(e.Ball.cs.cs, c => c.ToString() == Camera.main.backgroundColor.ToString());
        Assert.DoesNotContain(first, CubeSpawn.cs);
        Assert.True(first.transform.position.y < -40);
        Run("frames 60");
        // False through the implicit bool means the tile was destroyed.
        Assert.False(first);
    }

    // The rotator too: the gem spins.
    [Fact]
    public void Gems_ride_their_tiles_spin_pay_when_touched_and_go_with_their_tiles()
    {
        Run("frames 60", "start");
        e.Spawner.DiaRia = 11;
        Diamond[] Gems() => Object.FindObjectsOfType<Diamond>();
        Assert.Empty(Gems());
        Steer(900, () => Gems().Any());
        var gem = Gems()[0];
        var turn = gem.transform.rotation.eulerAngles.y;
        Run("frames 2");
        // 3 degrees is 90 degrees a second over two 1/60 s frames.
        Assert.Equal(turn + 3, gem.transform.rotation.eulerAngles.y, 0.01);
        Assert.Equal((gem.Target.position + new Vector3(0, 2.75f, 0)).ToString(), gem.transform.position.ToString());
        Assert.InRange(gem.Quad.localPosition.y, 0.001f, 0.25f);
        Steer(600, () => !gem);
        Assert.Contains("sound gem", Heard);
        Assert.Equal(1, ObscuredPrefs.GetInt("Dia"));
        // The Effect prefab is inactive and FindObjectsOfType sees only active objects, so a match
        // must be a copy.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Effect");
        gem = Gems()[0];
        Object.Destroy(gem.Target.gameObject);
        Run("frames 2");
        Assert.False(gem);
    }

    [Fact]
    public void Time_counts_the_outline_shows_a_new_best_and_restart_waits_for_the_overlay()
    {
        ObscuredPrefs.SetInt("BT", 1);
        Run("frames 60", "start");
        Steer(70);
        Assert.Equal("1", e.Menu.PlayTime.text);
        Assert.False(e.Menu.O.enabled);
        Steer(60);
        Assert.True(e.Menu.O.enabled);
        Until(() => e.Ball.Dead);
        // A restart right after death is ignored while the overlay is still filling.
        Run("restart");
        Assert.True(e.Ball.Dead);
        Assert.Equal(e.Menu.PlayTime.text, ObscuredPrefs.GetInt("BT").ToString());
        Run("frames 40");
        var old = CubeSpawn.cs.ToList();
        Run("restart", "frames 30");
        Assert.EndsWith("sound start\n", Heard);
        Assert.Equal(ObscuredPrefs.GetInt("BT").ToString(), e.Menu.PlayTime.text);
        Assert.Equal("(0.00, 2.75, 0.00)", e.Ball.transform.position.ToString());
        // cube takes a tenth off the remaining scale each frame once cubeSmooth is set. A tile 2
        // wide is then at most 2 × 0.9^30 ≈ 0.085 after 30 frames, below 0.1.
        Assert.True(old[0].transform.localScale.x < 0.1f && !CubeSpawn.cs.Contains(old[0]));
        Run("frames 31");
        Assert.All(old, t => Assert.False(t));
    }

    [Fact]
    public void Sound_button_mutes_and_unmutes_and_a_stored_mute_is_restored()
    {
        // A stored 1 means muted, so starting prints nothing.
        PlayerPrefs.SetInt("Sound", 1);
        Run("frames 1", "start");
        Assert.Empty(Heard);
        Run("sound");
        Assert.True(e.Menu.al.enabled);
        Assert.Same(e.Menu.Sounds[0], e.Menu.Sound.image.sprite);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Run("sound");
        Assert.False(e.Menu.al.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
    }

    [Fact]
    public void Shop_panel_swings_in_and_out()
    {
        Run("frames 1", "shop", "frames 30");
        Assert.True(e.Menu.ShipMeun.activeSelf);
        Run("shop", "frames 60");
        Assert.False(e.Menu.ShipMeun.activeSelf);
    }

    // The balance too: the shop shows it.
    [Fact]
    public void Buying_a_skin_spends_gems_only_when_they_cover_it()
    {
        ObscuredPrefs.SetInt("Dia", 12);
        PlayerPrefs.SetInt("buy1", 1);
        // Button 3 costs 15 of the 12 gems and fails; button 2 costs 10 and leaves 2. The first
        // three buttons end up hidden.
        Run("frames 1", "skin 3", "skin 2");
        Assert.Equal("sound failed\nsound work\n", Heard);
        Assert.Equal("2", e.Shop.co.text);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("buy2"), PlayerPrefs.GetInt("buy3")));
        Assert.Equal(new[] { false, false, false, true }, e.Skins.Select(s => s.gameObject.activeSelf));
    }

    [Fact]
    public void Choosing_a_bought_skin_puts_its_texture_on_and_is_restored()
    {
        PlayerPrefs.SetInt("ci", 2);
        PlayerPrefs.SetInt("buy3", 1);
        Run("frames 1");
        Assert.Equal("skin2", e.Shop.m.mainTexture.name);
        // Skin 3 is owned, so its button is hidden and the command selects the skin instead of
        // buying it.
        Run("skin 3");
        Assert.Equal("skin3", e.Shop.m.mainTexture.name);
        Assert.Equal(3, PlayerPrefs.GetInt("ci"));
        Assert.Contains("sound choose", Heard);
    }
}
