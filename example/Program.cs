/*
 * Builds a small game scene entirely in code and then drives it from standard input, one command
 * per line. Load makes a camera and a canvas, then turns MenuController's public fields into
 * windows and widgets through reflection; it also builds three character prefabs, one level
 * prefab, GameController and ADSManager. Main runs one frame so that every Start runs, and prints
 * the status. It then echoes, runs and reports each line until input ends. Commands become mouse
 * presses, moves and releases, host-made contacts, position changes, waits, or a dump of one
 * object. The canvas field is shared by Load, Window and Windows, so Load must run before any of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene in code, runs frames and turns typed commands into
/// taps, swipes and contacts.
/// </summary>
public static class Scene
{
    static Transform canvas;

    public static void Main()
    {
        Load();
        // This first frame runs Start on every active behaviour, and GameController's Start is
        // what spawns the equipped character.
        Engine.Frame();
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Parse errors and missing words end up here and the loop carries on. For example,
                // "touch Top" has no words[2]; other exceptions stop the program.
                Console.WriteLine("can't " + line);
            }
            Status();
        }
    }

    public static void Load()
    {
        Engine.Clear();
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 55;
        // Through the camera's ScreenToWorldPoint, the screen centre (540, 960) maps to world (0,
        // 35).
        camera.transform.position = new Vector3(0, 35, -10);

        canvas = new GameObject("Canvas").transform;
        var menu = canvas.gameObject.AddComponent<MenuController>();
        menu.prices = new[] { 0, 300, 1000 };
        menu.bgPrices = new[] { 0, 200, 400 };
        var fields = typeof(MenuController).GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Each public field whose name starts with "w_" becomes an empty window under the canvas,
        // and only w_Menu starts active. All windows exist before the next loop, which looks them
        // up.
        foreach (var field in fields.Where(f => f.Name.StartsWith("w_")))
        {
            var window = new GameObject(field.Name);
            window.AddComponent<RectTransform>().SetParent(canvas);
            window.SetActive(field.Name == "w_Menu");
            field.SetValue(menu, window);
        }
        // Every other field with an underscore becomes a widget in the window named by the text
        // before its first underscore, so "shop_buy" goes under w_Shop.
        foreach (var field in fields.Where(f => f.Name.Contains('_') && !f.Name.StartsWith("w_")))
        {
            var widget = Child(Window(field.Name), field.Name);
            // A GameObject field gets the widget itself. Any other field type gets a new component
            // of that type, added through the generic AddComponent, so that type must satisfy its
            // Component and new() constraints.
            field.SetValue(menu, field.FieldType == typeof(GameObject) ? widget : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(widget, null));
        }
        Child(menu.menu_level.transform, "menu_level_shadow").AddComponent<Text>();
        Wire("play", menu.GoToIngame);
        Wire("menu_shop", menu.GoToShop);
        Wire("menu_noads", () => menu.OpenIap(false));
        Wire("menu_gusenica", () => menu.OpenIap(true));
        Wire("ingame_shop", menu.GoToShop);
        Wire("ingame_menu", menu.IngameToMenu);
        Wire("ingame_skip", menu.SkipLevelAds);
        Wire("win_next", () => menu.GoToNextLevel(true));
        Wire("win_double", menu.DoubleMoneysAds);
        Wire("win_menu", menu.GoToMenuAfterGame);
        Wire("lose_retry", () => menu.GoToNextLevel(true));
        Wire("lose_menu", menu.GoToMenuAfterGame);
        Wire("shop_prev", menu.ShopPrev);
        Wire("shop_next", menu.ShopNext);
        Wire("shop_buy", menu.ShopBuy);
        Wire("shop_select", menu.ShopSelect);
        Wire("shop_skins", menu.ShopSkins);
        Wire("shop_colors", menu.ShopColors);
        Wire("shop_openads", menu.ShopSkinByADS);
        Wire("shop_donate", () => menu.OpenIap(false));
        Wire("shop_exit", menu.ShopExit);
        Wire("iap_close", menu.CloseIap);
        Wire("bonus_close", menu.CloseBonus);

        var game = new GameObject("GameController").AddComponent<GameController>();
        game.Characters = new[] { Character(0), Character(1), Character(2) };
        game.Levels = new[] { Level() };
        game.bgColors = new[] { new Color(0.5f, 0.8f, 1), new Color(1, 0.8f, 0.6f), new Color(0.2f, 0.2f, 0.3f) };
        game.loseY = -50;
        new GameObject("ADSManager").AddComponent<ADSManager>().appKey = "example-app-key";
    }

    static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    static Transform Window(string widget)
    {
        // "play" has no prefix and goes to the menu window. The match ignores case, and First
        // throws if no window fits.
        string place = widget == "play" ? "menu" : widget.Split('_')[0];
        return Windows().First(w => string.Equals(w.gameObject.name, "w_" + place, StringComparison.OrdinalIgnoreCase));
    }

    static IEnumerable<Transform> Windows()
    {
        return Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild);
    }

    static void Wire(string name, UnityAction action)
    {
        Transform window = Window(name);
        // Reuses a widget that Load already made from a field of the same name, and reuses a
        // Button already on it. Wiring the same name twice therefore adds a second listener to one
        // button.
        GameObject widget = window.Find(name)?.gameObject ?? Child(window, name);
        (widget.GetComponent<Button>() ?? widget.AddComponent<Button>()).onClick.AddListener(action);
    }

    static GameObject Character(int skin)
    {
        var root = new GameObject("Character" + skin);
        var player = root.AddComponent<PlayerController>();
        root.AddComponent<LineRenderer>();
        player._rbTop = End(root, "Top");
        player._rbBot = End(root, "Bottom");
        // Removing the root from the scene roots hides this template, and its children with it,
        // from Find, the frame loop and Status. Only copies made by Instantiate take part in play.
        Engine.Prefab(root);
        return root;
    }

    static Rigidbody End(GameObject root, string name)
    {
        var end = Child(root.transform, name);
        end.AddComponent<SphereCollider>();
        end.AddComponent<Velcro>();
        end.AddComponent<TrailRenderer>();
        return end.AddComponent<Rigidbody>();
    }

    static GameObject Level()
    {
        var level = new GameObject("Level1");
        // GameController reads the Finish child's x (here 100) as the winning line, so it must
        // stay a direct child named exactly "Finish".
        Part(level.transform, "Finish", 100, 0);
        var coin = Part(level.transform, "Coin", 20, 10, true);
        coin.AddComponent<Moneta>();
        var platform = Part(level.transform, "Platform", 10, -5);
        platform.AddComponent<Rotate>();
        platform.AddComponent<ResetY>();
        var spinner = Part(level.transform, "Spinner", 40, 0);
        spinner.AddComponent<Rigidbody>();
        spinner.AddComponent<DynamicPlatform>();
        var rope = Part(level.transform, "Rope", 55, 20).AddComponent<Verevka>();
        var ropePart = Part(rope.transform, "RopePart", 55, 10);
        ropePart.tag = "Verevka";
        ropePart.layer = 14;
        ropePart.AddComponent<Rigidbody>();
        ropePart.AddComponent<VerevkaPart>().myVerevka = rope;
        // Part gave the rope piece a BoxCollider, so this lookup finds it.
        rope.MyColliders = new[] { ropePart.GetComponent<BoxCollider>() };
        var skateboard = Part(level.transform, "Skateboard", 70, -5);
        skateboard.tag = "skateboard";
        skateboard.AddComponent<Rigidbody>();
        Part(level.transform, "Wall", 85, 10).tag = "NotVelcro";
        var sausage = Part(level.transform, "Sausage", 30, 30).AddComponent<Controller>();
        sausage.Parts = new[] { "SausageTop", "SausageMid", "SausageBottom" }.Select((name, i) =>
        {
            // Parts go from top to bottom: i = 0, 1, 2 give y = 35, 30, 25. Only the top and
            // bottom get SosiskaCollider, with TopPart set on i = 0.
            var part = Part(sausage.transform, name, 30, 35 - 5 * i);
            part.AddComponent<FixedJoint>();
            if (name != "SausageMid")
            {
                part.AddComponent<SosiskaCollider>().TopPart = i == 0;
            }
            return part.AddComponent<Rigidbody>();
        }).ToArray();
        // Main is the middle part, the only one without SosiskaCollider.
        sausage.Main = sausage.Parts[1];
        Engine.Prefab(level);
        return level;
    }

    /// <summary>
    /// A trigger part gets a sphere collider and any other part gets a box. The first collider on
    /// an object is the one Contact uses.
    /// </summary>
    static GameObject Part(Transform parent, string name, float x, float y, bool trigger = false)
    {
        var part = Child(parent, name);
        part.transform.position = new Vector3(x, y, 0);
        if (trigger)
        {
            part.AddComponent<SphereCollider>().isTrigger = true;
        }
        else
        {
            part.AddComponent<BoxCollider>();
        }
        return part;
    }

    /// <summary>
    /// Runs one command; a tap, swipe, contact or move is followed by the frame that carries it.
    /// </summary>
    public static void Run(string command)
    {
        // words[1] is looked up among active objects by exact name. Clones keep their children's
        // names, so "show Top" finds the first active Top, and prefab templates are never found.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        Vector3 center = new Vector3(540, 960, 0);
        switch (words.FirstOrDefault())
        {
            case "click":
                Button button = target?.GetComponent<Button>();
                // A missing object, one without a Button, or one whose Button is off gives a
                // message and runs no frame.
                if (button == null || !button.interactable)
                {
                    Console.WriteLine("can't click " + words[1]);
                    return;
                }
                // The press is seen by one frame, then the release comes before onClick, and the
                // closing frame below sees the release. Input-reading code thus gets a tap at the
                // screen centre around the click.
                Engine.Press(center);
                Engine.Frame();
                Engine.Release(center);
                button.onClick.Invoke();
                break;
            case "swipe":
                // Expects "swipe x1 y1 x2 y2", and extra numbers are ignored. With only two
                // numbers, the press and one frame happen before p[2] throws.
                float[] p = words.Skip(1).Select(float.Parse).ToArray();
                Engine.Press(new Vector3(p[0], p[1], 0));
                Engine.Frame();
                Engine.Move(new Vector3(p[2], p[3], 0));
                Engine.Frame();
                Engine.Release(new Vector3(p[2], p[3], 0));
                break;
            // If either name is not found, the case falls to default. A single name throws on
            // words[2], which Main reports.
            case "touch" when target != null && GameObject.Find(words[2]) != null:
                Engine.Contact(target, GameObject.Find(words[2]));
                break;
            case "move" when target != null:
                target.transform.position = new Vector3(float.Parse(words[2]), float.Parse(words[3]), target.transform.position.z);
                break;
            case "wait":
                // Runs seconds divided by fixedDeltaTime frames, rounded. For example, with
                // fixedDeltaTime 0.02, "wait 1" runs 50 frames. Zero or negative runs none, and no
                // extra frame follows.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Time.fixedDeltaTime); i > 0; i--)
                {
                    Engine.Frame();
                }
                return;
            // Only prints, and runs no frame.
            case "show" when target != null:
                var body = target.GetComponent<Rigidbody>();
                var joint = target.GetComponent<Joint>();
                Console.WriteLine($"{target.name}: position {target.transform.position} angles {target.transform.localEulerAngles} layer {target.layer} active {target.activeInHierarchy}"
                    + (body == null ? "" : $" velocity {body.velocity} angular {body.angularVelocity} kinematic {body.isKinematic}")
                    + (joint == null ? "" : $" joint {joint.connectedBody?.gameObject.name ?? "none"}"));
                return;
            default:
                Console.WriteLine("can't " + command);
                return;
        }
        // A tap, swipe, contact or move is followed by one frame so its effects show in the next
        // status.
        Engine.Frame();
    }

    static void Status()
    {
        foreach (Transform window in Windows().Where(w => w.gameObject.activeSelf))
        {
            // GetComponentsInChildren here also returns inactive children, hence the
            // activeInHierarchy filter. Text shows its text, Slider shows value/max, a Button
            // shows in brackets with "off" when not interactable, and any other component adds
            // nothing.
            Console.WriteLine(window.gameObject.name + ":" + string.Concat(window.GetComponentsInChildren<Component>().Where(c => c.gameObject.activeInHierarchy).Select(c =>
                c is Text text ? $" {c.gameObject.name} \"{text.text}\""
                : c is Slider slider ? $" {c.gameObject.name} {slider.value:0.#}/{slider.maxValue:0.#}"
                : c is Button button ? $" [{c.gameObject.name}{(button.interactable ? "" : " off")}]" : "")));
        }
        // swaps is blank while no PlayerController.Instance exists.
        Console.WriteLine($"Moneys {PlayerPrefs.GetInt("Moneys")} Level {PlayerPrefs.GetInt("Level")} Character {PlayerPrefs.GetInt("Character")} Color {PlayerPrefs.GetInt("Color")} swaps {PlayerController.Instance?.swapsAwailable}");
    }
}
