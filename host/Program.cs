// The start: does the Unity player's part for the game. It builds the scene (Scene, MatchScene),
// runs the frame loop in simulated time and delivers input read from standard input, one command a
// line (see the README). Option: --joypads N reports N connected joypads to Input.GetJoystickNames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        static readonly string[] Panels = { "MenuBackground", "LoadPanel", "StartMenu", "SettingsMenu", "SelectSidesMenu", "SelectTeamsMenu", "SelectKitsMenu", "MatchKickOffInfo", "LoadMatch", "GameOnMenu", "GamePaused", "TeamManagementMenu" };

        public static void Main(string[] args)
        {
            int joypads = args.Length == 2 && args[0] == "--joypads" ? int.Parse(args[1]) : 0;
            Start(joypads);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
                }
            }
        }

        /// <summary>
        /// Loads the scene as the Unity player does at start-up, and runs its first frame.
        /// </summary>
        public static void Start(int joypads)
        {
            EngineHost.Reset();
            Input.HostJoystickNames = Enumerable.Range(1, joypads).Select(i => "Joypad " + i).ToArray();
            Scene.Build();
            EngineHost.Frame();
        }

        /// <summary>
        /// Runs one command: wait, call, press, hold, release, axis, touch or show.
        /// </summary>
        public static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait": EngineHost.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "call": Call(words[1], words[2], words.Skip(3).ToArray()); EngineHost.Frame(); break;
                case "press": Input.HostPress(words[1]); EngineHost.Frame(); break;
                case "hold": Input.HostHold(words[1]); break;
                case "release": Input.HostRelease(words[1]); break;
                case "axis": Input.HostSetAxis(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "touch": Touch(words[1], words.Length > 2 ? float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) : 0f); break;
                case "show": Console.Write(Show()); break;
                default: throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// What a UI button or toggle does: calls a public method of a script on the named object,
        /// or of the GameObject itself. A Toggle argument is clicked first, as the UI would.
        /// </summary>
        public static void Call(string objectName, string method, params string[] args)
        {
            GameObject target = Find(objectName);
            foreach (object receiver in target.GetComponents<Component>().Cast<object>().Append(target))
            {
                MethodInfo info = receiver.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (info == null)
                    continue;
                ParameterInfo[] parameters = info.GetParameters();
                object[] values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    GameObject blocker = type == typeof(int) || type == typeof(bool) || type == typeof(string) ? null : Blocker(Find(args[i]));
                    if (blocker != null)
                    {
                        // The click lands on the blocker: nothing is clicked or called.
                        Console.WriteLine("blocked: " + args[i] + " is covered by " + blocker.name);
                        return;
                    }
                    values[i] = Argument(args[i], type);
                }
                info.Invoke(receiver, values);
                return;
            }
            throw new MissingMethodException(objectName, method);
        }

        static object Argument(string text, Type type)
        {
            if (type == typeof(int)) return int.Parse(text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(string)) return text;
            GameObject go = Find(text);
            if (type == typeof(GameObject)) return go;
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                Click(toggle);
            return go.GetComponent(type);
        }

        /// <summary>
        /// The shown click blocker that covers a control: one drawn over it, a later sibling of
        /// the control or of one of its parents, named ...ClickBlocker.
        /// </summary>
        static GameObject Blocker(GameObject control)
        {
            for (Transform t = control.transform; t.parent != null; t = t.parent)
            {
                bool over = false;
                for (int i = 0; i < t.parent.childCount; i++)
                {
                    GameObject sibling = t.parent.GetChild(i).gameObject;
                    if (over && sibling.name.EndsWith("ClickBlocker") && sibling.activeInHierarchy)
                        return sibling;
                    over |= sibling.transform == t;
                }
            }
            return null;
        }

        static void Click(Toggle toggle)
        {
            List<Toggle> group = Scene.ToggleGroups.FirstOrDefault(g => g.Contains(toggle));
            if (group == null)
            {
                toggle.isOn = !toggle.isOn;
                return;
            }
            foreach (Toggle other in group)
                other.isOn = other == toggle;
        }

        /// <summary>
        /// A finger on a touch button for the given seconds (one frame when none).
        /// </summary>
        static void Touch(string name, float seconds)
        {
            GameObject button = Find(name);
            foreach (IPointerDownHandler handler in button.GetComponents<Component>().OfType<IPointerDownHandler>())
                handler.OnPointerDown(new PointerEventData());
            if (seconds > 0) EngineHost.Run(seconds); else EngineHost.Frame();
            foreach (IPointerUpHandler handler in button.GetComponents<Component>().OfType<IPointerUpHandler>())
                handler.OnPointerUp(new PointerEventData());
        }

        /// <summary>
        /// An object of the scene by name, active or not; the first one found.
        /// </summary>
        public static GameObject Find(string name)
        {
            GameObject go = EngineHost.SceneObjects().FirstOrDefault(o => o.name == name);
            if (go == null)
                throw new ArgumentException("no object named " + name);
            return go;
        }

        /// <summary>
        /// The screen as a text: the active panels, the sounds playing, then every active Text with
        /// its path, the shown checkmarks, toggles, images and locked buttons.
        /// </summary>
        public static string Show()
        {
            List<string> lines = new List<string>();
            List<GameObject> active = EngineHost.SceneObjects().Where(o => o.activeInHierarchy).ToList();
            lines.Add("panels: " + string.Join(", ", active.Where(o => Panels.Contains(o.tag)).Select(o => o.name)));
            lines.Add("sounds: " + string.Join(", ", active.SelectMany(o => o.GetComponents<AudioSource>()).Where(s => s.isPlaying).Select(s => s.clip.name)));
            foreach (GameObject go in active)
            {
                string path = Path(go.transform);
                Text text = go.GetComponent<Text>();
                Toggle toggle = go.GetComponent<Toggle>();
                Button button = go.GetComponent<Button>();
                Image image = go.GetComponent<Image>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                    lines.Add(path + ": " + text.text.TrimEnd('\n').Replace("\n", " | "));
                if (go.name == "Checkmark")
                    lines.Add(path + ": [x]");
                if (go.name.EndsWith("ClickBlocker"))
                    lines.Add(path + ": (blocks the clicks on the controls beneath)");
                if (toggle != null)
                    lines.Add(path + ": " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " (locked)"));
                if (button != null && !button.interactable)
                    lines.Add(path + ": (locked)");
                if (image != null && image.sprite != null)
                    lines.Add(path + ": image " + image.sprite.name);
                if (image != null && go.name == "Energy")
                    lines.Add(path + ": " + Mathf.RoundToInt(image.fillAmount * 100) + "%");
            }
            return string.Join("\n", lines) + "\n";
        }

        static string Path(Transform transform)
        {
            return transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;
        }
    }
}
