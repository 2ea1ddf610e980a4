/*
 * Plays the game through the example's scene, with one scene per test. Each test gets its own
 * instance, whose fields build a new Scene that empties the engine and sets time back to 0, and
 * whose constructor captures the console and runs the first frame. Walk and Press each end with a
 * frame, as the console loop does, so the asserts after them see the state that frame left. Sounds
 * reads the played events from the captured console, and Shown and Parameter read the texts on
 * screen and the audio parameters.
 */
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, as Unity's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the example's scene: walking, buttons and frames.</summary>
public class GameTests
{
    readonly Scene scene = new Scene();
    readonly StringWriter console = new StringWriter();

    public GameTests()
    {
        System.Console.SetOut(console);
        Engine.Frame();
    }

    void Walk(string name)
    {
        Assert.True(scene.Walk(name));
        // The frame runs Update once with the player in the new trigger before the test looks.
        Engine.Frame();
    }

    static void Press(string button)
    {
        // Buttons are cleared at the end of each frame, so the press counts for exactly this
        // frame.
        Engine.Press(button);
        Engine.Frame();
    }

    void Place(string musician, string spot)
    {
        Walk(musician);
        // Fire1 at the musician hires, then Fire1 at the spot places; the steps must come in this
        // order.
        Press("Fire1");
        Walk(spot);
        Press("Fire1");
    }

    /// <summary>The sounds played since the last call.</summary>
    string[] Sounds()
    {
        // Substring(7) drops the "sound: " prefix; Trim first removes a trailing carriage return
        // that Split leaves on "\r\n" line ends.
        var lines = console.ToString().Split('\n').Where(l => l.StartsWith("sound: ")).Select(l => l.Trim().Substring(7)).ToArray();
        // Clearing makes each call return only the sounds since the previous one.
        console.GetStringBuilder().Clear();
        return lines;
    }

    static string[] Shown() => UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

    static float Parameter(string name)
    {
        RuntimeManager.StudioSystem.getParameterByName(name, out var value);
        return value;
    }

    /// <summary>
    /// Sets the band's levels directly, with no musicians placed, and runs one frame before the
    /// asserts.
    /// </summary>
    void Band(int drums, int bass, int guitar)
    {
        scene.sfx.drums = drums;
        scene.sfx.bass = bass;
        scene.sfx.guitar = guitar;
        Engine.Frame();
    }

    [Fact]
    public void SeeAMusician()
    {
        Walk("Ann");
        // Ann's skills, drums 2, bass 0 and guitar 1, show row by row as Good, Awful and Okay, the
        // names that PlayStyleNamesTheSkill checks.
        Assert.Equal(new[] { "Ann", "Good", "Awful", "Okay", "fire1: hire" }, Shown());
        Walk("away");
        Assert.Empty(Shown());
    }

    [Fact]
    public void HireCarriesOneMusicianAtATime()
    {
        Walk("Ann");
        Press("Fire1");
        Assert.Equal(new[] { "event:/Hire" }, Sounds());
        Assert.Equal(scene.places["Ann"], scene.manager.currentlyCarrying);
        Assert.Equal(new[] { "Carrying", "Ann", "Good", "Awful", "Okay" }, Shown());

        Walk("Ben");
        Press("Fire1");
        Assert.Equal(new[] { "event:/Wrong" }, Sounds());
        Assert.Contains("You are already carrying a musician", Shown());
        Assert.Equal(scene.places["Ann"], scene.manager.currentlyCarrying);
    }

