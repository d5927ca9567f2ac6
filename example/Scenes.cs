/*
 * Builds both scenes in code. Register lists the Menu builder and then the Game builder, so
 * LoadScene(0) runs Menu and LoadScene(1) runs Game. Each builder first makes an AudioManager
 * whose clip fields are filled by reflection, then adds that scene's objects. Game connects every
 * PlayerRay field to an object it creates and places each interactive object on the Interact layer
 * that the ray's mask selects. It makes the five item prefabs first and removes them from
 * Engine.objects, then lays out the scene's own copies at the same spots.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

// The two scenes of the build, made in code where Unity would load them from scene files.
public static class Scenes
{
    // The layer that PlayerRay's ray sees.
    public const int Interact = 8;

    public static void Register()
    {
        // Clearing first keeps the list at two entries when a new Host registers again, so the
        // indices stay 0 for the menu and 1 for the game.
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.Add(Menu);
        SceneManager.scenesInBuild.Add(Game);
    }

    // Scene 0: the menu, with its Play button.
    static void Menu()
    {
        Audio();
        var loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        // Points the loader at index 1, the game scene, and gives it the text that Status reads;
        // Serialize writes these private fields.
        Serialize(loader, "scene", 1);
        Serialize(loader, "loadingText", new GameObject("LoadingText").AddComponent<Text>());
        new GameObject("PlayButton").AddComponent<PlaySound>().sfx = new AudioClip { name = "click" };
    }

    // Scene 1: the player and one of each thing PlayerRay acts on, in a row 5 m ahead, 3 m apart.
    static void Game()
    {
        Audio();
        new GameObject("Executioner").AddComponent<Executioner>();
        var scare = new GameObject("scareface");
        // The scare face stays hidden until jumpscare.JUMPSCARED activates it.
        scare.SetActive(false);
        var js = new GameObject("jumpscare").AddComponent<jumpscare>();
        js.scareObject = scare;
        js.scareSound = new AudioClip { name = "scream" };

        var player = new GameObject("Player");
        // The tag lets Camera.main find this camera, which Run relies on to turn the view.
        var cam = new GameObject("MainCamera") { tag = "MainCamera" };
        cam.transform.parent = player.transform;
        // Set after parenting, with the player at the origin, so the camera keeps a local eye
        // height of 1.6 m.
        cam.transform.position = new Vector3(0, 1.6f, 0);
        cam.AddComponent<Camera>();
        var holder = new GameObject("HidePlaceHolderCam");
        // Starts disabled; Status reports the hide camera only while it is enabled.
        holder.AddComponent<Camera>().enabled = false;

        var ray = player.AddComponent<PlayerRay>();
        ray.myController = player.AddComponent<FirstPersonController>();
        ray.crosshair = new GameObject("Crosshair").AddComponent<Image>();
        ray.smallCrosshair = new Sprite { name = "small" };
        ray.bigCrosshair = new Sprite { name = "big" };
        // 1 << 8 = 256, a mask that selects only layer 8.
        ray.myRayLayer = 1 << Interact;
        ray.pressEObj = new GameObject("PressE").AddComponent<Text>();
        ray.infoText = new GameObject("InfoText").AddComponent<Text>();
        ray.hidePlaceHolderCam = holder.GetComponent<Camera>();
        ray.moouseLookForHide = holder.AddComponent<MouseLookForHide>();
        ray.handButton = new GameObject("HandButton");
        ray.syringeButton = new GameObject("SyringeButton");
        ray.dropBTN = new GameObject("DropButton");
        ray.handMainKey = Hand(cam, "mainkey");
        ray.handBlackkey = Hand(cam, "blackkey");
        ray.handCaseKey = Hand(cam, "casekey");
        ray.handHypodermic = Hand(cam, "hypodermic");
        ray.handHammer = Hand(cam, "hammer");

        // Thing uses x and then increments it, so objects go 3 m apart: the third one made lands
        // at (6, 1, 5).
        int x = 0;
        GameObject Thing(string name, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag, layer = Interact };
            go.transform.position = new Vector3(3 * x++, 1, 5);
            return go;
        }
        GameObject Item(string tag) { var go = Thing(tag, tag); go.AddComponent<Takeable>(); return go; }
        GameObject Prefab(string tag) { var go = Item(tag); Engine.objects.Remove(go); return go; }
        // Adds the Animator before T, so a Door or Hide always has an Animator on its own object
        // to hold "open".
        T With<T>(GameObject go) where T : Component, new() { go.AddComponent<Animator>(); return go.AddComponent<T>(); }

        ray.mainKey = Prefab("mainkey");
        ray.blackKey = Prefab("blackkey");
        ray.caseKey = Prefab("casekey");
        ray.hypodermic = Prefab("hypodermic");
        ray.hammer = Prefab("hammer");
        // Resetting x puts the scene items on the prefabs' spots, mainkey at x 0 through hammer at
        // x 12. Later objects continue from x 15 (bottle) to x 57 (painting).
        x = 0;
        foreach (var tag in new[] { "mainkey", "blackkey", "casekey", "hypodermic", "hammer" })
            Item(tag);
        // The bottle can be taken but keeps the Untagged tag, unlike the key and tool items, whose
        // tag is their name.
        Thing("bottle").AddComponent<Takeable>();
        With<Door>(Thing("door"));
        ray.blackDOor = With<Door>(Thing("blackdoor"));
        ray.blackDOor.locked = true;
        var scareDoor = With<Door>(Thing("scaredoor"));
        // The scare door is both locked and marked as the jumpscare door.
        scareDoor.jumpscaredDoor = scareDoor.locked = true;
        Thing("blacklock", "blackkeydoor");
        var safebox = Thing("safebox", "safebox");
        // The safebox is made a child of "safe" at the same spot, so Status finds the safe's
        // Animator through GetComponentInParent.
        var safe = new GameObject("safe");
        safe.transform.position = safebox.transform.position;
        safe.AddComponent<Animator>();
        safebox.transform.parent = safe.transform;
        Thing("plank", "plank");
        Thing("mainlock", "mainlock");
        Thing("hood", "carparts").AddComponent<Animator>();
        Thing("garagebutton", "garagebutton");
        Thing("garagebutton2", "garagebutton2");
        // Made without Thing, so the garage is off the Interact layer and the ray never hits it;
        // only the two buttons reach it.
        var garage = new GameObject("garage").AddComponent<GarageDoor>();
        garage.garageAnimator = garage.gameObject.AddComponent<Animator>();
        Thing("wardrobe", "wardrobe").AddComponent<Animator>();
        var drawer = Thing("drawer").AddComponent<Drawer>();
        // The drawer faces -z, toward the player, so Drawer slides it from z 5 to 4.6 when opened.
        drawer.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
        var hide = With<Hide>(Thing("closet"));
        hide.anim = hide.GetComponent<Animator>();
        hide.hideCam = new GameObject("closetinside").transform;
        // The hide camera sits 0.6 m above and 0.5 m behind the closet at (54, 1, 5), at (54, 1.6,
        // 5.5).
        hide.hideCam.position = hide.transform.position + new Vector3(0, 0.6f, 0.5f);
        hide.openSfx = new AudioClip { name = "closetOpen" };
        hide.closeSfx = new AudioClip { name = "closetClose" };
        Thing("painting").AddComponent<Crosshair>();
    }

    static void Audio()
    {
        var go = new GameObject("AudioManager");
        go.AddComponent<AudioSource>();
        var audio = go.AddComponent<AudioManager>();
        // Each public AudioClip field gets a clip named after the field, so unlockDoor plays a
        // clip named "unlockDoor" and sounds can be told apart in output.
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, new AudioClip { name = f.Name });
    }

    // A hand object: held in front of the camera, out of the ray's path, shown only while held.
    static GameObject Hand(GameObject cam, string item)
    {
        var go = new GameObject("hand " + item);
        go.transform.parent = cam.transform;
        // Offsets are in world axes: 0.4 m right, 0.4 m down and 0.5 m ahead of the camera's
        // position.
        go.transform.position = cam.transform.position + new Vector3(0.4f, -0.4f, 0.5f);
        go.SetActive(false);
        return go;
    }

    // What Unity's serializer does for a private [SerializeField] field.
    static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
