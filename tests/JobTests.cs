/*
 * Xunit tests that play the game through clicks on screen cells and counted frames. Each checks
 * the bubbles' data and what the displays show: texts, colours, sprite names and the printed sound
 * lines. Setups first change pressures, bursts, marks or the gauge directly, then make the click
 * under test. Click takes a column and a row, and button 1 for a right click. Two clicks in a row
 * on one cell are the tests' double click.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// One test a job, each through the scene that the start builds.
public class JobTests
{
    [Fact]
    public void GenerateMap_fills_the_default_board_by_weight()
    {
        var mapParams = ScriptableObject.CreateInstance<MapParamsData>();
        var map = new MapData();
        map.GenerateMap(mapParams);

        var pressures = map.EachBubbleData().Select(b => b.pressureValue).ToList();
        Assert.Equal(new Vector2Int(10, 8), map.MapSize);
        Assert.Equal(80, pressures.Count);
        Assert.All(pressures, p => Assert.InRange(p, 1, 6));
        for (int value = 1; value <= 6; value++)
        {
            // Only a lower bound per value is checked: each value appears at least the floor of 80
            // times its rate. Cells left over by the flooring may take any value from 1 to 6.
            Assert.True(pressures.Count(p => p == value) >= Mathf.FloorToInt(80 * mapParams.digitRates[value]));
        }
    }

    [Fact]
    public void Start_shows_a_fresh_board()
    {
        var play = new Play();

        for (int row = 0; row < 8; row++)
        {
            for (int column = 0; column < 10; column++)
            {
                Assert.Equal(new Vector2Int(column, row), play.Bubble(column, row).bubblePos);
                Assert.Equal(Color.white, play.Background(column, row).color);
                Assert.Equal("", play.Text(column, row).text);
            }
        }
        // A fresh game starts the gauge at 2 of 10, the base that later gauge figures count from.
        Assert.Equal("2/10", play.GaugeText);
        Assert.Equal("mark off", play.MarkButton);
    }

    [Fact]
    public void Pinch_bursts_the_bubble_and_shares_its_pressure()
    {
        var play = new Play();
        play.Fill(1);
        play.Data(4, 3).pressureValue = 4;
        play.Data(3, 3).burstDone = true;
        play.Data(4, 2).burstDone = play.Data(4, 2).holdDown = true;
        // Two right clicks put mark 2 on (4, 4), and the checks below read that mark back after
        // its pressure rises to 2.
        play.Click(4, 4, 1); play.Click(4, 4, 1); // marked 2

        play.Click(4, 3);

        Assert.Equal("4/10", play.GaugeText); // 2 + (6 - 4)
        Assert.Equal(Color.gray, play.Background(4, 3).color);
        // 4 over three neighbours that are not rings: 1 each, only the live ones keep it.
        Assert.Equal(2, play.Data(5, 3).pressureValue);
        Assert.Equal(2, play.Data(4, 4).pressureValue);
        Assert.Equal(1, play.Data(3, 3).pressureValue);
        Assert.Equal(1, play.Data(4, 2).pressureValue);
        // textMesh2 is the second text, which the scene places one character right of the value.
        var changed = Play.Get<TextMeshPro>(play.Bubble(4, 4), "textMesh2");
        Assert.True(changed.gameObject.activeSelf);
        Assert.Equal("?", changed.text);
        Assert.Equal("2", play.Text(4, 4).text);
    }

    [Fact]
    public void Totals_around_show_in_the_first_frame_after_a_pinch()
    {
        var play = new Play();
        play.Fill(1);
        play.Data(4, 3).pressureValue = 4;
        play.Data(3, 3).burstDone = true;
        // One frame after the refresh request draws the totals, so the check below shows that the
        // pinch updates them with no further frame.
        play.Main.RequestRefreshDisplay();
        play.Frames(1);

        play.Click(4, 3);

        Assert.Equal("9", play.Text(3, 3).text); // five of 1 and (4,2), (4,4) at 2; (4,3) is burst
    }

    [Fact]
    public void Chain_bursts_round_by_round_and_lowers_the_gauge()
    {
        var play = new Play();
        play.Fill(1);
        play.Data(4, 3).pressureValue = 4;
        play.Data(5, 3).pressureValue = 6;
        play.Data(4, 4).pressureValue = 7;
        play.Data(6, 3).pressureValue = 6;

        play.Click(4, 3);
        Assert.Equal("4/10", play.GaugeText);
        play.Click(0, 0); // ignored while the chain runs
        Assert.False(play.Data(0, 0).burstDone);

        // The pinch gave 1 to each of (3, 3), (5, 3), (4, 2) and (4, 4), so (5, 3) holds 7 and (4,
        // 4) holds 8. Those two burst in this round, while (6, 3), still at 6, waits for a later
        // one.
        play.Frames(5);
        Assert.True(play.Data(5, 3).burstDone && play.Data(4, 4).burstDone);
        Assert.False(play.Data(6, 3).burstDone);
        Assert.Equal("1/10", play.GaugeText); // 1 for the 7, 8 / 4 for the 8

        play.Frames(5);
        Assert.True(play.Data(6, 3).burstDone);
        Assert.Equal("0/10", play.GaugeText);
    }

    [Fact]
    public void Right_click_cycles_the_mark()
    {
        var play = new Play();
        // Right clicks step the mark through 1 to 6 in blue, and a seventh click clears it.
        for (int mark = 1; mark <= 6; mark++)
        {
            play.Click(0, 0, 1);
            Assert.Equal(mark.ToString(), play.Text(0, 0).text);
            Assert.Equal(Color.blue, play.Text(0, 0).color);
        }
        play.Click(0, 0, 1);
        Assert.Equal("", play.Text(0, 0).text);

        // A burst bubble takes no mark.
        play.Data(1, 0).burstDone = true;
        play.Click(1, 0, 1);
        Assert.Equal(0, play.Data(1, 0).markValue);
    }

    [Fact]
    public void Mark_mode_makes_a_left_click_mark_until_restart()
    {
        var play = new Play();

        // Cell(3, 9) lies in the Mark block, which covers columns 3 and 4 of the button row.
        play.Click(Scene.MarkColumn, Scene.ButtonRow);
        Assert.Equal("mark on", play.MarkButton);
        play.Click(2, 2);
        Assert.Equal(1, play.Data(2, 2).markValue);
        Assert.False(play.Data(2, 2).burstDone);

        play.Restart();
        Assert.Equal("mark off", play.MarkButton);
    }

    [Fact]
    public void Double_click_holds_a_burst_bubble_down_as_a_ring()
    {
        var play = new Play();
        play.Data(3, 3).burstDone = true;
        play.Data(5, 5).burstDone = true;

        // Holding a burst bubble down raises the gauge by 2, from 2 to 4.
        play.Click(3, 3); play.Click(3, 3);

        Assert.True(play.Data(3, 3).holdDown);
        Assert.False(play.Text(3, 3).gameObject.activeSelf);
        Assert.Equal("ring", play.Background(3, 3).sprite.name);
        Assert.Equal(new Color(143 / 255.0f, 86 / 255.0f, 59 / 255.0f), play.Background(3, 3).color);
        Assert.Equal("4/10", play.GaugeText);

        play.Pressure.curValue = 8; // 8 + 2 would reach the maximum
        play.Click(5, 5); play.Click(5, 5);
        Assert.False(play.Data(5, 5).holdDown);
    }

    [Fact]
    public void Restart_deals_a_new_board_but_not_during_a_chain()
    {
        var play = new Play();
        var first = play.Map;
        play.Fill(1);
        play.Click(4, 3);

        // The pinch raised the gauge from 2 to 7. Restart is ignored while the chain runs, so the
        // map and the gauge stay as they are.
        play.Restart();
        Assert.Same(first, play.Map);
        Assert.Equal("7/10", play.GaugeText);

        play.Frames(5);
        // Five frames later the chain is over, and Restart deals a new map with the gauge back at
        // 2.
        play.Restart();
        Assert.NotSame(first, play.Map);
        Assert.Equal("2/10", play.GaugeText);
        Assert.All(play.Map.EachBubbleData(), b => Assert.False(b.burstDone));
    }

    [Fact]
    public void Bursting_the_last_bubble_wins()
    {
        var play = new Play();
        play.Fill(1);
        foreach (var bubble in play.Map.EachBubbleData()) { bubble.burstDone = true; }
        play.Data(4, 3).burstDone = false;

        play.Click(4, 3);
        // The win icon shows within six frames, while the win sound comes only in later frames.
        play.Frames(6);
        Assert.Equal("win", play.Icon);
        Assert.DoesNotContain("GameWin", play.Sounds.ToString());

        play.Frames(10);
        Assert.Contains("♪ GameWin", play.Sounds.ToString());
        // After the win, a double click on a burst bubble no longer holds it down.
        play.Click(0, 0); play.Click(0, 0);
        Assert.False(play.Data(0, 0).holdDown);
    }

    [Fact]
    public void A_turn_ending_with_a_full_gauge_loses()
    {
        var play = new Play();
        play.Fill(1);
        // 9 plus the 5 that this pinch adds gives 14, past the maximum of 10.
        play.Pressure.curValue = 9;

        play.Click(4, 3);
        play.Frames(16);

        Assert.Equal("14/10", play.GaugeText);
        Assert.Equal("full", play.Icon);
        Assert.Contains("♪ GameOver", play.Sounds.ToString());
        // Once the game is lost, clicks on the board are ignored.
        play.Click(0, 0);
        Assert.False(play.Data(0, 0).burstDone);
    }

    [Fact]
    public void Popup_numbers_show_then_hide_and_are_reused()
    {
        var play = new Play();
        play.Fill(1);
        var popups = Play.Get<Transform>(play.Main, "popupTextsTf");

        play.Click(4, 3);
        var shown = Enumerable.Range(0, popups.childCount).Select(i => popups.GetChild(i).GetComponent<PopupText>()).ToList();
        var texts = shown.Select(p => Play.Get<TextMeshPro>(p, "textMesh")).ToList();
        // The pinch shows "+5", the gauge's rise, at the bad anchor and "1" over the pinched cell.
        Assert.Equal(new[] { "+5", "1" }, texts.Select(t => t.text));
        Assert.All(shown, p => Assert.True(p.gameObject.activeInHierarchy));
        Assert.Equal(Play.Get<Transform>(play.Main, "popupPosTfBad").position, shown[0].transform.position);
        Assert.Equal(Scene.Cell(4, 3), (Vector2)shown[1].transform.position);

        // Forty frames outlast both pop-ups, which then turn inactive rather than being destroyed.
        play.Frames(40);
        Assert.All(shown, p => Assert.False(p.gameObject.activeSelf));

        play.Click(6, 6);
        // The next pinch reuses the two inactive pop-ups instead of adding children.
        Assert.Equal(2, popups.childCount);
        Assert.All(shown, p => Assert.True(p.gameObject.activeSelf));
    }

    [Fact]
    public void Sounds_play_on_an_idle_source_or_are_dropped()
    {
        var play = new Play();
        var audio = SingletonMonoBehaviour<AudioManager>.Inst;

        // An unknown key plays nothing and prints nothing.
        audio.PlayAudio("NoSuchKey");
        Assert.Equal("", play.Sounds.ToString());

        for (int i = 0; i < 4; i++) { audio.PlayAudio("GameOver"); } // three sources
        Assert.Equal(3, play.Sounds.ToString().Split('\n').Count(l => l.StartsWith("♪ GameOver")));

        // After 21 frames the sources are free again, so a fifth call prints a fourth line.
        play.Frames(21); // a GameOver lasts 2 s
        audio.PlayAudio("GameOver");
        Assert.Equal(4, play.Sounds.ToString().Split('\n').Count(l => l.StartsWith("♪ GameOver")));
    }

    [Fact]
    public void Shared_bubble_pool_hands_out_bubbles_of_the_scene_prefab()
    {
        new Play();

        var bubble = GameManager2.Inst.BubblePool.Take();

        Assert.Equal("Bubble(Clone)", bubble.gameObject.name);
        // Instantiate points textMesh1 at the clone's own child, so its parent is the clone's
        // transform and not the prefab's.
        Assert.Same(bubble.transform, Play.Get<TextMeshPro>(bubble, "textMesh1").transform.parent);
    }
}
