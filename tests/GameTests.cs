/*
 * Drives the game through Host command strings such as "go door", "e", "q" and "wait 1.48", then
 * checks the outcome through named scene objects, the scene's PlayerRay and AudioSource.played,
 * which the engine stub fills with each sound's clip name, volume and time. xUnit builds a new
 * GameTests for every test, so each one gets its own Host. The engine stub keeps objects, routines
 * and the sound log in static fields, so tests must not overlap, and the assembly attribute turns
 * parallel runs off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each thing the player does, driven as a player would, through the start's own scenes and commands.
public class GameTests
{
    /// <summary>
    /// Runs once per test. The menu tests also build a plain new Host(), after which scene 0 is
    /// active.
    /// </summary>
    readonly Host game = new Host(1);

    /// <summary>
    /// Looked up on every use rather than cached, because a scene load clears Engine.objects and
    /// builds new objects.
    /// </summary>
    static PlayerRay Ray => UnityEngine.Object.FindObjectOfType<PlayerRay>();
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Reads "open" from the nearest Animator at or above the named object, so a part under an
    /// animated parent reports that parent's state. It throws if the object is gone or inactive,
    /// since Find then gives null.
    /// </summary>
    static bool Open(string name) => Find(name).transform.GetComponentInParent<Animator>().GetBool("open");
    /// <summary>
    /// Null before any sound has played; otherwise the clip name of the latest recorded sound.
    /// </summary>
    static string LastSound => AudioSource.played.Count == 0 ? null : AudioSource.played.Last().clip;

    void Do(params string[] commands)
    {
        foreach (var c in commands)
            game.Run(c);
    }

    [Fact]
    public void MenuPlayShowsBlinkingLoadingThenLoadsTheGameOnce()
    {
        // bannersAsked is static and may already count asks from earlier tests, so the test reads
        // a baseline and checks only the difference.
        int banners = ReklamScript.bannersAsked;
        var menu = new Host();
        Assert.Equal(banners + 1, ReklamScript.bannersAsked);
        var text = Find("LoadingText").GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("", text.text);
        menu.Run("play");
        Assert.Equal("Loading", text.text);
        menu.Run("wait 1.48");
        // Halfway alpha at 1.48 s, within 0.05, is the blink check.
        Assert.Equal(0.5f, text.color.a, 0.05f);
        menu.Run("play");
        Assert.Equal(banners + 3, ReklamScript.bannersAsked);
        // At 1.48 + 1.45 = 2.93 s after the first play the menu is still scene 0. By 3.03 s the
        // game scene is active and has a PlayerRay, so the load lands in that window.
        menu.Run("wait 1.45");
        Assert.Equal(0, SceneManager.activeScene);
        menu.Run("wait 0.1");
        Assert.Equal(1, SceneManager.activeScene);
        Assert.NotNull(Ray);
    }

    [Fact]
    public void ButtonSoundPlaysThroughAudioManagerAtItsVolumeAfterItsDelay()
    {
        var menu = new Host();
        var button = UnityEngine.Object.FindObjectOfType<PlaySound>();
        Assert.Equal(1, button.volume);
        button.volume = 0.7f;
        button.delay = 0.5f;
        // Read before the press so the delay can be measured from it.
        float pressed = Time.time;
        menu.Run("play");
        Assert.Empty(AudioSource.played);
        menu.Run("wait 0.5");
        var (clip, volume, time) = AudioSource.played.Single();
        Assert.Equal(("click", 0.7f), (clip, volume));
        // The 0.02 s tolerance allows about one frame of 1/60 ≈ 0.017 s.
        Assert.Equal(pressed + 0.5f, time, 0.02f);
    }

    [Fact]
    public void AimSetsPromptsAndCrosshairAndNothingInReachClearsThem()
    {
        Do("go door");
        Assert.Equal(("Press E", "Open", true), (Ray.pressEObj.text, Ray.infoText.text, Ray.handButton.activeSelf));
        Assert.Equal("small", Ray.crosshair.sprite.name);
        Do("go painting");
        Assert.Equal("big", Ray.crosshair.sprite.name);
        Do("look away");
        // Looking at nothing in reach resets every prompt and shrinks the crosshair back to
        // "small".
        Assert.Equal(("", "", false, "small"), (Ray.pressEObj.text, Ray.infoText.text, Ray.handButton.activeSelf, Ray.crosshair.sprite.name));
        Do("go mainkey");
        Assert.Equal("Take mainkey", Ray.infoText.text);
    }

    [Fact]
    public void DeadPlayerIsOfferedNothing()
    {
        // Dying first must block the prompt, the door and every sound.
        Do("die", "go door", "e");
        Assert.Equal(("", false), (Ray.pressEObj.text, Open("door")));
        Assert.Empty(AudioSource.played);
    }

    [Fact]
    public void TakeItemShowsItInTheHandAndDestroysTheWorldObject()
    {
        Do("go mainkey", "e");
        Assert.Equal("mainkey", Ray.movingObjName);
        Assert.True(Ray.handMainKey.activeSelf);
        // Find gives null once the taken world object is destroyed.
        Assert.Null(Find("mainkey"));
        Assert.Equal("takeSound", LastSound);
    }

    [Fact]
    public void TakingWhileHoldingSwapsSoOnlyOneItemIsHeld()
    {
        Do("go mainkey", "e", "go casekey", "hand");
        Assert.Equal("casekey", Ray.movingObjName);
        Assert.Equal((false, true), (Ray.handMainKey.activeSelf, Ray.handCaseKey.activeSelf));
        // Compared as two-decimal strings, so tiny float error from the transform math does not
        // fail the test.
        Assert.Equal(Ray.handMainKey.transform.position.ToString(), Find("mainkey").transform.position.ToString());
    }

    [Fact]
    public void TakeableWithAnotherTagOnlyPlaysTheTakeSound()
    {
        Do("go bottle", "e");
        // The bottle is takeable but not held, so nothing enters the hand and the world object
        // stays.
        Assert.Equal("", Ray.movingObjName);
        Assert.NotNull(Find("bottle"));
        Assert.Equal("takeSound", LastSound);
    }

    [Fact]
    public void DropRespawnsTheHeldItemAtTheHandWithTheSoundLater()
    {
        Do("go hammer", "e", "wait 0.1");
        Assert.True(Ray.dropBTN.activeSelf);
        float dropped = Time.time;
        Do("q", "wait 0.1");
        Assert.Equal(("", false, false), (Ray.movingObjName, Ray.handHammer.activeSelf, Ray.dropBTN.activeSelf));
        Assert.Equal(Ray.handHammer.transform.position.ToString(), Find("hammer").transform.position.ToString());
        Assert.NotNull(Find("hammer").GetComponent<Takeable>());
        Do("wait 0.2");
        Assert.Equal("dropSound", LastSound);
        // The sound lands 0.3 s after the time read before "q", within one frame, and the 0.1 s
        // wait after "q" ends before it.
        Assert.Equal(dropped + 0.3f, AudioSource.played.Last().time, 0.02f);
        Do("go casekey", "e", "drop");
        // The "drop" command also drops, bringing back the case key that taking had destroyed.
        Assert.NotNull(Find("casekey"));
    }

    [Fact]
    public void DropButtonHidesWhenThePlayerDies()
    {
        Do("go hammer", "e", "die");
        Assert.False(Ray.dropBTN.activeSelf);
    }

    [Fact]
    public void DeleteSyringeEmptiesTheHandAndSpawnsNothing()
    {
        Do("go hypodermic", "e", "syringe", "wait 0.5");
        Assert.Equal(("", false), (Ray.movingObjName, Ray.handHypodermic.activeSelf));
        Assert.Null(Find("hypodermic"));
        // Even after 0.5 s no drop sound comes, unlike an ordinary drop.
        Assert.DoesNotContain(AudioSource.played, p => p.clip == "dropSound");
    }

    [Fact]
    public void DoorsOpenCloseStayLockedAndJumpscareOnEveryPress()
    {
        Do("go door", "e");
        Assert.Equal((true, "doorOpen"), (Open("door"), LastSound));
        Do("e");
        Assert.Equal((false, "doorClose"), (Open("door"), LastSound));
        Do("go blackdoor", "e");
        Assert.Equal((false, "lockedDoor"), (Open("blackdoor"), LastSound));
        Do("go scaredoor", "e", "e");
        Assert.True(Find("scareface").activeSelf);
        // Two presses give two screams, yet the door never opens.
        Assert.Equal(2, AudioSource.played.Count(p => p.clip == "scream"));
        Assert.False(Open("scaredoor"));
    }

    [Fact]
    public void BlackKeyLockOpensOnlyWithTheBlackKey()
    {
        Do("go blacklock", "e");
        // Pressing the lock without the black key adds no Rigidbody and leaves the door locked.
        Assert.Equal((null, true), (Find("blacklock").GetComponent<Rigidbody>(), Ray.blackDOor.locked));
        Do("go blackkey", "e", "go blacklock", "e");
        Assert.NotNull(Find("blacklock").GetComponent<Rigidbody>());
        Assert.Equal((false, "unlockDoor"), (Ray.blackDOor.locked, LastSound));
        Do("go blackdoor", "e");
        Assert.True(Open("blackdoor"));
    }

    [Fact]
    public void SafeBoxOpensItsParentOnlyWithTheCaseKey()
    {
        Do("go safebox", "e");
        Assert.False(Open("safe"));
        Do("go casekey", "e", "go safebox", "e");
        Assert.True(Open("safe"));
    }

    [Fact]
    public void PlankAndMainLockPromptOnlyWithTheirItem()
    {
        Do("go plank");
        Assert.Equal("", Ray.infoText.text);
        Do("go hammer", "e", "go plank");
        Assert.Equal(("Press E", "Hit"), (Ray.pressEObj.text, Ray.infoText.text));
        Do("go mainlock");
        Assert.Equal("", Ray.infoText.text);
        Do("go mainkey", "e", "go mainlock");
        Assert.Equal(("Press E", "Open"), (Ray.pressEObj.text, Ray.infoText.text));
    }

    [Fact]
    public void CarPartsOpenAndCloseWithCarSounds()
    {
        Do("go hood", "e");
        // Car parts play at half volume.
        Assert.Equal((true, "carOpen", 0.5f), (Open("hood"), LastSound, AudioSource.played.Last().volume));
        Do("e");
        Assert.Equal((false, "carClose"), (Open("hood"), LastSound));
    }

    [Fact]
    public void GarageButtonOneTogglesAndItsTimerClosesTheDoor()
    {
        var garage = UnityEngine.Object.FindObjectOfType<GarageDoor>();
        Do("go garagebutton", "e");
        Assert.Equal((true, true, "garageDoor"), (garage.garageAnimator.GetBool("open"), garage.timerdown, LastSound));
        // Still open 9.9 s after the press but shut by 10.1 s, so the timer fires between the two.
        Do("wait 9.9");
        Assert.True(garage.garageAnimator.GetBool("open"));
        Do("wait 0.2");
        Assert.Equal((false, false), (garage.garageAnimator.GetBool("open"), garage.timerdown));
        Do("e", "e");
        Assert.Equal((false, true), (garage.garageAnimator.GetBool("open"), garage.timerdown));
    }

    [Fact]
    public void GarageButtonTwoOnlyOpensAndStartsNoTimer()
    {
        var garage = UnityEngine.Object.FindObjectOfType<GarageDoor>();
        Do("go garagebutton2", "e", "e", "wait 11");
        Assert.Equal((true, false), (garage.garageAnimator.GetBool("open"), garage.timerdown));
        // Eleven seconds and a second press later the door is still open, and only the first press
        // played a sound.
        Assert.Equal(1, AudioSource.played.Count(p => p.clip == "garageDoor"));
    }

    [Fact]
    public void WardrobeOpensAndClosesWithTheCloseSoundLater()
    {
        Do("go wardrobe", "e");
        Assert.Equal((true, "cupboardOpen"), (Open("wardrobe"), LastSound));
        float closed = Time.time;
        Do("e", "wait 0.15");
        // 0.15 s after the press the door is already shut, but the close sound has not come yet.
        Assert.Equal((false, "cupboardOpen"), (Open("wardrobe"), LastSound));
        Do("wait 0.1");
        Assert.Equal("cupboardClose", LastSound);
        // The close sound comes 0.2 s after the press, within one frame.
        Assert.Equal(closed + 0.2f, AudioSource.played.Last().time, 0.02f);
    }

    [Fact]
    public void DrawerSlidesOutAndBack()
    {
        var drawer = Find("drawer").GetComponent<Drawer>();
        float shut = drawer.transform.position.z;
        Do("go drawer", "e", "wait 2");
        Assert.Equal((true, false, "drawerOpen"), (drawer.open, drawer.close, LastSound));
        // After 2 s the drawer has slid out by pullDistance along -z, and closing brings it back
        // to the start within 0.01.
        Assert.Equal(shut - drawer.pullDistance, drawer.transform.position.z, 0.01f);
        Do("e", "wait 2");
        Assert.Equal((false, true, "drawerClose"), (drawer.open, drawer.close, LastSound));
        Assert.Equal(shut, drawer.transform.position.z, 0.01f);
    }

    [Fact]
    public void HideOffersExitOnlyAfterTheEntryAndGivesControlBackAtTheEndOfTheExit()
    {
        Do("go closet", "e");
        // Player control is taken away at the moment of the press, before the hiding animation
        // runs.
        Assert.False(Ray.myController.enabled);
        Do("wait 1");
        Assert.True(Open("closet"));
        Do("wait 1.3");
        // At 2.3 s hiding is not yet offered as over, and by 2.45 s the player is inside with the
        // closet shut.
        Assert.Equal(("Hide", false), (Ray.infoText.text, Ray.hide));
        Do("wait 0.15");
        Assert.Equal(("Exit", true, false), (Ray.infoText.text, Ray.hide, Open("closet")));
        var holder = Ray.hidePlaceHolderCam.transform;
        Assert.Equal(Find("closetinside").transform.position.z, holder.position.z, 0.1f);
        float facing = holder.forward.x;
        Do("mouse 20 0");
        // Mouse movement while hidden turns the holder camera; precision 2 compares to two
        // decimals.
        Assert.NotEqual(facing, holder.forward.x, 2);
        Do("go door");
        // Aiming at a door while hidden does not end hiding.
        Assert.True(Ray.hide);
        Do("e", "wait 2.1", "e", "wait 0.2");
        Assert.False(Ray.myController.enabled);
        Do("wait 0.15");
        // After the last press control is still off at 0.2 s and back by 0.35 s, with the hiding
        // camera off.
        Assert.Equal((true, false, false), (Ray.myController.enabled, Ray.hide, Ray.hidePlaceHolderCam.enabled));
    }

    [Fact]
    public void InitClearsPromptsHeldItemAndHiding()
    {
        Do("go hammer", "e", "go closet", "e", "wait 2.5");
        // Called straight on the PlayerRay while it holds the hammer and hides, so Init must undo
        // both.
        Ray.Init();
        Assert.Equal(("", "", "", false), (Ray.pressEObj.text, Ray.infoText.text, Ray.movingObjName, Ray.hide));
    }
}
