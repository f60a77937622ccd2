// Builds in code the scene that Unity's scene file would hold: every part the scripts' serialized
// fields ask for, set by field name while the root is inactive, then activated. The tests load it too.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Scene
{
    // The screen's view: world left, top, width and height; the map's column c, row r is screen column c, row r.
    public static readonly Rect View = new Rect(0, 0, 10, 13);
    /// <summary>
    /// The buttons share row 9, below the map, and each covers its own column and the one to its
    /// right.
    /// </summary>
    public const int ButtonRow = 9, RestartColumn = 0, MarkColumn = 3;

    /// <summary>
    /// This is the centre of a cell, with y running down from 0. Column 2, row 3 gives (2.5, -3.5),
    /// which Engine.Draw puts back on screen row 3.
    /// </summary>
    public static Vector2 Cell(int column, int row) => new Vector2(column + 0.5f, -row - 0.5f);

    public static GameMain Load()
    {
        // Each test calls Load, so without this reset the objects of an earlier scene would still
        // be stepped, drawn and hit.
        Engine.Reset();
        var root = new GameObject("Scene");
        // While the root is inactive, AddComponent runs no Awake, so every field set below is in
        // place before the final activation wakes the scripts.
        root.SetActive(false);
        var assets = Part(root, "Prefabs", 0, 0); // stays inactive, as assets do
        // Inactive prefabs are never stepped, drawn or hit. Instantiate copies the prefab's own
        // active flag and not its parent's, so clones come out active.
        assets.SetActive(false);

        var bubble = Part(assets, "Bubble", 0, 0).AddComponent<BubbleDisplay>();
        Set(bubble, "bgSpriteRenderer", Part(bubble.gameObject, "Background", 0, 0).AddComponent<SpriteRenderer>());
        Set(bubble, "textMesh1", Part(bubble.gameObject, "Value", 0, 0).AddComponent<TextMeshPro>());
        // A quarter unit is one text column, so this text sits one character right of the value.
        Set(bubble, "textMesh2", Part(bubble.gameObject, "Changed", 0.25f, 0).AddComponent<TextMeshPro>());
        Set(bubble, "bubbleSprite", Sprite("bubble"));
        Set(bubble, "circleSprite", Sprite("ring"));
        Set(bubble, "bubbleClickable", bubble.gameObject.AddComponent<Clickable>());

        var map = Part(root, "Map", 0, 0).AddComponent<MapDisplay>();
        Set(map, "bubblePrefab", bubble);
        Set(map, "maxRange", new Rect(5, -4, 10, 8));

        // The gauge centre (5, -10.5) with a 10-wide background spans x 0 to 10 on screen row 10.
        // Its icon child at (4, 1) lands at (9, -9.5), on row 9 to the right of the buttons.
        var gauge = Part(root, "Gauge", 5, -10.5f).AddComponent<PressureDisplay>();
        Set(gauge, "bgSpriteRenderer", Block(gauge.gameObject, "Background", 0, 0, 10, Sprite("gauge"), Color.gray));
        Set(gauge, "fgSpriteRenderer", Block(gauge.gameObject, "Fill", 0, 0, 10, Sprite("fill"), new Color(1, 0.6f, 0.2f)));
        Set(gauge, "textMesh", Text(gauge.gameObject, "Value", 0, 0, Color.black));
        // Draw skips a renderer without a sprite, so the icon stays blank until a sprite is set.
        Set(gauge, "iconSpriteRenderer", Block(gauge.gameObject, "Icon", 4, 1, 2, null, new Color(1, 1, 0.6f)));
        Set(gauge, "iconSprites", new List<Sprite> { Sprite("win"), Sprite("calm"), Sprite("uneasy"), Sprite("tense"), Sprite("danger"), Sprite("full") });

        var markOff = Sprite("mark off");
        // Restart at x 1 with width 2 covers x 0 to 2, so Cell(0, 9) = (0.5, -9.5) falls inside
        // it. Mark at x 4 covers columns 3 and 4.
        var restart = Block(root, "Restart", RestartColumn + 1, -ButtonRow - 0.5f, 2, Sprite("restart"), new Color(0.6f, 0.9f, 0.6f));
        var mark = Block(root, "Mark", MarkColumn + 1, -ButtonRow - 0.5f, 2, markOff, new Color(0.6f, 0.8f, 1));

        var main = Part(root, "GameMain", 0, 0).AddComponent<GameMain>();
        Set(main, "mapDisplay", map);
        Set(main, "pressureDisplay", gauge);
        Set(main, "mapParams", ScriptableObject.CreateInstance<MapParamsData>());
        Set(main, "popupTextPrefab1", Popup(assets, "PopupPinch"));
        Set(main, "popupTextPrefab2", Popup(assets, "PopupPressure"));
        Set(main, "popupPosTfGood", Part(root, "PopupGood", 8, -12.5f).transform);
        Set(main, "popupPosTfBad", Part(root, "PopupBad", 2, -12.5f).transform);
        Set(main, "popupColorPinch", new Color(0.8f, 0, 0.8f));
        Set(main, "popupColorGood", Color.white);
        Set(main, "popupColorBad", new Color(1, 0.2f, 0.2f));
        Set(main, "buttonRestart", restart.gameObject.AddComponent<Clickable>());
        Set(main, "buttonMark", mark.gameObject.AddComponent<Clickable>());
        Set(main, "buttonMarkSpriteRenderer", mark);
        // markOff is the same sprite object the Mark block starts with.
        Set(main, "btnMarkSprites", new List<Sprite> { markOff, Sprite("mark on") });

        var audio = Part(root, "Audio", 0, 0);
        var sources = new List<AudioSource>();
        // Three sources let at most three sounds overlap.
        for (int i = 0; i < 3; i++) { sources.Add(audio.AddComponent<AudioSource>()); }
        var audioManager = audio.AddComponent<AudioManager>();
        Set(audioManager, "audioSources", sources);
        Set(audioManager, "audioStList", new List<AudioManager.AudioSt>
        {
            new AudioManager.AudioSt { key = "BubbleBurst", clip = new AudioClip { name = "BubbleBurst", length = 0.4f } },
            new AudioManager.AudioSt { key = "GameWin", clip = new AudioClip { name = "GameWin", length = 2 } },
            new AudioManager.AudioSt { key = "GameOver", clip = new AudioClip { name = "GameOver", length = 2 } },
        });

        // The pool's manager gets the same inactive prefab, so its bubbles are copies of this one.
        Set(Part(root, "GameManager2", 0, 0).AddComponent<GameManager2>(), "bubblePrefab", bubble);

        // Activation wakes the whole hierarchy except the inactive prefabs. Start waits for the
        // first Engine.Step.
        root.SetActive(true);
        return main;
    }

    // A pop-up rises one row, keeps its size and fades over its time.
    static PopupText Popup(GameObject parent, string name)
    {
        var popup = Part(parent, name, 0, 0).AddComponent<PopupText>();
        Set(popup, "textMesh", Text(popup.gameObject, "Text", 0, 0, Color.white));
        Set(popup, "moveCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        Set(popup, "scaleCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1)));
        Set(popup, "disapperCurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
        return popup;
    }

    /// <summary>
    /// The width becomes the x scale. Children inherit it through lossyScale, and it sets both the
    /// drawn width and the hit width.
    /// </summary>
    static GameObject Part(GameObject parent, string name, float x, float y, float width = 1)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        part.transform.localPosition = new Vector3(x, y, 0);
        part.transform.localScale = new Vector3(width, 1, 1);
        return part;
    }

    static SpriteRenderer Block(GameObject parent, string name, float x, float y, float width, Sprite sprite, Color color)
    {
        var block = Part(parent, name, x, y, width).AddComponent<SpriteRenderer>();
        block.sprite = sprite;
        block.color = color;
        return block;
    }

    static TextMeshPro Text(GameObject parent, string name, float x, float y, Color color)
    {
        var text = Part(parent, name, x, y).AddComponent<TextMeshPro>();
        text.color = color;
        return text;
    }

    /// <summary>
    /// Each call makes a distinct sprite, and only its name is shown, as the block's label.
    /// </summary>
    static Sprite Sprite(string name) => new Sprite { name = name };

    /// <summary>
    /// GetField finds public and private fields of the runtime type, but not private ones declared
    /// in a base class. A name it cannot find gives null, and the call then throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
