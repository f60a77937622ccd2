// Stand-in for the Unity engine's own work: Awake/Start/Update and coroutines, Instantiate's clone,
// the pointer and its OnMouse messages, the frame step, the text screen (renderer stand-in) and the
// speaker's output (device stand-in). The start and the tests call its public members; the game's
// scripts never do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double now;
        internal static readonly bool[] down = new bool[3], up = new bool[3];
        static readonly List<(IEnumerator routine, double resumeAt)> coroutines = new List<(IEnumerator, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly string[] mouseMessages = { "OnMouseEnter", "OnMouseOver", "OnMouseExit", "OnMouseUpAsButton" };
        static Vector2 pointer;
        static GameObject hover, pressed;

        // Where the speaker prints.
        public static TextWriter Out = Console.Out;

        // A new scene: every object, coroutine and the clock are dropped.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            now = 0;
            Time.time = 0;
            hover = pressed = null;
        }

        public static void Step(float deltaTime)
        {
            now += deltaTime;
            Time.time = (float)now;
            Time.deltaTime = deltaTime;
            Pointer();
            var live = Live();
            foreach (var c in live.Where(c => !c.started && c.gameObject.activeInHierarchy))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (var c in live.Where(c => c.gameObject.activeInHierarchy)) { Send(c, "Update"); }
            foreach (var co in coroutines.Where(co => now >= co.resumeAt).ToList())
            {
                coroutines.Remove(co);
                Resume(co.routine);
            }
            Array.Clear(down);
            Array.Clear(up);
        }

        static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        public static void MovePointer(Vector2 worldPoint) => pointer = worldPoint;
        public static void Press(int button) => down[button] = true;
        public static void Release(int button) => up[button] = true;

        // The object whose hit area (a unit box around its world position, scaled by its world scale)
        // holds the point, among those that take mouse messages.
        public static GameObject ObjectAt(Vector2 point) => objects.LastOrDefault(o =>
            o.activeInHierarchy && o.components.Any(c => mouseMessages.Any(m => Method(c.GetType(), m) != null)) &&
            Math.Abs(point.x - o.transform.position.x) <= o.transform.lossyScale.x / 2 &&
            Math.Abs(point.y - o.transform.position.y) <= o.transform.lossyScale.y / 2);

        static void Pointer()
        {
            var over = ObjectAt(pointer);
            if (over != hover)
            {
                if (hover != null) { SendAll(hover, "OnMouseExit"); }
                hover = over;
                if (over != null) { SendAll(over, "OnMouseEnter"); }
            }
            if (down[0]) { pressed = over; }
            if (over != null)
            {
                SendAll(over, "OnMouseOver");
                if (up[0] && pressed == over) { SendAll(over, "OnMouseUpAsButton"); }
            }
            if (up[0]) { pressed = null; }
        }

        static MethodInfo Method(Type type, string message)
        {
            if (!methods.TryGetValue((type, message), out var method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                methods[(type, message)] = method;
            }
            return method;
        }

        // Messages are the scripts' own methods, found by name.
        static void Send(Component c, string message) =>
            Method(c.GetType(), message)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);

        static void SendAll(GameObject go, string message)
        {
            foreach (var c in go.components.ToList()) { Send(c, message); }
        }

        // Awake once per component, when it is first active in the hierarchy.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) { return; }
            foreach (var c in go.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (var child in go.transform.children.ToList()) { Wake(child.gameObject); }
        }

        internal static void StartCoroutine(IEnumerator routine) => Resume(routine);

        static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((routine, now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
            }
        }

        // Clones the object with its children and components; a field that pointed into the original's
        // hierarchy points at the clone's matching part. Fields are copied as Unity serializes them:
        // public or [SerializeField], delegates left out.
        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
            {
                if (from is Component && from is not Transform) { CopyFields(from, to, map); }
            }
            copy.activeSelf = source.activeSelf;
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The root stays inactive until its fields are set, so no Awake sees them empty.
            var copy = new GameObject(source.name) { activeSelf = parent != null && source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                copy.transform.parent = parent;
                parent.children.Add(copy.transform);
            }
            foreach (var c in source.components) { map[c] = copy.Attach(c.GetType()); }
            foreach (var child in source.transform.children) { CopyTree(child.gameObject, copy.transform, map); }
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        var value = field.GetValue(from);
                        field.SetValue(to, value is Object o && map.TryGetValue(o, out var part) ? part : value);
                    }
                }
            }
        }

        // The text screen: one row per world unit from the view's top, four characters per world unit
        // from its left. A sprite is a block as wide as its world x scale, in its colour, with its
        // name in it; a text is written centred on its position over what lies below. Alpha is not drawn.
        public static string Draw(Rect view)
        {
            int rows = (int)view.height, width = (int)view.width * 4;
            var cells = new (char ch, Color? fg, Color? bg)[rows, width];
            void Put(Vector3 at, string text, Color fg, Color? bg)
            {
                int row = (int)Math.Floor(view.y - at.y);
                int start = (int)Math.Floor((at.x - view.x) * 4 - text.Length / 2.0 + 0.5);
                for (int i = 0; i < text.Length; i++)
                {
                    if (row >= 0 && row < rows && start + i >= 0 && start + i < width)
                    {
                        cells[row, start + i] = (text[i], fg, bg ?? cells[row, start + i].bg);
                    }
                }
            }
            var live = Live();
            foreach (var s in live.OfType<SpriteRenderer>().Where(s => s.sprite))
            {
                int span = (int)Math.Round(s.transform.lossyScale.x * 4);
                var label = s.sprite.name ?? "";
                label = label.Length > span ? label.Substring(0, span) : label.PadLeft((span + label.Length) / 2).PadRight(span);
                Put(s.transform.position, label, Color.black, s.color);
            }
            foreach (var t in live.OfType<TextMeshPro>()) { Put(t.transform.position, t.text ?? "", t.color, null); }

            var screen = new StringBuilder("   ");
            for (int c = 0; c < width / 4; c++) { screen.Append($"{c,3} "); }
            for (int r = 0; r < rows; r++)
            {
                screen.Append($"\n{r,2} ");
                (Color? fg, Color? bg) last = (null, null);
                for (int i = 0; i < width; i++)
                {
                    var cell = cells[r, i];
                    if ((cell.fg, cell.bg) != last)
                    {
                        screen.Append("\u001b[0m").Append(Ansi(38, cell.fg)).Append(Ansi(48, cell.bg));
                        last = (cell.fg, cell.bg);
                    }
                    screen.Append(cell.ch == '\0' ? ' ' : cell.ch);
                }
                screen.Append("\u001b[0m");
            }
            return screen.Append('\n').ToString();
        }

        static string Ansi(int layer, Color? c) => c is Color k ? $"\u001b[{layer};2;{(int)(k.r * 255)};{(int)(k.g * 255)};{(int)(k.b * 255)}m" : "";
    }
}
