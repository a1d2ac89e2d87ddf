using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The host's part: registers the scenes, starts the Menu, and turns typed commands into the
    /// mouse and keyboard input that Unity would hand to the scripts.
    /// </summary>
    public class Host
    {
        public const float FrameStep = 0.02f;
        private static bool _scenesAdded;

        public bool Ended { get; private set; }

        public void Start()
        {
            if (!_scenesAdded)
            {
                SceneManager.AddScene("Menu", 0, MenuScene.Build);
                SceneManager.AddScene("Game", 1, GameScene.Build);
                _scenesAdded = true;
            }
            Application.quitting += () => Ended = true;
            SceneManager.LoadScene(0);
            Engine.Step(FrameStep);
        }

        /// <summary>Runs one command; gives what it has to say (nothing when all went well). Input
        /// takes effect within a frame, as the engine's event processing does.</summary>
        public string Execute(string line)
        {
            var said = Run(line);
            if (!Ended && said == "" && !line.TrimStart().StartsWith("wait", StringComparison.OrdinalIgnoreCase)) Engine.Step(FrameStep);
            return said;
        }

        private string Run(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        return "usage: wait SECONDS\n";
                    for (int i = 0; i < Math.Round(seconds / FrameStep) && !Ended; i++) Engine.Step(FrameStep);
                    return "";
                case "click":
                    return Click(rest);
                case "type":
                    return Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? rest.Substring(words[1].Length).Trim() : "");
                case "move":
                    if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var dx)
                        || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var dy))
                        return "usage: move DX DY\n";
                    var player = Object.FindObjectOfType<PlayerController>();
                    if (player == null) return "no player here\n";
                    player.Move(new InputAction.CallbackContext(new Vector2(dx, dy), InputActionPhase.Performed));
                    return "";
                case "press":
                    return Press(rest);
                case "quit":
                    Ended = true;
                    return "";
                default:
                    return "commands: wait S | click X | type X TEXT | move DX DY | press Interact|Dress|Cancel | quit\n";
            }
        }

        private string Press(string action)
        {
            var context = new InputAction.CallbackContext(true, InputActionPhase.Performed);
            var player = Object.FindObjectOfType<PlayerController>();
            switch (action.ToLowerInvariant())
            {
                case "interact" when player != null: player.Interact(context); break;
                case "dress" when player != null: player.Dress(context); break;
                case "cancel" when Object.FindObjectOfType<UIMain>() != null: Object.FindObjectOfType<UIMain>().HandleCancel(context); break;
                default: return "nothing takes " + action + " here\n";
            }
            return "";
        }

        private string Type(string field, string text)
        {
            var input = Objects().Select(g => g.GetComponent<TMP_InputField>()).Where(i => i != null).ToList();
            var target = int.TryParse(field, out var n) && n >= 1 && n <= input.Count ? input[n - 1]
                : input.FirstOrDefault(i => string.Equals(i.name, field, StringComparison.OrdinalIgnoreCase));
            if (target == null) return "no input field " + field + "\n";
            target.text = text;
            return "";
        }

        private string Click(string what)
        {
            var clickables = Clickables();
            var target = int.TryParse(what, out var n) && n >= 1 && n <= clickables.Count ? clickables[n - 1].gameObject
                : clickables.FirstOrDefault(c => string.Equals(c.label, what, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(c.gameObject.name, what, StringComparison.OrdinalIgnoreCase)).gameObject;
            if (target == null) return "nothing to click named " + what + "\n";
            var data = new PointerEventData();
            foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
            foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
            var button = target.GetComponent<Button>();
            if (button != null && button.enabled) button.onClick.Invoke();
            foreach (var h in target.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            return "";
        }

        /// <summary>Active objects that a mouse click reaches, in scene order, with their labels.</summary>
        public List<(string label, GameObject gameObject)> Clickables()
            => Objects().Where(g => g.GetComponents<MonoBehaviour>().Any(c => c.enabled && (c is Button || c is IPointerClickHandler
                    || c is IPointerDownHandler || c is IPointerUpHandler)))
                .Select(g => (Label(g), g)).ToList();

        private static string Label(GameObject g)
        {
            var text = g.GetComponentsInChildren<TMP_Text>().FirstOrDefault(t => !string.IsNullOrEmpty(t.text));
            if (text != null) return text.text;
            var image = g.GetComponentsInChildren<Image>().FirstOrDefault(i => i.sprite != null);
            return image != null ? System.IO.Path.GetFileName(image.sprite.name) : g.name;
        }

        /// <summary>Every active object of the active scene, parents before their children.</summary>
        public static IEnumerable<GameObject> Objects()
            => SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Subtree).Where(g => g.activeInHierarchy);

        private static IEnumerable<GameObject> Subtree(GameObject g)
            => new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Subtree(t.gameObject)));

        /// <summary>Rich text as it shows: fully transparent runs hidden, tags left out.</summary>
        private static string Shown(string text)
            => Regex.Replace(Regex.Replace(text ?? "", "<color=#[0-9a-fA-F]{6}00>.*?</color>", ""), "<[^>]+>", "");

        public string Screen()
        {
            var s = new StringBuilder();
            var scene = SceneManager.GetActiveScene();
            s.AppendLine(FormattableString.Invariant($"== {scene.name}   time {Time.time:0.00} s   time scale {Time.timeScale}"));
            foreach (var g in Objects())
            {
                foreach (var t in g.GetComponents<TMP_Text>().Select(t => (t, text: Shown(t.text))).Where(t => t.t.enabled && t.text != ""))
                    s.AppendLine(t.t is TextMeshPro ? $"  {g.transform.parent?.name}/{g.name} @ {g.transform.position}: {t.text}" : $"  {g.name}: {t.text}");
                foreach (var i in g.GetComponents<TMP_InputField>())
                    s.AppendLine($"  {g.name} (input): {i.text}");
            }
            var player = Object.FindObjectOfType<PlayerController>();
            if (player != null) s.AppendLine($"player @ {player.transform.position}");
            var camera = Objects().Select(g => g.GetComponent<CinemachineVirtualCamera>()).Where(c => c != null).OrderByDescending(c => c.Priority).FirstOrDefault();
            if (camera != null) s.AppendLine(FormattableString.Invariant($"camera: {camera.name} (size {camera.m_Lens.OrthographicSize:0.00})"));
            var sounds = Objects().SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying).Select(a => a.name).ToList();
            if (sounds.Count > 0) s.AppendLine("sounds: " + string.Join(", ", sounds));
            var clickables = Clickables();
            for (int i = 0; i < clickables.Count; i++) s.AppendLine($"[{i + 1}] {clickables[i].label}");
            return s.ToString();
        }
    }
}
