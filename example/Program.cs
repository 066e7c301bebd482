// Does the rest of the Unity host's part, which can't be had here: reads the player's input from
// standard input, one command a line, runs the frames and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

namespace StrongerTogether
{
    public static class Program
    {
        public static void Main()
        {
            // Building resets the engine and reseeds Unity's random generator, so the same input
            // lines give the same run; no Start or Update runs until a command steps a frame.
            Scene.Build();
            string line;
            // Reading stops at the end of input, or after the command whose frames set
            // Engine.quit.
            while ((line = Console.ReadLine()) != null && Play(line)) { }
        }

        /// <summary>
        /// Carries out one command: mouse X Y, down KEY, up KEY, key KEY, scroll D, wait S or show.
        /// False once the game has quit.
        /// </summary>
        public static bool Play(string command)
        {
            // RemoveEmptyEntries lets extra spaces through. A blank line gives no words, so
            // FirstOrDefault is null and the line does nothing.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "mouse":
                        // The mouse command takes world coordinates and turns them into screen
                        // pixels through the main camera. For example, with the camera at (0, 0),
                        // size 5 and 1080 pixels high there are 108 pixels a unit, so world (1, 0)
                        // becomes (1068, 540). No frame runs here.
                        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0));
                        break;
                    case "down":
                    case "up":
                        // The key goes into Input's pressed or released set. The one frame run
                        // next is the only one that sees it, since Input.EndFrame clears both sets
                        // at the end of that frame.
                        Input.SetKey(Key(words[1]), words[0] == "down");
                        Frames(1);
                        break;
                    case "key":
                        // The key command is a down and then an up, so it takes two frames.
                        Play("down " + words[1]);
                        Play("up " + words[1]);
                        break;
                    case "scroll":
                        Input.scroll = Number(words[1]);
                        Frames(1);
                        break;
                    case "wait":
                        // Seconds are rounded to whole frames of Engine.Step, so wait 1 runs 50
                        // frames, and a negative wait runs none.
                        Frames((int)MathF.Round(Number(words[1]) / Engine.Step));
                        break;
                    case "show":
                        Show();
                        break;
                    default:
                        // An unknown word is handled like a missing argument, a bad number or an
                        // unknown key. The catch below prints the line and play goes on.
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
            {
                Console.WriteLine($"unknown command: {command}");
            }
            return !Engine.quit;
        }

        private static void Frames(int count)
        {
            // Stops early once a frame sets quit, so no frame runs after Application.Quit.
            for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
        }

        /// <summary>
        /// The invariant culture makes a dot the decimal mark on any machine.
        /// </summary>
        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        /// <summary>
        /// Checking the names first means only a member name is accepted. Enum.Parse alone would
        /// also take a number such as 3.
        /// </summary>
        private static KeyCode Key(string name) => Enum.GetNames<KeyCode>().Contains(name) ? Enum.Parse<KeyCode>(name) : throw new FormatException();

        /// <summary>
        /// The camera, the visible texts of every UI document, then every shown sprite.
        /// </summary>
        private static void Show()
        {
            Camera camera = Camera.main;
            Console.WriteLine($"camera {camera.transform.position} size {camera.orthographicSize:0.00}");
            foreach (UIDocument document in Object.FindObjectsOfType<UIDocument>()) Show(document.rootVisualElement);
            foreach (SpriteRenderer renderer in Object.FindObjectsOfType<SpriteRenderer>().Where(renderer => renderer.enabled))
            {
                // The colour is printed only when it is not white, so most lines stay short.
                string colour = renderer.color == Color.white ? "" : $" {renderer.color}";
                Console.WriteLine($"{renderer.gameObject.name} {renderer.transform.position} {renderer.sprite.name}{colour}");
            }
        }

        private static void Show(VisualElement element)
        {
            // A hidden element hides its whole subtree.
            if (!element.visible) return;

            // A progress bar shows its value as a share of highValue: 3 of 4 prints [75%]. An
            // element with neither text nor icon prints nothing, but its children are still
            // walked.
            string text = element switch
            {
                Label label => label.text,
                ProgressBar bar => $"{bar.title} [{bar.value / bar.highValue * 100:0}%]",
                _ => element.style.backgroundImage.sprite is Sprite icon ? "icon " + icon.name : null,
            };
            if (text != null)
            {
                string place = element.transform.position == Vector3.zero ? "" : $" at {element.transform.position}";
                // Newlines become spaces so each element stays on one output line.
                Console.WriteLine($"  {text.Replace('\n', ' ')}{place}");
            }
            foreach (VisualElement child in element.children) Show(child);
        }
    }
}