    [Fact]
    public void PlaceStandsTheMusicianOnTheSpot()
    {
        Walk("Ann");
        Press("Fire1");
        Walk("drums");
        // Walking to a spot while carrying a musician sets its outline width to 10.
        Assert.Equal(10, scene.places["drums"].GetComponent<Outline>().OutlineWidth);
        Assert.Contains("fire1: place the musician", Shown());
        Sounds();

        Press("Fire1");
        Assert.Equal(new[] { "event:/Place" }, Sounds());
        Assert.Equal(3, scene.sfx.drums);
        Assert.Null(scene.manager.currentlyCarrying);
        Walk("away");
        var ann = scene.places["Ann"].transform;
        // Half a second after placing, which is 30 frames, Ann's height scale is expected to have
        // moved off 1.
        Engine.Run(0.5f);
        Assert.NotEqual(1, ann.localScale.y);
        Assert.Equal(new[] { "Ann", "Good", "Awful", "Okay" }, Shown());
    }

    [Fact]
    public void TakeBackCarriesThePlacedMusicianAgain()
    {
        Place("Ben", "bass");
        // Waits a second first, since a take-back within a second of placing does nothing, as
        // TakingBackWithinASecondOfPlacingDoesNothing shows.
        Engine.Run(1);
        Walk("away");
        Walk("bass");
        Assert.Contains("fire1: take the musician back", Shown());
        Sounds();

        Press("Fire1");
        Assert.Equal(new[] { "event:/Hire" }, Sounds());
        Assert.Equal(0, scene.sfx.bass);
        Assert.Equal(scene.places["Ben"], scene.manager.currentlyCarrying);
    }

    [Fact]
    public void SingingNeedsAPlacedMusicianAndToggles()
    {
        Walk("mic");
        // Before any musician is placed, the mic shows no prompt.
        Assert.Empty(Shown());

        Place("Cat", "guitar");
        Walk("mic");
        Assert.Contains("SING", Shown());
        Sounds();
        Press("Fire1");
        Assert.Equal((1f, "STOP SINGING", true), (Parameter("Sing"), scene.mic.txt.text, scene.mic.isSinging));
        Assert.Equal(new[] { "event:/Button" }, Sounds());
        Press("Fire1");
        Assert.Equal((0f, "SING", false), (Parameter("Sing"), scene.mic.txt.text, scene.mic.isSinging));
    }

    [Fact]
    public void TheBandIsHeard()
    {
        Place("Ben", "drums");
        Place("Ann", "bass");
        Place("Cat", "guitar");
        // Each parameter is the placed musician's skill plus one: Ben's drums 1 gives 2, Ann's
        // bass 0 gives 1 and Cat's guitar 2 gives 3. The score is their sum, 6.
        Assert.Equal((2f, 1f, 3f, 6), (Parameter("Drums"), Parameter("Bass"), Parameter("Guitar"), scene.sfx.score));
        Assert.Equal((0.2f, 2f), (Parameter("False"), Parameter("Crowd")));
    }

    [Fact]
    public void TheCrowdFollowsTheBand()
    {
        Place("Ann", "drums");
        Place("Ben", "bass");
        Place("Cat", "guitar");
        Walk("mic");
        Press("Fire1");
        // 25 seconds are 1500 frames, long enough for the crowd to reach 100.
        Engine.Run(25);
        Assert.Equal(100, scene.crowd.transform.childCount);
        var first = scene.crowd.transform.GetChild(0).GetComponent<Member>();
        Assert.False(first.fadeIn);
        Assert.NotEqual(0, first.person.transform.localScale.x);

        // Stops the song: the crowd is still 100 after half a second and has dropped to 80 after
        // 1.1 seconds, the size expected for a full band not singing.
        Press("Fire1");
        Engine.Run(0.5f);
        Assert.Equal(100, scene.crowd.transform.childCount);
        Engine.Run(0.6f);
        Assert.Equal(80, scene.crowd.transform.childCount);
    }

    [Fact]
    public void TheSkullOpensTheWorlds()
    {
        Walk("skull");
        Assert.Equal(new[] { "fire1: pick up the skull" }, Shown());
        Press("Fire1");
        Assert.Equal(new[] { "event:/World" }, Sounds());
        Assert.True(scene.manager.canSwitchWorlds);
        Assert.Single(Shown(), t => t.StartsWith("The skull is yours"));
        // The picked-up skull is gone, so its name can no longer be walked to.
        Assert.False(scene.Walk("skull"));
    }

