// The start program: the player's input as typed lines. Each line does what a touch on the screen
// does in the game: a button's click, a handler that a scene's button calls, the joystick, a wait.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one typed line into engine actions and returns the text to print. Most actions call
    /// EngineHost.Frame once after acting, so their effects have run before the next line is read.
    /// </summary>
    public static class Commands
    {
        public const string Help =
            "commands: call Type.Method [args] | click path | toggle path on|off | slider path value | input path text |\n" +
            "          dropdown path index | tap x y | set Type.member value | get Type.member[.member] | wait seconds |\n" +
            "          frames n | menu [path] Type \"Item\" | scene name | screen | log | quit";

        /// <summary>
        /// Index of the first entry of UnityEngine.Debug.Lines not yet printed. Log moves it
        /// forward, so each log line appears once across calls to both Log and Screen.
        /// </summary>
        static int logShown;

        /// <summary>
        /// Takes the first word as the command and the trimmed rest as its argument. An exception
        /// from any command becomes an error line instead of ending the input loop. The result is
        /// empty when a command prints nothing.
        /// </summary>
        public static string Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are comments and give no output.
            if (line.Length == 0 || line.StartsWith("#")) return "";
            // Splits into at most two parts, so spaces stay in the argument: "click Canvas/Panel
            // btn" gives "click" and "Canvas/Panel btn".
            var parts = line.Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            var sb = new StringBuilder();
            try
            {
                switch (parts[0])
                {
                    case "call": sb.Append(Call(arg)); break;
                    case "click": Click(Find(arg)); break;
                    // Only "on" or "true" turns the toggle on; any other word turns it off.
                    case "toggle": { var a = Split2(arg); Find(a.Item1).GetComponent<Toggle>().isOn = a.Item2 == "on" || a.Item2 == "true"; break; }
                    case "slider": { var a = Split2(arg); Find(a.Item1).GetComponent<Slider>().value = F(a.Item2); break; }
                    case "dropdown": { var a = Split2(arg); Find(a.Item1).GetComponent<Dropdown>().value = int.Parse(a.Item2); break; }
                    case "input":
                        {
                            var a = Split2(arg);
                            var field = Find(a.Item1).GetComponent<InputField>();
                            field.text = a.Item2;
                            // Setting text does not fire onEndEdit, so it is invoked here to run
                            // the handlers that a finished edit would run.
                            field.onEndEdit.Invoke(a.Item2);
                            break;
                        }
                    case "tap": { var a = arg.Split(' '); Tap(new Vector2(F(a[0]), F(a[1]))); break; }
                    case "set": { var a = Split2(arg); Set(a.Item1, a.Item2); break; }
                    case "get": sb.AppendLine(Show(Get(arg))); break;
                    case "wait": EngineHost.Run(F(arg)); break;
                    // Steps the engine n times; zero or a negative count steps none.
                    case "frames": for (int i = int.Parse(arg); i > 0; i--) EngineHost.Frame(); break;
                    case "menu": sb.Append(Menu(arg)); break;
                    // Unity completes a LoadScene at the next frame, so one frame is stepped
                    // before the next command.
                    case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(arg); EngineHost.Frame(); break;
                    case "screen": sb.Append(Screen()); break;
                    case "log": sb.Append(Log()); break;
                    default: sb.AppendLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps a called method's exception in TargetInvocationException;
                // unwrapping it reports the game's own exception type and message.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                sb.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits at the last space, so the path may hold spaces but the value may not. "Panel/Name
        /// field Bob" gives ("Panel/Name field", "Bob"). With no space, the whole string is the
        /// path and the value is empty.
        /// </summary>
        static (string, string) Split2(string s)
        {
            int i = s.LastIndexOf(' ');
            return i < 0 ? (s, "") : (s.Substring(0, i), s.Substring(i + 1));
        }

        /// <summary>
        /// Invariant culture, so "0.5" reads as one half under any machine locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        #region finding

        /// <summary>A game or engine type by its short or full name.</summary>
        public static Type FindType(string name)
        {
            // The Game assembly is searched before the engine's, so a game type shadows an engine
            // type of the same name. Within each assembly an exact full name beats a short one,
            // and the first short-name match wins.
            foreach (var asm in new[] { Assembly.Load("Game"), typeof(GameObject).Assembly })
            {
                var t = asm.GetTypes().FirstOrDefault(x => x.FullName == name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + name);
        }

        /// <summary>The scene's component of a type: an active one first, else an inactive one; for a plain class, its shared instance.</summary>
        public static object Instance(Type t)
        {
            // A non-component type is reached through a public static property named instance;
            // without one the result is null.
            if (!typeof(Component).IsAssignableFrom(t))
                return t.GetProperty("instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            // FindObjectOfType skips inactive objects, so the Scene.All search supplies an
            // inactive component when no active one exists.
            return UnityEngine.Object.FindObjectOfType(t)
                ?? Scene.All().SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(t.IsInstanceOfType);
        }

        /// <summary>An object by its path from the scene's root ("Canvas/PanelMenu/btnNew"), or by its name.</summary>
        public static GameObject Find(string path)
        {
            // Three passes in order: an active object with exactly this path; an active one whose
            // path ends with "/"+path or whose name equals it; then any object by exact or
            // trailing path. "btnNew" finds an active "Canvas/PanelMenu/btnNew" in the second
            // pass.
            var all = Scene.All().ToList();
            var go = all.FirstOrDefault(g => Path(g) == path && g.activeInHierarchy)
                ?? all.FirstOrDefault(g => (Path(g).EndsWith("/" + path) || g.name == path) && g.activeInHierarchy)
                ?? all.FirstOrDefault(g => Path(g) == path || Path(g).EndsWith("/" + path));
            if (go == null) throw new ArgumentException("no object " + path);
            return go;
        }

        /// <summary>
        /// Recurses up the parents, so a root object's path is its bare name.
        /// </summary>
        public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        #endregion

        #region actions

        /// <summary>A tap on an object: every click handler on it runs, as the event system would.</summary>
        public static void Click(GameObject go)
        {
            // A hidden object is refused, as a player cannot touch what is not on screen.
            if (!go.activeInHierarchy) throw new InvalidOperationException(Path(go) + " is not on the screen");
            // Only handlers on this object are called, none on its parents. Each gets one event
            // built without an event system.
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(null));
            EngineHost.Frame();
        }

        /// <summary>A touch on the screen: the press reaches the HUD's tap layer while it shows, as the event system sends it.</summary>
        public static void Tap(Vector2 point)
        {
            EngineHost.Tap(point);
            // The tap layer gets the press only while it is active and enabled.
            if (Scene.TapLayer != null && Scene.TapLayer.isActiveAndEnabled)
                Scene.TapLayer.OnPointerDown(new PointerEventData(null) { position = point });
            EngineHost.Frame();
        }

        static string Call(string arg)
        {
            // The first token is Type.Method or path.Method; the rest are arguments, with double
            // quotes grouping words that contain spaces.
            var words = Tokens(arg);
            string target = words[0];
            int dot = target.LastIndexOf('.');
            string name = target.Substring(dot + 1);
            // "call MyPlayer.instance.UseItem ..." calls on the object a path reads.
            object owner = null;
            Type t;
            // If the text before the last dot names no type, it is read as a Get path. The method
            // is then looked up on the runtime type of the value found.
            try { t = FindType(target.Substring(0, dot)); }
            catch (ArgumentException) { owner = Get(target.Substring(0, dot)); t = owner.GetType(); }
            var args = words.Skip(1).ToArray();
            // An overload is kept when the argument count lies between its required and total
            // parameter counts, sorted fewest parameters first. With one argument, M(int) and
            // M(string, bool = false) both qualify, and M(int) is tried first.
            var candidates = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Where(x => x.Name == name && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
                .OrderBy(x => x.GetParameters().Length).ToList();
            if (candidates.Count == 0) throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
            // Of several overloads, the first whose parameters read the arguments.
            MethodInfo m = null;
            object[] values = null;
            foreach (var c in candidates)
            {
                // Parameters beyond the given arguments take their declared defaults.
                try { values = c.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception) when (c != candidates[candidates.Count - 1]) { continue; }
                m = c;
                break;
            }
            // Static methods get no target. Otherwise the object read from the path is used, else
            // the scene's instance of the type.
            object self = m.IsStatic ? null : owner ?? Instance(t) ?? throw new ArgumentException("no " + t.Name + " in the scene");
            object result = m.Invoke(self, values);
            // Calling an iterator method only creates the enumerator, so it is started as a
            // coroutine on the target to make its body run.
            if (result is IEnumerator e && self is MonoBehaviour mb) mb.StartCoroutine(e);
            EngineHost.Frame();
            // Void methods and coroutines print nothing; other results print through Show plus a
            // newline.
            return m.ReturnType == typeof(void) || result is IEnumerator ? "" : Show(result) + "\n";
        }

        /// <summary>
        /// An entry of a component's context menu, as the editor runs it: `menu Type "Item name"` on the scene's
        /// component of that type, or `menu path Type "Item name"` on the one on that object.
        /// </summary>
        static string Menu(string arg)
        {
            var words = Tokens(arg);
            // Tokens are either path, type, item or just type, item. The type is second to last
            // and the item last, so a quoted item name with spaces stays one token.
            Type t = FindType(words[words.Length - 2]);
            object self = words.Length > 2 ? Find(words[0]).GetComponent(t) : Instance(t);
            var m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.GetCustomAttribute<ContextMenu>()?.menuItem == words[words.Length - 1])
                ?? throw new ArgumentException("no menu entry " + words[words.Length - 1] + " on " + t.Name);
            // With a path, GetComponent gives null when the object lacks the type; that case is
            // reported here.
            if (self == null) throw new ArgumentException("no " + t.Name + " in the scene");
            object result = m.Invoke(self, null);
            if (result is IEnumerator e && self is MonoBehaviour mb) mb.StartCoroutine(e);
            EngineHost.Frame();
            return "";
        }

        /// <summary>
        /// Splits on spaces outside double quotes and drops the quotes. Runs of spaces give no
        /// empty tokens: Foo "Open All" gives [Foo, Open All].
        /// </summary>
        static string[] Tokens(string s)
        {
            var list = new System.Collections.Generic.List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in s)
            {
                if (c == '"') { quoted = !quoted; continue; }
                if (c == ' ' && !quoted) { if (sb.Length > 0) { list.Add(sb.ToString()); sb.Clear(); } continue; }
                sb.Append(c);
            }
            if (sb.Length > 0) list.Add(sb.ToString());
            return list.ToArray();
        }

        public static object Parse(string s, Type t)
        {
            // The word null gives null for any parameter type.
            if (s == "null") return null;
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s);
            if (t == typeof(long)) return long.Parse(s);
            if (t == typeof(float)) return F(s);
            // Booleans accept true, on or 1; any other text is false rather than an error.
            if (t == typeof(bool)) return s == "true" || s == "on" || s == "1";
            // Enums accept a number or a case-insensitive member name.
            if (t.IsEnum) return int.TryParse(s, out int n) ? Enum.ToObject(t, n) : Enum.Parse(t, s, true);
            // Vector parts are separated by commas without spaces, since spaces separate
            // arguments: 1,2.5 gives (1, 2.5).
            if (t == typeof(Vector2)) { var a = s.Split(','); return new Vector2(F(a[0]), F(a[1])); }
            if (t == typeof(Vector3)) { var a = s.Split(','); return new Vector3(F(a[0]), F(a[1]), F(a[2])); }
            if (t == typeof(GameObject)) return Find(s);
            // A null result from GetTemplate is reported as an unknown item.
            if (t == typeof(ItemTemplate)) return ParseObjects.instance.items.GetTemplate(s) ?? throw new ArgumentException("no item " + s);
            // A leading @ takes the component from the object at that path; otherwise the word is
            // a type name and the scene's instance of it is used.
            if (typeof(Component).IsAssignableFrom(t)) return s.StartsWith("@") ? Find(s.Substring(1)).GetComponent(t) : Instance(FindType(s));
            // Any other type is read as a Get path and accepted only if the value found has that
            // type.
            var res = Get(s);
            if (t.IsInstanceOfType(res)) return res;
            throw new ArgumentException("can't read '" + s + "' as " + t.Name);
        }

        /// <summary>Reads Type.member.member..., starting from the scene's object of that type, a static member, or an object by name.</summary>
        public static object Get(string path)
        {
            // Finds the longest dotted prefix that names a type, leaving at least one member after
            // it. For Player.stats.hp it tries Player.stats, then Player.
            var names = path.Split('.');
            int i = names.Length - 1;
            Type t = null;
            for (; i > 0; i--)
            {
                try { t = FindType(string.Join(".", names.Take(i))); break; } catch (ArgumentException) { }
            }
            object cur = null; Type curType = t;
            bool first = true;
            // With no type prefix, the first word is a scene object and the walk starts on its
            // members.
            if (t == null)
            {
                // Else an object of the scene by its path or name.
                cur = Find(names[0]); curType = typeof(GameObject); first = false; i = 1;
            }
            foreach (var n in names.Skip(i))
            {
                // A first member that is static is read without an object; otherwise the walk
                // starts from the scene's instance of the type.
                if (first && !HasStatic(t, n)) cur = Instance(t);
                first = false;
                // A numeric step indexes a list, so items.0 gives the first element, and its
                // runtime type drives the next step.
                if (int.TryParse(n, out int idx)) { cur = ((IList)cur)[idx]; curType = cur?.GetType(); continue; }
                var (val, vt) = Member(cur, curType, n);
                // The value's runtime type is preferred, so members of a subclass are found; a
                // null value keeps the declared type.
                cur = val; curType = val?.GetType() ?? vt;
            }
            return cur;
        }

        static bool HasStatic(Type t, string n) =>
            t.GetMember(n, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).Length > 0;

        static (object, Type) Member(object obj, Type t, string n)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            // Climbs from the type through its base types, checking a property, then a field, then
            // a parameterless method declared at each level. Private members of base classes are
            // found this way; indexers are skipped.
            for (Type x = t; x != null; x = x.BaseType)
            {
                var p = x.GetProperty(n, all | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return (p.GetValue(obj), p.PropertyType);
                var f = x.GetField(n, all | BindingFlags.DeclaredOnly);
                if (f != null) return (f.GetValue(obj), f.FieldType);
                var m = x.GetMethod(n, all | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return (m.Invoke(obj, null), m.ReturnType);
            }
            throw new ArgumentException("no member " + n + " on " + t?.Name);
        }

        static void Set(string path, string value)
        {
            int dot = path.LastIndexOf('.');
            // A path with two or more dots reads the owner through Get. A plain Type.member uses
            // the type and its scene instance.
            object owner = dot > 0 && path.Substring(0, dot).Contains('.') ? Get(path.Substring(0, dot)) : null;
            Type t = owner?.GetType() ?? FindType(path.Substring(0, dot));
            owner ??= Instance(t);
            string n = path.Substring(dot + 1);
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            // A property wins over a field of the same name; Parse converts the text to the
            // member's type.
            var p = t.GetProperty(n, all);
            if (p != null) { p.SetValue(owner, Parse(value, p.PropertyType)); return; }
            var f = t.GetField(n, all) ?? throw new ArgumentException("no member " + n + " on " + t.Name);
            f.SetValue(owner, Parse(value, f.FieldType));
        }

        public static string Show(object o)
        {
            if (o == null) return "null";
            if (o is string s) return s;
            // Collections print as bracketed lists, recursively. Transform enumerates its
            // children, so it is excluded and prints as a single object.
            if (o is IEnumerable e && !(o is Transform)) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        #endregion

        #region output

        /// <summary>What the screen shows: each active text with its place, then the log since the last print.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            // Lists each enabled, non-empty Text under an active object with its path, then each
            // interactable button or toggle with its state, then the unprinted log lines.
            foreach (var t in Scene.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()))
                if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("[" + Path(t.gameObject) + "] " + t.text);
            foreach (var s in Scene.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Selectable>()))
                if (s.interactable && (s is Button || s is Toggle)) sb.AppendLine("(" + (s is Toggle t ? "toggle " + (t.isOn ? "on" : "off") : "button") + ") " + Path(s.gameObject));
            sb.Append(Log());
            return sb.ToString();
        }

        static string Log()
        {
            var sb = new StringBuilder();
            lock (UnityEngine.Debug.Lines)
            {
                // Prints only entries added since the last call, moving logShown past each one.
                for (; logShown < UnityEngine.Debug.Lines.Count; logShown++) sb.AppendLine("log: " + UnityEngine.Debug.Lines[logShown]);
            }
            return sb.ToString();
        }

        #endregion
    }
}
