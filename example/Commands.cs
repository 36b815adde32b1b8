/*
 * Turns one typed line into simulated input against the running scenes and prints what a player
 * would see. Run splits the line into words and picks a command by the first word. The UI commands
 * all start from Look, which walks the registered screens into a fresh Seen snapshot of printable
 * lines, reachable buttons and visible objects. Walk and Describe fill that snapshot, and Matches
 * and LabelOf decide labels, so a label Show prints after "tap:" is one Tap finds again. Nothing
 * is cached between commands, so each snapshot reflects the frames run by the command before it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TeltaNix.Shooting.Character;
using TeltaNix.Shooting.Weapon;
using TeltaNix.UI;
using static System.FormattableString;

namespace Example
{
    /// <summary>
    /// A player's typed commands. Each acts, then runs one frame (so Input edges register),
    /// except `wait` (runs S seconds of frames), `drag` (runs its own frames) and `show` (none).
    /// What they print goes to Console.Out, with the log.
    /// </summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            // A null separator array splits on any whitespace and empty entries are dropped, so "
            // tap   PLAY " gives ["tap", "PLAY"] and a blank line gives no words.
            var words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }

            // Declared before the switch so the out arguments in the when guards can assign them;
            // a guard that fails to parse falls through to the unknown-command message.
            float a, b;
            switch (words[0])
            {
                case "tap" when words.Length >= 2:
                    // The label is rejoined with single spaces, so a label containing runs of
                    // spaces never matches as typed.
                    Tap(string.Join(" ", words.Skip(1)));
                    return;
                // The last two words are the coordinates and everything between them is the label:
                // "drag Big Flag 100 600" gives label "Big Flag", a 100 and b 600.
                case "drag" when words.Length >= 4 && Number(words[words.Length - 2], out a) && Number(words[words.Length - 1], out b):
                    Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), a, b);
                    return;
                case "axis" when words.Length == 3 && Number(words[2], out a):
                    Input.SetAxis(words[1], a);
                    EngineHost.Frame();
                    return;
                case "press" when words.Length == 2:
                    Input.SetButton(words[1], true);
                    EngineHost.Frame();
                    return;
                case "release" when words.Length == 2:
                    Input.SetButton(words[1], false);
                    EngineHost.Frame();
                    return;
                case "wait" when words.Length == 2 && Number(words[1], out a):
                    EngineHost.Run(a);
                    return;
                case "show" when words.Length == 1:
                    Show();
                    return;
            }
            // Reached by an unknown word and also by a known word whose guard fails, such as
            // "wait" with no number or "axis" with only two words.
            System.Console.WriteLine("unknown command: " + line.Trim()
                + " (commands: tap LABEL, drag LABEL X1 X2, axis NAME V, press NAME, release NAME, wait S, show)");
        }

        private static bool Number(string word, out float value)
        {
            // InvariantCulture makes "0.5" parse the same under every machine locale;
            // NumberStyles.Float allows a sign, a decimal point and an exponent, but not thousands
            // separators.
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static void Tap(string label)
        {
            var seen = Look();
            // All matches are kept so the message can tell a present but disabled button apart
            // from no button at all.
            var found = seen.buttons.Where(button => Matches(button, label)).ToList();
            // When several buttons share a label, the first interactable one in walk order wins.
            var button = found.FirstOrDefault(b => b.interactable);
            if (button == null)
            {
                System.Console.WriteLine(found.Count > 0 ? "'" + label + "' can't be tapped now" : "no button '" + label + "' on the screen");
                return;
            }
            // Calls the listeners directly rather than sending pointer events, then runs one frame
            // so their effects show up.
            button.onClick.Invoke();
            EngineHost.Frame();
        }

        /// <summary>
        /// Mouse down at x1, four moves, up at x2, one frame each, at mid height; the object's
        /// drag handlers get the same positions.
        /// </summary>
        private static void Drag(string label, float x1, float x2)
        {
            var seen = Look();
            // An exact object name is tried first, among everything Walk marked visible; failing
            // that, a button matched by name or text is dragged through its GameObject.
            var target = seen.objects.FirstOrDefault(o => o.name == label)
                ?? seen.buttons.Where(button => Matches(button, label)).Select(button => button.gameObject).FirstOrDefault();
            if (target == null)
            {
                System.Console.WriteLine("nothing named '" + label + "' on the screen to drag");
                return;
            }

            // GetComponentsInChildren includes the target itself; the filter keeps only components
            // on the target, so handlers on its children get no events.
            var handlers = target.GetComponentsInChildren<MonoBehaviour>().Where(handler => handler.gameObject == target).ToList();
            // Half the screen height, so only x changes during the drag.
            float y = Screen.height / 2f;
            const int steps = 5;
            for (int i = 0; i <= steps; i++)
            {
                // With five steps the loop runs six times: for x1 100 and x2 600, x is 100, 200,
                // 300, 400, 500, 600. At i 0 the button goes down and the drag begins; at i 1 to 5
                // it moves.
                float x = x1 + (x2 - x1) * i / steps;
                // The mouse position is set as well as the event data, so code that polls the
                // mouse sees the same point the drag handlers get.
                Input.mousePosition = new Vector3(x, y, 0);
                var data = new PointerEventData { position = new Vector2(x, y) };
                if (i == 0)
                {
                    Input.SetMouseButton(0, true);
                    foreach (var handler in handlers.OfType<IBeginDragHandler>())
                    {
                        handler.OnBeginDrag(data);
                    }
                }
                else
                {
                    foreach (var handler in handlers.OfType<IDragHandler>())
                    {
                        handler.OnDrag(data);
                    }
                }
                // One frame per position, so the press registers as a fresh edge on the first
                // frame.
                EngineHost.Frame();
            }
            // Released only after the last move, and a final frame lets the release register, so
            // the whole drag runs seven frames.
            Input.SetMouseButton(0, false);
            EngineHost.Frame();
        }

        private static bool Matches(Button button, string label)
        {
            // A button matches by its own object name or by the text of any active Text under it,
            // such as the child label Make.Button creates.
            return button.name == label || button.GetComponentsInChildren<Text>().Any(text => text.text == label);
        }

        /// <summary>
        /// The label that taps a button: its object's name, or for a prefab's clone its first text.
        /// </summary>
        private static string LabelOf(Button button)
        {
            // Instantiate appends "(Clone)" to a copy's name, so cloned buttons such as stage
            // buttons would all share one name; their text is used instead.
            if (!button.name.EndsWith("(Clone)"))
            {
                return button.name;
            }
            var text = button.GetComponentsInChildren<Text>().FirstOrDefault(t => t.text != "");
            // A clone with no nonempty text falls back to its name so it still has a label.
            return text != null ? text.text : button.name;
        }

        /// <summary>
        /// One snapshot: lines are what Show prints, buttons are the tap candidates in walk order,
        /// objects are the drag candidates.
        /// </summary>
        private class Seen
        {
            public readonly List<string> lines = new List<string>();
            public readonly List<Button> buttons = new List<Button>();
            public readonly List<GameObject> objects = new List<GameObject>();
        }

        /// <summary>
        /// What can be seen: the enabled canvases, active in hierarchy, whose CanvasGroup alphas
        /// multiply to above 0 (the LoadingCanvas first); in a stage list only the page in view.
        /// </summary>
        private static Seen Look()
        {
            var seen = new Seen();
            var screens = new List<GameObject>();
            // The loading canvas is kept outside Make.Screens, so it is added here first and
            // prints above the scene's canvases.
            if (LoadingCanvas.IsInstanceExists)
            {
                screens.Add(LoadingCanvas.instance.gameObject);
            }
            // Null entries are skipped, and a destroyed object compares equal to null in Unity.
            screens.AddRange(Make.Screens.Where(screen => screen != null));

            foreach (var screen in screens)
            {
                var canvas = screen.GetComponent<Canvas>();
                // activeInHierarchy covers the root and its parents; below the root, Walk checks
                // activeSelf node by node.
                if (!screen.activeInHierarchy || canvas == null || !canvas.enabled)
                {
                    continue;
                }
                // The header is added before the walk so it prints above the screen's lines, then
                // removed if the screen is hidden or printed nothing.
                int before = seen.lines.Count;
                seen.lines.Add("[" + screen.name + "]");
                if (!Walk(screen.transform, 1f, seen) || seen.lines.Count == before + 1)
                {
                    seen.lines.RemoveAt(before);
                }
            }
            return seen;
        }

        private static bool Walk(Transform node, float alpha, Seen seen)
        {
            // Skipping a hidden node also skips its whole subtree, because its children are never
            // visited.
            if (!node.gameObject.activeSelf)
            {
                return false;
            }
            var group = node.GetComponent<CanvasGroup>();
            if (group != null)
            {
                // Alphas multiply down the tree: a group at 0.5 under one at 0.4 gives 0.2, and
                // any group at 0 hides everything beneath it.
                alpha *= group.alpha;
            }
            if (alpha <= 0f)
            {
                return false;
            }
            var slide = node.GetComponent<Slide>();
            if (slide != null)
            {
                var list = slide.GetComponentInParent<ListController>();
                // The slide's offset plus its parent's gives its place in the list. With
                // slideWidth 800, a slide at 800 under content at -800 sits at 0 and shows; under
                // content at 0 it sits at 800 and is hidden, since 800 >= 400.
                float x = node.localPosition.x + node.parent.localPosition.x;
                if (list != null && Mathf.Abs(x) >= list.slideWidth / 2)
                {
                    return false;
                }
            }
            // Recorded even when it prints nothing, so plain objects can still be dragged by name.
            seen.objects.Add(node.gameObject);

            var button = node.GetComponent<Button>();
            if (button != null)
            {
                var parts = new List<string>();
                // Deep, so the button's line carries its child label and icons.
                Describe(node, parts);
                seen.lines.Add("  [" + LabelOf(button) + "] " + string.Join(" ", parts) + (button.interactable ? "" : " (can't tap)"));
                seen.buttons.Add(button);
                // A button is a leaf: its children go into its line but are not walked, so they
                // are neither buttons nor drag targets.
                return true;
            }

            var own = new List<string>();
            // Shallow, because Walk visits the children itself and would otherwise print their
            // text twice.
            Describe(node, own, false);
            if (own.Count > 0)
            {
                seen.lines.Add("  " + node.name + " " + string.Join(" ", own));
            }
            foreach (Transform child in node)
            {
                // A hidden child's false result is ignored; the parent still counts as shown.
                Walk(child, alpha, seen);
            }
            return true;
        }

        /// <summary>
        /// A node's text and image (and, deep, those of its active children).
        /// </summary>
        private static void Describe(Transform node, List<string> parts, bool deep = true)
        {
            // Only activeSelf is checked, because Walk has already checked the ancestors.
            if (!node.gameObject.activeSelf)
            {
                return;
            }
            var text = node.GetComponent<Text>();
            // Empty text is left out, so unset labels add nothing.
            if (text != null && text.text != "")
            {
                parts.Add("\"" + text.text + "\"");
            }
            var image = node.GetComponent<Image>();
            // A fully transparent image, such as the loading canvas's mask, is left out.
            if (image != null && image.color.a > 0f)
            {
                string description = image.sprite != null ? image.sprite.name : "image";
                if (image.name.EndsWith("Bar"))
                {
                    // Only images whose names end in "Bar" show their fill: fillAmount 0.456
                    // prints " 46%", because the "0" format rounds to a whole percent.
                    description += Invariant($" {image.fillAmount * 100:0}%");
                }
                if (image.color.a < 1f)
                {
                    // Shown only when the image is partly transparent: alpha 0.25 prints " alpha
                    // 25%".
                    description += Invariant($" alpha {image.color.a * 100:0}%");
                }
                parts.Add("<" + description + ">");
            }
            if (deep)
            {
                foreach (Transform child in node)
                {
                    Describe(child, parts);
                }
            }
        }

        /// <summary>
        /// The canvases that can be seen, the labels one can tap, and where the objects tagged
        /// Player, Enemy and Base stand.
        /// </summary>
        public static void Show()
        {
            var seen = Look();
            foreach (var line in seen.lines)
            {
                System.Console.WriteLine(line);
            }
            // Only interactable buttons are listed, each by LabelOf, so every listed label can be
            // passed to tap.
            var labels = seen.buttons.Where(b => b.interactable).Select(LabelOf).ToList();
            System.Console.WriteLine("tap: " + (labels.Count > 0 ? string.Join(", ", labels) : "(nothing)"));

            // Fetched once, then filtered per tag, so the output groups Player lines first, then
            // Enemy, then Base.
            var all = Object.FindObjectsOfType<Destroyable>();
            foreach (var tag in new[] { "Player", "Enemy", "Base" })
            {
                foreach (var health in all.Where(d => d.CompareTag(tag)))
                {
                    var go = health.gameObject;
                    var p = go.transform.position;
                    var line = Invariant($"{tag} {go.name} at ({p.x:0.0}, {p.y:0.0}, {p.z:0.0})");
                    if (tag != "Base")
                    {
                        // Rounded before the modulo, so 359.6 becomes 360 and prints as 0; the
                        // base's heading is left out.
                        line += Invariant($" facing {Mathf.Round(go.transform.eulerAngles.y) % 360:0}");
                    }
                    // At health 0 or below the object prints as down; otherwise "0.#" prints 37.5
                    // as 37.5 and 40 as 40.
                    line += health.health > 0 ? Invariant($", health {health.health:0.#} ({health.healthPercent * 100:0}%)") : ", down";
                    var player = go.GetComponent<PlayerController>();
                    if (player != null)
                    {
                        // One name per WeaponIdentifier found under the player, joined with
                        // slashes.
                        var weapons = go.GetComponentsInChildren<WeaponIdentifier>().Select(w => w.weaponName).ToList();
                        line += weapons.Count > 0 ? ", weapon " + string.Join("/", weapons) : ", no weapon in hand";
                        if (player.aimingLine.enabled)
                        {
                            // Reads the aiming line's colour: a green channel under 0.5 is
                            // reported as a target in line.
                            line += player.aimingLine.material.color.g < 0.5f ? ", aiming: target in line" : ", aiming: nothing in line";
                        }
                    }
                    System.Console.WriteLine(line);
                }
            }

            var bullets = Object.FindObjectsOfType<Projectile>();
            if (bullets.Length > 0)
            {
                // Counts bullets per tag: three bullets with the same tag print as "3" followed by
                // that tag.
                System.Console.WriteLine("bullets flying: " + string.Join(", ", bullets.GroupBy(bullet => bullet.tag).Select(g => g.Count() + " " + g.Key)));
            }
        }
    }
}
