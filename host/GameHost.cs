// The host: a console program doing the engine's part for src/ and no more. It builds the Init and
// Game scenes in code as the editor would have saved them, runs frames, turns typed commands into
// touches, the back key and test-button presses, and prints the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Dordevel;
using Game.Tavern;
using Game.Tavern.InteractiveLogics;
using Game.Units;
using GameScene;
using InitScene;
using Tools;
using Tools.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Builds the scenes, runs the frames and carries out the commands typed into it, one a line.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Reads commands from standard input until it ends and writes each result with no added
        /// newline, since Show already ends each of its lines with one and every other command
        /// returns an empty string.
        /// </summary>
        public static void Main()
        {
            GameHost host = new GameHost();
            host.Start();
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                Console.Write(host.Run(command));
            }
        }

        /// <summary>
        /// Loads the Init scene on a 1080 x 1920 screen and runs frames until the Game scene stands.
        /// </summary>
        public void Start()
        {
            // Set before any scene loads because Camera maps pixels through Screen.width and
            // Screen.height: at 1080 x 1920 with orthographic size 5, the view spans 5.625 by 10
            // world units around the camera.
            Screen.width = 1080;
            Screen.height = 1920;
            // LoadScene calls whatever builder is registered under the name it gets, so both must
            // be in the table before the first load; any other name throws KeyNotFoundException.
            Engine.SceneBuilders["Init"] = BuildInitScene;
            Engine.SceneBuilders["Game"] = BuildGameScene;
            Engine.LoadScene("Init");
            RunFrames();
        }

        /// <summary>
        /// Carries out one command, then runs a frame, and more while scenes load; returns what it
        /// prints.
        /// </summary>
        public string Run(string command)
        {
            // A blank line leaves no words, so no case matches and only frames run.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The numbers are the words after the command, and a word that is not a number counts
            // as 0. tap needs two numbers, drag four and wait one, or indexing them throws
            // IndexOutOfRangeException.
            float[] numbers = words.Skip(1).Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float number) ? number : 0).ToArray();
            string screen = "";
            switch (words.FirstOrDefault())
            {
                case "show":
                    screen = Show();
                    break;
                case "tap":
                    // Hit-tests the point and gives whatever handler is there a click at that same
                    // point; a miss does nothing.
                    Handler<IPointerClickHandler>(numbers[0], numbers[1])?.OnPointerClick(Pointer(numbers[0], numbers[1]));
                    break;
                case "drag":
                    // The dragged object is found only at the start point. If it also implements
                    // IDragHandler and IEndDragHandler, it gets both calls at the end point, all
                    // within this command and before any frame runs.
                    IBeginDragHandler dragged = Handler<IBeginDragHandler>(numbers[0], numbers[1]);
                    dragged?.OnBeginDrag(Pointer(numbers[0], numbers[1]));
                    (dragged as IDragHandler)?.OnDrag(Pointer(numbers[2], numbers[3]));
                    (dragged as IEndDragHandler)?.OnEndDrag(Pointer(numbers[2], numbers[3]));
                    break;
                case "back":
                    // The key stays down only until the end of the next frame, where
                    // Input.GetKeyDown sees it.
                    Engine.PressKey(KeyCode.Escape);
                    break;
                case "button":
                    // The typed words are joined by single spaces and compared with labels whose
                    // line breaks became spaces, so a two-line label is pressed by typing its two
                    // words. With no match, FirstOrDefault gives the default tuple, and its null
                    // action is skipped.
                    DordevelTestSuite.Instance.GetButtons.FirstOrDefault(x => Label(x.label) == string.Join(' ', words.Skip(1))).action?.Invoke();
                    break;
                case "wait":
                    Stopwatch clock = Stopwatch.StartNew();
                    // Frames run on the real clock about 10 ms apart, so WaitForSecondsRealtime
                    // coroutines and colour tweens advance. With wait 0 or a non-number, this loop
                    // runs no frame.
                    while (clock.Elapsed.TotalSeconds < numbers[0])
                    {
                        RunFrames();
                        Thread.Sleep(10);
                    }
                    break;
            }

            // Every command, show included, ends with at least one frame and more while scenes
            // load, so show reports the screen as it stood before this frame.
            RunFrames();
            return screen;
        }

        private static void RunFrames()
        {
            while (Engine.RunFrame())
            {
            }
        }

        private static string Show()
        {
            StringBuilder screen = new StringBuilder();
            // FindObjectsByType lists only live objects, in creation order, and sprites with no
            // picture are left out. Alpha prints with up to two decimals: 0.5 gives 0.5 and 1
            // gives 1.
            foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsByType<SpriteRenderer>().Where(x => x.sprite != null))
            {
                screen.AppendLine(FormattableString.Invariant($"sprite {sprite.sprite.name} at {Place(sprite.transform)} alpha {sprite.color.a:0.##}"));
            }

            foreach (TextMesh text in UnityEngine.Object.FindObjectsByType<TextMesh>())
            {
                screen.AppendLine(FormattableString.Invariant($"text \"{text.text}\" at {Place(text.transform)} alpha {text.color.a:0.##}"));
            }

            // Buttons print in the order they were added, under the same label the button command
            // matches.
            foreach ((string label, Action action) in DordevelTestSuite.Instance.GetButtons)
            {
                screen.AppendLine($"button {Label(label)}");
            }

            return screen.ToString();
        }

        private static string Place(Transform transform)
        {
            // Pixels count from the bottom left. With the Game camera at the origin, world point
            // (0, 0) prints as 540,960, and Math.Round sends halves to the even number.
            Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
            return $"{Math.Round(point.x)},{Math.Round(point.y)}";
        }

        private static string Label(string label) => label.Replace('\n', ' ');

        private static PointerEventData Pointer(float x, float y) => new PointerEventData { position = new Vector2(x, y) };

        /// <summary>
        /// The handler on the object of the first live collider holding the screen point, or on its
        /// nearest parent.
        /// </summary>
        private static T Handler<T>(float x, float y) where T : class
        {
            // A depth of 10 from the camera at z -10 puts the point on z 0, where the colliders
            // lie. Bounds.Contains also checks z, and a collider box has no depth, so any other
            // depth misses every box. For example, tap 540 960 becomes world (0, 0, 0).
            Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 10));
            // When boxes overlap, the first in creation order wins.
            BoxCollider2D box = UnityEngine.Object.FindObjectsByType<BoxCollider2D>().FirstOrDefault(collider => collider.bounds.Contains(point));
            // Walks from the collider's object up through its parents, so a box on a child such as
            // a cell's Collider reaches the script on the cell.
            for (Transform transform = box?.transform; transform != null; transform = transform.parent)
            {
                if (transform.GetComponent<T>() != null)
                {
                    return transform.GetComponent<T>();
                }
            }

            return null;
        }

        private static void BuildInitScene()
        {
            // Built while Engine.IsLoading is set, so nothing wakes until the builder returns and
            // the serialized fields are already in place.
            Set(new GameObject("InitSceneScript").AddComponent<InitSceneScript>(), "amplitudeId", "placeholder-amplitude-id");
            new GameObject("BackPressHandler").AddComponent<BackPressHandler>();
        }

        private static void BuildGameScene()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            // At z -10 the camera stands 10 units before the z 0 plane that Handler probes.
            camera.AddComponent<Camera>().orthographicSize = 5;

            TavernController tavern = new GameObject("Tavern").AddComponent<TavernController>();
            GameObject cell = new GameObject("TavernCell");
            // Kept inactive as a prefab, so it gets no Start or Update and FindObjectsByType skips
            // it. Instantiate copies its activeSelf, so copies start inactive too.
            cell.SetActive(false);
            TavernCell tavernCell = cell.AddComponent<TavernCell>();
            // These fields point at the cell's own parts, so Instantiate re-points them to the
            // matching parts of each copy.
            Set(tavernCell, "interactiveLogicOfTavernCell", cell.AddComponent<TavernCellInteractiveLogicWrapper>());
            // The default size gives a 1 x 1 world-unit box that a tap or drag must hit to reach
            // the cell.
            Child("Collider", cell).AddComponent<BoxCollider2D>();
            Set(tavernCell, "placeForItem", Child("Place", cell).transform);
            Set(tavern, "prefabOfTavernCell", tavernCell);
            Set(tavern, "parentOfTavernCells", tavern.transform);

            UnitHero hero = BuildUnit<UnitHero>("hero", 5);
            Set(hero, "level", hero.GetComponentInChildren<TextMesh>());
            Set(hero, "dataBaseOfUnits", hero.GetComponent<DataBaseOfUnits>());
            UnitEnemy enemy = BuildUnit<UnitEnemy>("enemy", 3);
            enemy.GetComponentInChildren<TextMesh>().text = "BOSS";
            // The enemy's label both reads BOSS and serves as its boss text object.
            Set(enemy, "bossText", enemy.GetComponentInChildren<TextMesh>().gameObject);
            Set(enemy, "databaseOfEnemies", enemy.GetComponent<DataBaseOfUnits>());
            PoolOfUnits pool = new GameObject("PoolOfUnits").AddComponent<PoolOfUnits>();
            // GetUnit takes the first prefab in this list whose unit type matches the type asked
            // for.
            Set(pool, "prefabsOfUnits", new List<Unit> { hero, enemy });

            GameSceneScript script = new GameObject("GameSceneScript").AddComponent<GameSceneScript>();
            Set(script, "tavernController", tavern);
            Set(script, "poolOfUnits", pool);
            Set(script, "counterOfSecond", new GameObject("CounterOfSecond").AddComponent<CounterOfSecond>());
        }

        /// <summary>
        /// An inactive unit prefab: its skin, sprites named name0, name1..., a health bar and a label
        /// drawn at sorting order 1.
        /// </summary>
        private static T BuildUnit<T>(string name, int numberOfSprites) where T : Unit, new()
        {
            GameObject unit = new GameObject(name);
            // Inactive like the cell, so pooled copies stay off until GetUnit turns them on.
            unit.SetActive(false);
            T script = unit.AddComponent<T>();
            Set(script, "skin", unit.AddComponent<SpriteRenderer>());
            // Sprites are named after the unit plus an index, hero0 to hero4 for the hero. The
            // array lies outside the unit's hierarchy, so every pooled copy shares this one array.
            Set(unit.AddComponent<DataBaseOfUnits>(), "db", Enumerable.Range(0, numberOfSprites).Select(i => new Sprite { name = name + i }).ToArray());
            GameObject hud = Child("Hud", unit);
            Set(hud.AddComponent<UnitHealthHud>(), "hud", hud.transform);
            Set(script, "healthHud", hud.GetComponent<UnitHealthHud>());
            GameObject label = Child("Label", unit);
            label.AddComponent<TextMesh>();
            label.AddComponent<Renderer>();
            Set(label.AddComponent<TextMeshHelper>(), "order", 1);
            return script;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            GameObject child = new GameObject(name);
            // Setting the parent keeps the child's local position of zero, so each child sits on
            // its parent.
            child.transform.parent = parent.transform;
            return child;
        }

        /// <summary>
        /// Sets a serialized field, as the editor does.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            // With Instance and NonPublic only, GetField misses public fields and private fields
            // declared in a base class. It then gives null, and SetValue throws
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
