/*
 * Tests the game's rules against a fresh Play per case, which loads the scene and runs two frames
 * before each test starts. Tests either drive input and frames or call display methods directly,
 * then read private fields through Play.Get.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Each row is a value out of 10. The foreground's x scale follows the value but stops at 10,
    /// as the row with 12 shows, while the text keeps the raw value. A won game shows the win icon
    /// at 5.
    /// </summary>
    [Theory]
    [InlineData(12, false, "full", 10f)]
    [InlineData(8, false, "danger", 8f)]
    [InlineData(6, false, "tense", 6f)]
    [InlineData(3, false, "uneasy", 3f)]
    [InlineData(2, false, "calm", 2f)]
    [InlineData(5, true, "win", 5f)]
    public void Gauge_fills_and_picks_its_icon_by_threshold(int value, bool won, string icon, float fill)
    {
        var play = new Play();

        play.Gauge.RefreshDisplay(new PressureData { curValue = value, maxValue = 10 }, won);

        Assert.Equal(icon, play.Icon);
        Assert.Equal(fill, Play.Get<SpriteRenderer>(play.Gauge, "fgSpriteRenderer").transform.localScale.x, 4);
        Assert.Equal($"{value}/10", play.GaugeText);
    }

    [Fact]
    public void ExceedFull_clamps_the_gauge_at_its_maximum()
    {
        var play = new Play();
        play.Params.exceedFull = true;
        play.Fill(1);
        // Every bubble holds 1 and the gauge starts at 9, so one bubble click should take the
        // total past 10. The text must still read 10/10.
        play.Pressure.curValue = 9;

        play.Click(4, 3);

        Assert.Equal("10/10", play.GaugeText);
    }

    [Fact]
    public void Map_display_resizes_its_pooled_bubbles_and_fits_the_range()
    {
        var play = new Play();
        var map = Play.Get<MapDisplay>(play.Main, "mapDisplay");
        play.Params.mapWidth = 5;
        play.Params.mapHeight = 4;

        play.Restart();

        Assert.Equal(20, Play.Get<Dictionary<Vector2Int, BubbleDisplay>>(map, "bubbleDict").Count);
        var pool = Play.Get<PrefabPool<BubbleDisplay>>(map, "bubblePool");
        // The start's 10 x 8 board made 80 bubbles, and 20 are now in use, so 60 stay parked in
        // the pool.
        Assert.Equal(60, Play.Get<Stack<BubbleDisplay>>(pool, "poolStack").Count);
        // 5 x 4 in a 10 x 8 range: each bubble two units wide, the grid filling the range.
        Assert.Equal(new Vector3(2, 2, 1), map.transform.localScale);
        // Cells are two units wide, and y runs downward. Cell (4, 3) has its centre at 4 * 2 + 1 =
        // 9 and -(3 * 2 + 1) = -7.
        Assert.Equal(new Vector2Int(0, 0), Engine.ObjectAt(new Vector2(1, -1)).GetComponent<BubbleDisplay>().bubblePos);
        Assert.Equal(new Vector2Int(4, 3), Engine.ObjectAt(new Vector2(9, -7)).GetComponent<BubbleDisplay>().bubblePos);

        play.Params.mapWidth = 10;
        play.Params.mapHeight = 8;
        play.Frames(3); // not a double click on the button
        play.Restart();
        Assert.Equal(80, Play.Get<Dictionary<Vector2Int, BubbleDisplay>>(map, "bubbleDict").Count);
    }

    [Fact]
    public void Bubble_display_shows_pressure_in_debug_mode_and_inflates_at_six()
    {
        var play = new Play();
        // The field is private, so only NonPublic finds it.
        var debugMode = typeof(BubbleDisplay).GetField("debugMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        debugMode.SetValue(play.Bubble(0, 0), true);
        play.Data(0, 0).pressureValue = 6;
        play.Data(1, 0).pressureValue = 5;

        // This only requests a refresh, so a frame must run before the text and scale are read.
        play.Main.RequestRefreshDisplay();
        play.Frames(1);

        Assert.Equal("6", play.Text(0, 0).text);
        Assert.Equal(new Vector3(0.95f, 0.95f, 1), play.Background(0, 0).transform.localScale);
        // Debug mode was set on bubble (0, 0) alone. Bubble (1, 0), at 5, shows no text and the
        // 0.8 scale.
        Assert.Equal("", play.Text(1, 0).text);
        Assert.Equal(new Vector3(0.8f, 0.8f, 1), play.Background(1, 0).transform.localScale);
    }

    [Fact]
    public void Clickable_makes_three_quick_clicks_a_double_then_a_single()
    {
        var play = new Play();
        play.Click(Scene.MarkColumn, Scene.ButtonRow);

        // Three clicks fall inside one 0.3 s span, so the first two form a double and the third
        // counts alone.
        play.Click(2, 2); play.Click(2, 2); play.Click(2, 2);

        Assert.Equal(2, play.Data(2, 2).markValue); // single marks, double does nothing to a live bubble
    }

    [Fact]
    public void Clickable_drops_a_right_press_when_the_pointer_leaves()
    {
        var play = new Play();

        Engine.MovePointer(Scene.Cell(0, 0));
        Engine.Press(1);
        play.Frames(1);
        // The right press starts on (0, 0), and the pointer leaves before coming back to release.
        // Neither cell may gain a mark.
        Engine.MovePointer(Scene.Cell(1, 0));
        play.Frames(1);
        Engine.MovePointer(Scene.Cell(0, 0));
        Engine.Release(1);
        play.Frames(1);

        Assert.Equal(0, play.Data(0, 0).markValue);
        Assert.Equal(0, play.Data(1, 0).markValue);
    }

    [Fact]
    public void Prefab_pool_reuses_a_released_item()
    {
        new Play();
        var pool = GameManager2.Inst.BubblePool;
        var bubble = pool.Take();

        // A released item is deactivated. The next Take hands back that same instance.
        pool.Release(bubble);

        Assert.False(bubble.gameObject.activeSelf);
        Assert.Same(bubble, pool.Take());
    }
}
