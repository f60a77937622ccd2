using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Loads the start's scene and plays it as a player would, in frames of 0.1 s.
public class Play
{
    public readonly GameMain Main;
    public readonly StringWriter Sounds = new StringWriter();

    public Play()
    {
        Engine.Out = Sounds;
        Main = Scene.Load();
        Frames(2);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) { Engine.Step(0.1f); }
    }

    // A press and release at a screen cell, in one frame; button 1 is the right one.
    public void Click(int column, int row, int button = 0)
    {
        Engine.MovePointer(Scene.Cell(column, row));
        Engine.Press(button);
        Engine.Release(button);
        Frames(1);
    }

    public void Restart() => Click(Scene.RestartColumn, Scene.ButtonRow);

    public MapData Map => Get<MapData>(Main, "mapData");
    public PressureData Pressure => Get<PressureData>(Main, "pressureData");
    public MapParamsData Params => Get<MapParamsData>(Main, "mapParams");
    public PressureDisplay Gauge => Get<PressureDisplay>(Main, "pressureDisplay");
    public string GaugeText => Get<TextMeshPro>(Gauge, "textMesh").text;
    public string Icon => Get<SpriteRenderer>(Gauge, "iconSpriteRenderer").sprite.name;
    public string MarkButton => Get<SpriteRenderer>(Main, "buttonMarkSpriteRenderer").sprite.name;

    public BubbleData Data(int column, int row)
    {
        Map.GetBubbleData(new Vector2Int(column, row), out var data);
        return data;
    }

    public BubbleDisplay Bubble(int column, int row) => Engine.ObjectAt(Scene.Cell(column, row)).GetComponent<BubbleDisplay>();
    public TextMeshPro Text(int column, int row) => Get<TextMeshPro>(Bubble(column, row), "textMesh1");
    public SpriteRenderer Background(int column, int row) => Get<SpriteRenderer>(Bubble(column, row), "bgSpriteRenderer");

    // Gives every bubble one pressure, so that a test shapes the board it needs.
    public void Fill(int pressure)
    {
        foreach (var bubble in Map.EachBubbleData()) { bubble.pressureValue = pressure; }
    }

    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
}
