/*
 * This plays the game from standard input. It registers and loads the scene, runs one frame, then
 * reads one command per line until input ends or Engine.quit is set. Run splits out the command
 * word: "wait" advances time, "click" calls a method like a button, "tap" touches the screen
 * centre, "key" presses a key, "enter" and "exit" make two objects touch or part, "pause" and
 * "resume" send the app events, and "show" prints the state. After the loop one "pause" is always
 * sent.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the Unity player's part: loads the scene, runs its frames and passes on typed commands,
// one a line, until input ends or the game quits.
GameScene.Register();
SceneManager.LoadScene("Scene");
Engine.Frame();

string line;
// quit is checked before reading, so the loop ends without waiting for another line.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // Runs of spaces are collapsed, so a blank line yields no words and is skipped.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length > 0) Run(words);
}

// The player leaves the app: as on a phone, it is paused and loses focus, and the game saves.
Run(new[] { "pause" });

static void Run(string[] words)
{
    switch (words[0])
    {
        // The invariant culture makes "0.5" parse in any locale. A bad or missing number falls
        // through to "unknown command".
        case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
            Engine.Run(seconds);
            break;
        case "click" when words.Length > 2:
            Click(words[1], words[2], words.Length > 3 ? words[3] : null);
            break;
        case "tap":
            // A tap is one frame with a touch at the screen centre in phase Began.
            Engine.Frame(KeyCode.None, new Touch { position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began });
            break;
        case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key):
            Engine.Frame(key);
            break;
        // The when clause covers both words. The third argument is true for "enter" and false for
        // "exit".
        case "enter" or "exit" when words.Length > 2:
            GameObject a = GameObject.Find(words[1]), b = GameObject.Find(words[2]);
            if (a == null || b == null) Console.WriteLine("no active object named " + (a == null ? words[1] : words[2]));
            else if (!Engine.Contact(a, b, words[0] == "enter")) Console.WriteLine("no contact: a collider is missing or off");
            break;
        case "pause" or "resume":
            Engine.Send("OnApplicationPause", words[0] == "pause");
            // "pause" sends pause true with focus false, and "resume" sends the reverse.
            Engine.Send("OnApplicationFocus", words[0] == "resume");
            break;
        case "show":
            Show();
            break;
        default:
            Console.WriteLine("unknown command: " + string.Join(' ', words));
            break;
    }
}

// Calls a public method on the scene's component of that type, as a UI button's OnClick does.
static void Click(string typeName, string methodName, string argument)
{
    Type type = typeof(GameManager).Assembly.GetType(typeName);
    UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
    // An int is tried before a bool, so "1" is passed as an int. Any other text leaves arguments
    // null and gives the "no button" message.
    object[] arguments = argument == null ? new object[0]
        : int.TryParse(argument, out int number) ? new object[] { number }
        : bool.TryParse(argument, out bool flag) ? new object[] { flag } : null;
    // GetMethod matches public methods by exact parameter types, so "3" finds only a method taking
    // one int.
    MethodInfo method = target == null || arguments == null ? null : type.GetMethod(methodName, arguments.Select(x => x.GetType()).ToArray());
    if (method == null)
    {
        Console.WriteLine("no button " + typeName + "." + methodName + (argument == null ? "" : "(" + argument + ")") + " in the scene");
        return;
    }
    try
    {
        method.Invoke(target, arguments);
    }
    catch (TargetInvocationException e)
    {
        // Exceptions thrown inside the method are printed and the loop goes on; any other
        // exception is not caught.
        Console.WriteLine(e.InnerException);
    }
}

static void Show()
{
    UIManager ui = UIManager.instance;
    // Each public field ending in "Panel" must hold an object, or activeInHierarchy throws.
    var panels = typeof(UIManager).GetFields().Where(f => f.Name.EndsWith("Panel")).Select(f => (GameObject)f.GetValue(ui)).Where(panel => panel.activeInHierarchy);
    Console.WriteLine("panels: " + string.Join(", ", panels.Select(panel => panel.name)));
    foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>())
        Console.WriteLine(text.name + ": " + text.text?.Replace("\n", " | "));
    GameManager game = GameManager.instance;
    // lineDownCount counts from 0, so adding 1 gives the line number from 1 to 58.
    Console.WriteLine("runner " + game.playerController.transform.position + ", LINE " + (game.lineDownCount + 1) + "/58, tries " + game.tryCount
        + ", skips " + game.skippedCount + ", character " + game.characterNum);
}