    [Fact]
    public void SwitchWorldsFlipsBeachAndEgypt()
    {
        Walk("skull");
        Press("Fire1");
        Sounds();
        Press("Fire2");
        Assert.Equal((false, true), (scene.manager.wBeach.activeSelf, scene.manager.wEgypt.activeSelf));
        Assert.Equal(new[] { "event:/World" }, Sounds());
        // Waits a second, since a second Fire2 within one second switches nothing.
        Engine.Run(1);
        Press("Fire2");
        Assert.Equal((true, false), (scene.manager.wBeach.activeSelf, scene.manager.wEgypt.activeSelf));
    }

    [Theory]
    [InlineData(0, 0, 0, false, 0, 0, 0)]
    [InlineData(1, 1, 1, false, 2, 3, 10)]
    [InlineData(3, 3, 3, true, 100, 0, 0.2f)]
    [InlineData(3, 3, 3, false, 80, 0, 1)]
    [InlineData(3, 3, 2, false, 50, 0, 2)]
    [InlineData(3, 2, 0, false, 20, 1, 3)]
    [InlineData(0, 3, 0, false, 2, 3, 10)]
    [InlineData(2, 0, 0, false, 100, 0, 0.2f)]
    public void CrowdSizeAndSpawnRangeFollowTheBandState(int drums, int bass, int guitar, bool singing, int size, float min, float max)
    {
        // Each case starts from a full crowd, after 15 seconds of singing with a full band. Then
        // it sets the case's singing and band, and checks the spawn range after one frame.
        scene.mic.isSinging = true;
        Band(3, 3, 3);
        Engine.Run(15);
        scene.mic.isSinging = singing;
        Band(drums, bass, guitar);
        Assert.Equal((min, max), (scene.crowd.spawnRange.x, scene.crowd.spawnRange.y));
        // 1.1 seconds let the crowd grow or shrink to the case's size.
        Engine.Run(1.1f);
        Assert.Equal(size, scene.crowd.transform.childCount);
    }

    [Theory]
    [InlineData(1, 1, 1, 2, 2)]
    [InlineData(3, 1, 0, 0.2f, 2)]
    [InlineData(2, 3, 0, 0, 1)]
    public void SingManagerSetsFalseAndCrowd(int drums, int bass, int guitar, float falseValue, float crowdValue)
    {
        Band(drums, bass, guitar);
        Assert.Equal((falseValue, crowdValue), (Parameter("False"), Parameter("Crowd")));
    }

    /// <summary>
    /// Skill 3 is past the named levels and gives "Unknown".
    /// </summary>
    [Theory]
    [InlineData(0, "Awful")]
    [InlineData(1, "Okay")]
    [InlineData(2, "Good")]
    [InlineData(3, "Unknown")]
    public void PlayStyleNamesTheSkill(int skill, string label) => Assert.Equal(label, scene.manager.playStyle(skill));

    [Fact]
    public void TakingBackWithinASecondOfPlacingDoesNothing()
    {
        Place("Ann", "drums");
        Sounds();
        Press("Fire1");
        Assert.Empty(Sounds());
        Assert.Equal(3, scene.sfx.drums);
        Assert.Null(scene.manager.currentlyCarrying);
    }

    [Fact]
    public void Fire2SwitchesNothingBeforeTheSkullOrWithinASecond()
    {
        Press("Fire2");
        Assert.True(scene.manager.wBeach.activeSelf);
        Walk("skull");
        Press("Fire1");
        // The first Fire2 after the pickup switches to Egypt; the one 0.9 seconds later makes no
        // sound and leaves Egypt on.
        Press("Fire2");
        Engine.Run(0.9f);
        Sounds();
        Press("Fire2");
        Assert.Empty(Sounds());
        Assert.True(scene.manager.wEgypt.activeSelf);
    }
}
