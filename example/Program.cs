/*
 * Runs a console session of the game. The constructor resets the engine, registers both scenes,
 * loads one and runs a frame. Main then passes each input line to Run, which splits it into
 * lowercase words and turns them into a PlayerRay call, a key or button press, a mouse move or a
 * camera move. Run then advances one frame, or the requested seconds for wait, and returns Status.
 * Both look up the PlayerRay anew on every call, so its absence marks the menu scene.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host's part: it opens scene 0, runs frames on the engine stand-in, takes the player's input as typed
// commands and prints what the player sees after each one.
public class Host
{
    /// <summary>
    /// Shown at start-up and again in the reply to any line that is not understood.
    /// </summary>
    public const string Commands = "play | go NAME | look NAME | look away | e | q | hand | drop | syringe | init | mouse DX DY | wait SECONDS | die";

    public Host(int scene = 0)
    {
        Engine.Reset();
        // Register fills the build list that LoadScene indexes, so it must come first; index 0 is
        // the menu and 1 the game.
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // One frame is stepped so that the first Status describes a scene that has already run
        // once.
        Frames(1);
    }

    public static void Main()
    {
        var host = new Host();
        Console.WriteLine("commands: " + Commands);
        Console.WriteLine(host.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Redirected input is not echoed by a terminal, so the line is printed with "> " to
            // keep the transcript readable.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Console.WriteLine(host.Run(line));
        }
    }

    static T FindAny<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Null while the menu is loaded, because only the game scene adds a PlayerRay.
    /// </summary>
    static PlayerRay Ray => FindAny<PlayerRay>();

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    // Carries out one command and returns what the player then sees, or why the line was not understood.
    public string Run(string line)
    {
        // For example, "  GO  Door " becomes ["go", "door"]; lowercasing works with
        // GameObject.Find because the game scene's objects are named in lowercase.
        var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var command = words.Length > 0 ? words[0] : "";
        var ray = Ray;
        // Only two-word lines get a target; "look away" leaves it null because nothing is named
        // "away".
        var target = words.Length == 2 ? GameObject.Find(words[1]) : null;
        // In the game scene there is no SceneLoader, so "play" falls through to the
        // unknown-command reply.
        if (command == "play" && FindAny<SceneLoader>() != null)
        {
            FindAny<PlaySound>().PlaySoundSFX();
            FindAny<SceneLoader>().GoGame();
        }
        else if (ray == null && command != "wait")
            return "The menu has only: play | wait SECONDS";
        else if ((command == "go" || command == "look") && words.Length == 2)
        {
            if (!ray.myController.isActiveAndEnabled)
                return "You cannot move while the controller is off.";
            if (target == null && !(command == "look" && words[1] == "away"))
                return "There is no " + words[1] + " here.";
            var cam = Camera.main.transform;
            if (command == "go")
                ray.transform.position = target.transform.position - new Vector3(0, 1, 1.5f);
            // "look away" aims almost straight up; the 0.01 keeps the direction from being exactly
            // parallel to the up axis, which LookRotation cannot resolve.
            cam.rotation = Quaternion.LookRotation(target == null ? new Vector3(0, 1, 0.01f) : target.transform.position - cam.position);
        }
        else if (command == "e" || command == "q")
            Input.Press(command == "e" ? KeyCode.E : KeyCode.Q);
        else if (command == "hand")
            Input.PressButton("hand");
        else if (command == "drop")
            ray.DropItem();
        else if (command == "syringe")
            ray.DeleteSyringe();
        else if (command == "init")
            ray.Init();
        else if (command == "die")
            FindAny<Executioner>().playerDead = true;
        else if (command == "mouse" && words.Length == 3 && Number(words[1], out var dx) && Number(words[2], out var dy))
            Input.MoveMouse(dx, dy);
        else if (command == "wait" && words.Length == 2 && Number(words[1], out var seconds) && seconds >= 0)
        {
            // With a deltaTime of 0.02, "wait 1" runs 50 frames and "wait 0" runs none; this
            // branch returns before the extra frame below.
            Frames((int)Math.Round(seconds / Time.deltaTime));
            return Status();
        }
        else
            return "Unknown command. Try: " + Commands;
        // Every other accepted command advances exactly one frame before its effect is reported.
        Frames(1);
        return Status();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on any machine locale, and
    /// NumberStyles.Float also accepts a sign and an exponent.
    /// </summary>
    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // One line of what the player sees and hears of the scene's state.
    public string Status()
    {
        var time = $"[{Time.time:0.00}s] ";
        var ray = Ray;
        if (ray == null)
        {
            // LoadingText exists only in the menu scene, which is the only case in which the ray
            // is null.
            var loading = GameObject.Find("LoadingText").GetComponent<UnityEngine.UI.Text>();
            return time + $"menu | loading \"{loading.text}\" alpha {loading.color.a:0.00}";
        }
        var aim = ray.hit.transform;
        var state = aim == null ? "nothing" : aim.name;
        if (aim != null)
        {
            // GetComponentInParent also checks the object itself, so a door reports its own
            // Animator and the safebox reports the Animator of its parent "safe".
            if (aim.GetComponentInParent<Animator>() != null)
                state += " open=" + aim.GetComponentInParent<Animator>().GetBool("open");
            if (aim.GetComponent<Door>() != null)
                state += " locked=" + aim.GetComponent<Door>().locked;
            if (aim.GetComponent<Drawer>() != null)
                state += " drawer.open=" + aim.GetComponent<Drawer>().open + " at " + aim.position;
            if (aim.GetComponent<Rigidbody>() != null)
                state += " rigidbody";
            // The buttons themselves hold no state, so the report shows the garage's open flag and
            // whether its countdown is running.
            if (aim.CompareTag("garagebutton") || aim.CompareTag("garagebutton2"))
                state += $" (garage open={FindAny<GarageDoor>().garageAnimator.GetBool("open")} timerdown={FindAny<GarageDoor>().timerdown})";
        }
        if (ray.hidePlaceHolderCam.enabled)
            state += " | hide camera at " + ray.hidePlaceHolderCam.transform.position + " facing " + ray.hidePlaceHolderCam.transform.forward;
        // The ?. guards the crosshair image, which has no sprite until PlayerRay assigns one.
        return time + $"crosshair {ray.crosshair.sprite?.name ?? "none"} | \"{ray.pressEObj.text}\" \"{ray.infoText.text}\" | hand button {(ray.handButton.activeSelf ? "on" : "off")}"
            + $" | drop button {(ray.dropBTN.activeSelf ? "on" : "off")} | held {(string.IsNullOrEmpty(ray.movingObjName) ? "-" : ray.movingObjName)}"
            + $" | aim {state} | hidden {ray.hide} | control {(ray.myController.enabled ? "on" : "off")}";
    }
}
