// The host's commands: load, frames, wait, send, touch, untouch, key, show, tree, point, prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Turns one text line at a time into engine actions: advancing frames, faking input, sending
    /// messages or printing state. Every result and error goes to the output callback.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// This fixed step is passed to Engine.Frame for every frame the shell advances.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        readonly Action<string> output;

        public Shell(Action<string> output)
        {
            this.output = output;
            // The engine shares the same output, so its messages and the shell's appear in one
            // stream.
            Engine.Output = output;
        }

        /// <summary>Registers the scenes and prefabs and loads 00Title.</summary>
        public void Start()
        {
            Scenes.Register();
            // Going through Execute means a failing title load is printed as an error instead of
            // thrown.
            Execute("load 00Title");
        }

        public void Execute(string line)
        {
            // Everything after '#' is dropped, so a blank or comment-only line produces no words
            // and does nothing.
            int hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            // Splitting with a null separator breaks on any whitespace, and RemoveEmptyEntries
            // collapses runs of spaces.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // Any exception, such as a missing argument's index error or a parse failure, is
            // printed and the shell carries on. Reflection wrappers are unwrapped so the inner
            // exception is what gets reported.
            try { Run(words); }
            catch (Exception e) { output("error: " + (e is TargetInvocationException t ? t.InnerException : e)); }
        }

        void Run(string[] w)
        {
            switch (w[0])
            {
                case "load":
                    // A number is taken as a build index and anything else as a scene name, so
                    // `load 1` and `load 01MainGame` reach the same registered scene.
                    int index = int.TryParse(w[1], out int i) ? i : Engine.SceneIndex(w[1]);
                    Engine.LoadLevel(index);
                    // One frame is run after the load so the new scene's objects are live before
                    // "loaded" is reported.
                    Engine.Frame(FrameTime);
                    output("loaded " + w[1]);
                    break;
                case "frames":
                    // `frames 0` runs no frames and just reports the current frame count.
                    int n = int.Parse(w[1]);
                    for (int k = 0; k < n; k++) Engine.Frame(FrameTime);
                    output("frame " + Time.frameCount);
                    break;
                case "wait":
                    // Parsing uses the invariant culture, so the decimal point is always '.'. The
                    // 0.0001 margin lets the loop stop once time is within rounding of the target.
                    float until = Time.unscaledTime + float.Parse(w[1], CultureInfo.InvariantCulture);
                    while (Time.unscaledTime < until - 0.0001f) Engine.Frame(FrameTime);
                    output("frame " + Time.frameCount);
                    break;
                case "send":
                    // The target must be active. Words after the method name are rejoined with
                    // single spaces into one argument, so `send X M a  b` passes "a b".
                    Send(Find(w[1], true), w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null);
                    break;
                case "touch":
                    Input.SetTouch(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
                    output("touch " + w[1] + " " + w[2]);
                    break;
                case "untouch":
                    Input.ReleaseTouch();
                    output("untouch");
                    break;
                case "key":
                    // The key name is parsed case-insensitively, so `key escape` gives
                    // KeyCode.Escape.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    output("key " + w[1]);
                    break;
                case "show":
                    output(Describe(Find(w[1], false)));
                    break;
                case "tree":
                    StringBuilder sb = new StringBuilder();
                    // With an argument, the tree starts at that object, which may be inactive;
                    // without one, every root is printed.
                    if (w.Length > 1) Tree(Find(w[1], false).transform, 0, sb);
                    else foreach (GameObject go in Engine.Roots()) Tree(go.transform, 0, sb);
                    output(sb.ToString().TrimEnd());
                    break;
                case "point":
                    // This uses the camera tagged MainCamera and rounds the screen position to
                    // whole pixels, e.g. "412 233".
                    Vector3 p = Camera.main.WorldToScreenPoint(Find(w[1], false).transform.position);
                    output(string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x, p.y));
                    break;
                case "prefs":
                    foreach (KeyValuePair<string, string> kv in PlayerPrefs.All()) output(kv.Key + " = " + kv.Value);
                    break;
                default:
                    output("unknown command: " + w[0]);
                    break;
            }
        }

        /// <summary>A name, a name without its "(Clone)", or a path a/b/c, with [N] for the Nth active match; active objects first.</summary>
        public static GameObject Find(string spec, bool mustBeActive)
        {
            GameObject found = null;
            // A trailing [N] is split off, so "Button[2]" gives the name "Button" and nth 2.
            // Because bracket must be above zero, a spec of just "[2]" is treated as a plain name.
            int nth = 1, bracket = spec.EndsWith("]") ? spec.LastIndexOf('[') : -1;
            // With [0] or a negative N, the countdown below never reaches zero, so no active
            // object is returned.
            if (bracket > 0) nth = int.Parse(spec.Substring(bracket + 1, spec.Length - bracket - 2));
            string[] parts = (bracket > 0 ? spec.Substring(0, bracket) : spec).Split('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                // The last path part must match the object itself; the earlier parts are checked
                // against its ancestors.
                if (!Matches(go, parts[parts.Length - 1])) continue;
                Transform t = go.transform;
                bool ok = true;
                // Climbs one parent per remaining part, so "a/b/c" needs c's parent to match b and
                // b's parent to match a. Nothing above a is checked, so the path does not have to
                // start at a root.
                for (int k = parts.Length - 2; k >= 0 && ok; k--) { t = t.parent; ok = t != null && Matches(t.gameObject, parts[k]); }
                if (!ok) continue;
                // Active matches count down in Engine.AllObjects order, and the Nth one is
                // returned at once.
                if (go.activeInHierarchy && --nth == 0) return go;
                // Only the first inactive match is kept as a fallback; N is not applied to
                // inactive matches.
                if (found == null && !go.activeInHierarchy) found = go;
            }
            // If fewer than N active matches exist and no inactive match does, the error reads "no
            // object" even though some matches were seen.
            if (found == null) throw new ArgumentException("no object " + spec);
            if (mustBeActive) throw new ArgumentException(spec + " is not active");
            return found;
        }

        /// <summary>
        /// The suffix is "(Clone)" with no space, as Unity names instantiated copies.
        /// </summary>
        static bool Matches(GameObject go, string name) { return go.name == name || go.name == name + "(Clone)"; }

        void Send(GameObject target, string method, string arg)
        {
            // With no argument, SendMessage is called with a null value.
            object value = null;
            if (arg != null)
            {
                // The parameter type decides how the argument is read. The order is an '@'
                // reference, string, Vector2 "x,y", bool (also any literal true or false), float,
                // then guesses of int, float and raw string. For example, with no matching method
                // "3" becomes int 3 and "2.5" becomes float 2.5.
                Type type = ParameterType(target, method);
                if (arg.StartsWith("@"))
                {
                    GameObject other = Find(arg.Substring(1), false);
                    // "@Name" passes that object's Transform, its component of the parameter's
                    // type, or the GameObject itself when the type is unknown or not a component.
                    value = type == typeof(Transform) ? other.transform
                        : type != null && typeof(Component).IsAssignableFrom(type) ? (object)other.GetComponent(type) : other;
                }
                else if (type == typeof(string)) value = arg;
                else if (type == typeof(Vector2))
                {
                    // "1.5,2" gives (1.5, 2). An argument without a comma throws, and Execute
                    // reports it.
                    string[] xy = arg.Split(',');
                    value = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                }
                else if (type == typeof(bool) || arg == "true" || arg == "false") value = bool.Parse(arg);
                else if (type == typeof(float) && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) value = f;
                else if (int.TryParse(arg, out int n)) value = n;
                else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float g)) value = g;
                else value = arg;
            }
            target.SendMessage(method, value, SendMessageOptions.RequireReceiver);
            output("sent " + method + " to " + target.name);
        }

        /// <summary>
        /// Checks every MonoBehaviour and each class up its base chain, including non-public
        /// methods, and returns the first one-parameter method with the given name. Null means none
        /// was found, which leaves Send to guess the type.
        /// </summary>
        static Type ParameterType(GameObject target, string method)
        {
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                for (Type t = mb.GetType(); t != null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == method && m.GetParameters().Length == 1) return m.GetParameters()[0].ParameterType;
            return null;
        }

        /// <summary>
        /// A UILabel is preferred over a TextMesh; null means the object has neither.
        /// </summary>
        static string Text(GameObject go)
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) return label.text;
            TextMesh mesh = go.GetComponent<TextMesh>();
            return mesh != null ? mesh.text : null;
        }

        /// <summary>
        /// Position is reported in world space but scale is local. Newlines in the text are escaped
        /// so the description stays on one line.
        /// </summary>
        public static string Describe(GameObject go)
        {
            Transform t = go.transform;
            string s = go.name + (go.activeInHierarchy ? " active" : " inactive")
                + " position " + t.position + " scale " + t.localScale;
            string text = Text(go);
            return text != null ? s + " text \"" + text.Replace("\n", "\\n") + "\"" : s;
        }

        /// <summary>
        /// Indents two spaces per level and marks only objects whose own active flag is off, so
        /// children of an inactive parent are not marked.
        /// </summary>
        static void Tree(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
            string text = Text(t.gameObject);
            if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            sb.Append('\n');
            foreach (Transform child in t) Tree(child, depth + 1, sb);
        }
    }
}
