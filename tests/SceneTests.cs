/*
 * Drives the game's scenes with no window: Host.Start builds a scene by its number, and Host.Do
 * runs one command such as wait, call, type, touch, drag, click or key. Application, Time, Input
 * and Player keep static state, so tests run one at a time and the constructor resets the data
 * paths before each one. Play, Next, Hit and Touch carry a level from the song list into the play
 * scene and then time touches against its next note.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a scene through the start's builders and drives it with the commands a user types.
// Saved files go to a temporary folder, and so does a copy of the resources where the editor saves.
public partial class SceneTests : IDisposable
{
    /// <summary>
    /// This is read once, before any test points dataPath at a copy, so the constructor can put the
    /// real folder back.
    /// </summary>
    static readonly string assets = Application.dataPath;
    /// <summary>
    /// The array is indexed by note type: type 0 is touched with began, type 1 with stationary and
    /// type 2 with moved.
    /// </summary>
    static readonly string[] gestures = { "began", "stationary", "moved" };
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, and Dispose
    /// deletes that folder with everything in it.
    /// </summary>
    readonly string saves = Directory.CreateTempSubdirectory().FullName;

    public SceneTests()
    {
        Console.SetOut(TextWriter.Null);
        Application.persistentDataPath = saves;
        Application.dataPath = assets;
    }

    public void Dispose() => Directory.Delete(saves, true);

    static void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Do(c);
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static float Alpha(string name) => Find(name).GetComponent<SpriteRenderer>().color.a;
    /// <summary>
    /// Reads the first line of config.json in the persistent folder as a config and picks one
    /// songlist entry by index.
    /// </summary>
    songscore Saved(int entry) => JsonUtility.FromJson<config>(File.ReadAllLines(Path.Combine(saves, "config.json"))[0]).songlist[entry];

    // From the song list to the play scene, as a player picks a level and starts.
    static note_arrange Play(int level, bool autoplay = false)
    {
        Host.Start(1);
        Run("wait 0.1", "call info setlevel " + level);
        // Five setauto calls turn autoplay on, as TheFifthTapTogglesAutoplay shows; fewer calls
        // leave it off.
        for (int i = 0; autoplay && i < 5; i++) Run("call info setauto");
        // After this 1.1 s wait, scene 2 has been built, as the song list test also checks.
        Run("call mask message 2", "enable mask switchscene", "wait 1.1");
        return Find("arrange").GetComponent<note_arrange>();
    }

    static note_info Next(note_arrange na)
    {
        while (na.note_num == 0) Run("wait 0.016");
        return na.previous_note[0].GetComponent<note_info>();
    }

    // Touches the next note with its gesture when its needle reaches it.
    static void Hit(note_arrange na)
    {
        note_info n = Next(na);
        while (Time.time + 1 / 60f < n.outtime) Run("wait 0.016");
        Run("touch " + gestures[n.type]);
    }

    // Touches the next note t seconds after its time.
    static void Touch(note_arrange na, float t, string gesture = null)
    {
        note_info n = Next(na);
        // Moves the note's time so that Time.time + 1/60 - outtime equals t; for t = 0.09, outtime
        // becomes 0.09 s before that moment, which makes the touch late.
        n.outtime = Time.time + 1 / 60f - t;
        Run("touch " + (gesture ?? gestures[n.type]));
    }

    void CopyAssets()
    {
        // Mirrors every file under Resources into saves/Assets, keeping the paths relative to the
        // assets folder, so scenes that write charts or configs change only the copy.
        string copy = Path.Combine(saves, "Assets");
        foreach (string f in Directory.GetFiles(Path.Combine(assets, "Resources"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, Path.GetRelativePath(assets, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to, true);
        }
        Application.dataPath = copy;
    }

    arranger Editor()
    {
        CopyAssets();
        Host.Start(4);
        // The chart fields are set first; with savepath test, the chart is saved to
        // Resources/texts/test.json under dataPath, where EditorWritesAChartAndLoadsItBack reads
        // it.
        Run("type bpm 120", "type delay 500", "type songwriter Kai", "type savepath test", "wait 0.05");
        return Find("editor").GetComponent<arranger>();
    }

    static void Add(int angle, int trace, int type) => Run("type angle " + angle, "type trace " + trace, "type type " + type, "call editor add");

    [Fact]
    public void TitleFadesInAndAKeyLeadsToTheSongList()
    {
        Host.Start(0);
        Run("wait 0.5");
        // After 0.5 s the fade's alpha is between 0.4 and 0.6, and portrait rotation has been
        // turned off.
        Assert.InRange(Alpha("fade"), 0.4f, 0.6f);
        Assert.False(Screen.autorotateToPortrait);
        Run("key");
        Assert.NotNull(Find("ripple(Clone)"));
        Run("wait 0.5");
        // The key starts a ripple, and the switch to scene 1 comes between 0.5 and 1.1 s after the
        // key.
        Assert.Equal(0, Player.scene);
        Run("wait 0.6");
        Assert.Equal(1, Player.scene);
    }

    [Fact]
    public void SongListShowsTheChosenSongAndCarriesItToPlay()
    {
        Host.Start(1);
        Run("wait 0.1");
        Assert.True(File.Exists(Path.Combine(saves, "config.json")));
        // With no score saved for the song yet, the list shows rank n and seven zeros.
        Assert.Equal(new[] { "Dawn", "Kai", "n", "0000000" }, new[] { Text("songname"), Text("composer"), Text("rank"), Text("score") });
        Run("drag scrollview 100", "wait 0.5");
        Assert.Equal("Dusk", Text("songname"));
        Assert.Equal("dusk", Find("scrollview").GetComponent<AudioSource>().clip.name);
        Assert.True(Find("tick").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("dusk", Find("background").GetComponent<Image>().sprite.name);
        Run("drag scrollview 300", "wait 0.5", "call scrollview addnode -1", "wait 0.5");
        Assert.Equal("Dawn", Text("songname"));
        // setlevel 7 still picks a chart, dawn_sp, and after setlevel -1 the level carried into
        // play is 0, with dawn_ez.
        Run("call info setlevel 7", "wait 0.05");
        Assert.Equal("dawn_sp", Find("data").GetComponent<songinfo>().notepath);
        Run("call info setlevel -1", "call mask message 2", "enable mask switchscene", "wait 1.1");
        Assert.Equal(2, Player.scene);
        songinfo data = Find("data").GetComponent<songinfo>();
        Assert.Equal(("Dawn", "dawn_ez", "songs/dawn", 0), (data.songname, data.notepath, data.songpath, data.level));
    }

    [Fact]
    public void TheFifthTapTogglesAutoplay()
    {
        Host.Start(1);
        // Four taps leave autoplay off; the fifth turns it on, and the wait lets the song and the
        // autoplay light follow.
        Run("wait 0.1", "call info setauto", "call info setauto", "call info setauto", "call info setauto");
        Assert.False(Find("data").GetComponent<songinfo>().autoplay);
        Run("call info setauto", "wait 1.1");
        Assert.True(Find("data").GetComponent<songinfo>().autoplay);
        Assert.True(Find("scrollview").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Alpha("autolight"), 2);
    }

    [Fact]
    public void TapSoundSettingIsSavedShownAgainAndUsedInPlay()
    {
        Host.Start(3);
        Run("wait 0.1");
        // The on button shows alpha 0.2 while the tap sound is off and 0.8 once it has been
        // switched on and written, even after a new scene start.
        Assert.Equal(0.2f, Find("on").GetComponent<Image>().color.a);
        Run("call tapsound switchbutton 1", "call tapsound write");
        Host.Start(3);
        Run("wait 0.1");
        Assert.Equal(0.8f, Find("on").GetComponent<Image>().color.a);
        Assert.True(Play(0).sound);
    }

    [Fact]
    public void CalibrationKeepsTheBiasUnder500MsAndSavesIt()
    {
        Host.Start(3);
        // The first 300 brings the bias to 300, the second 300 would reach 600 and is not taken,
        // and -100 leaves 200.
        Run("wait 0.1", "call calibrate addbias 300", "call calibrate addbias 300", "call calibrate addbias -100");
        Assert.Equal("延迟 200", Text("delay"));
        Run("call calibrate writebias", "wait 2.5");
        // The sample turns (200 + 200) * 180 / 1000 = 72 degrees, so |z| is near sin 36 degrees;
        // only one decimal place is checked.
        Assert.Equal(Mathf.Sin((200 + 200) * 180 / 1000f / 2 * Mathf.Deg2Rad), Mathf.Abs(Find("sample").transform.rotation.z), 1);
        Host.Start(3);
        Run("wait 0.1");
        Assert.Equal("延迟 200", Text("delay"));
        note_info first = Next(Play(0));
        // Time.time minus the song's time is the clock time at which the song started, so the
        // first note's time is that moment plus 1.2 s.
        Assert.Equal(Time.time - Find("geer").GetComponent<AudioSource>().time + 1.2f, first.outtime, 3);
    }

    [Fact]
    public void PlayingAChartJudgesTouchesAndTurnsTheNeedles()
    {
        // A 1 in tapsound.txt switches the tap sound on before the play scene reads the file.
        File.WriteAllText(Path.Combine(saves, "tapsound.txt"), "1\n");
        note_arrange na = Play(0);
        Assert.Equal("dawn", Find("geer").GetComponent<AudioSource>().clip.name);
        GameObject first = na.previous_note[0];
        Mesh ring = Find("ring").GetComponent<MeshFilter>().mesh;
        Hit(na);
        Assert.True(ring == null);
        Assert.True(first.GetComponent<AudioSource>().enabled);
        Run("wait 0.1");
        Assert.True(first.transform.Find("effect").gameObject.activeSelf);
        Assert.NotNull(Find("circle(Clone)"));
        Assert.Equal((180f, 90f), (Find("niddle").GetComponent<rotate>().speed, Find("niddle2").GetComponent<rotate>().speed));
        for (int i = 0; i < 4; i++) Hit(na);
        Run("wait 0.05", "key");
        // Five perfects at 200000 each make 1000000, with a combo of 5.
        Assert.Equal(("1000000", "5"), (Text("score"), Text("combo")));
        Assert.Equal(0.5f, Alpha("指针"), 2);
    }

    [Fact]
    public void PauseStopsTimeAndTheSong()
    {
        Play(0);
        float t = Time.time;
        Run("call pause setPause", "wait 1");
        Assert.Equal(t, Time.time);
        Assert.False(Find("geer").GetComponent<AudioSource>().isPlaying);
        Run("call pause setPause", "wait 0.5");
        Assert.True(Find("geer").GetComponent<AudioSource>().isPlaying);
        Assert.True(Time.time > t);
    }

    [Fact]
    public void TheResultShowsIsSavedAndTheSongListShowsIt()
    {
        note_arrange na = Play(1);
        Touch(na, 0.09f);
        Assert.Equal("late", Text("judgement"));
        for (int i = 0; i < 5; i++) Hit(na);
        Assert.Null(Find("board"));
        Hit(na);
        Run("wait 1.2");
        // One late and six perfects over seven notes give 1000000 * 6.5 / 7 = 928571.4, which is
        // shown as 0928571 and ranked S because it lies from 900000 up to just below 950000.
        Assert.Equal(new[] { "S", "0928571", "7", "6", "1", "0", "0", "FULL COMBO" },
            new[] { "grade", "finalscore", "maxcombo", "perfect", "good", "bad", "miss", "fullcombo" }.Select(Text));
        Assert.Equal((928571, "S"), (Saved(1).score, Saved(1).rank));
        // Restart leads back to the song list, where level 1 shows the saved result.
        Run("click restart", "wait 0.1", "call info setlevel 1", "wait 0.1");
        Assert.Equal(("S", "0928571"), (Text("rank"), Text("score")));
    }

    [Fact]
    public void TheEndMenuOpensTheSettingsOrQuits()
    {
        Play(0, true);
        Run("wait 5");
        Assert.Equal("ALL PERFECT", Text("fullcombo"));
        // The setting button opens scene 3, and the start button on a second result board quits.
        Run("click setting", "wait 0.1");
        Assert.Equal(3, Player.scene);
        Play(0, true);
        Run("wait 5", "click start");
        Assert.True(Player.quit);
    }

    [Fact]
    public void EditorWritesAChartAndLoadsItBack()
    {
        arranger ar = Editor();
        Add(90, 0, 0);
        Add(90, 1, 1);
        Run("call editor getframe 1", "type speed 2", "call editor setspeed");
        Add(270, 0, 2);
        Run("wait 0.05");
        Assert.True(Find("note1(Clone)").transform.Find("noteslide").gameObject.activeSelf);
        Run("call editor savejson");
        string saved = File.ReadAllText(Path.Combine(Application.dataPath, "Resources/texts/test.json"));
        writeinfo chart = JsonUtility.FromJson<writeinfo>(saved);
        // With speed 2 set on bar 1, the chart keeps the speeds 180 and 360, and the third note
        // lands at 2750 ms.
        Assert.Equal(new long[] { 500, 1000, 2750 }, chart.notelist.Select(n => n.starttime));
        Assert.Equal(new float[] { 180, 360 }, chart.speed1);
        Host.Start(4);
        Run("type savepath test", "wait 0.05", "call editor loadjson", "wait 0.05");
        Assert.Equal(new[] { "120", "500", "Kai" }, new[] { "bpm", "delay", "songwriter" }.Select(f => Find(f).GetComponent<InputField>().text));
        Run("call editor savejson");
        // Loading the chart into a fresh editor scene and saving it again must give the same text,
        // so no field is lost on the round trip.
        Assert.Equal(saved, File.ReadAllText(Path.Combine(Application.dataPath, "Resources/texts/test.json")));
    }

    [Fact]
    public void SongListWritesTheConfigOfEverySongAtThreeLevels()
    {
        CopyAssets();
        Host.Start(1);
        Run("wait 0.1", "call scrollview initconfig");
        config c = JsonUtility.FromJson<config>(File.ReadAllLines(Path.Combine(Application.dataPath, "Resources/configs/config.json"))[0]);
        Assert.Equal(6, c.songnum);
        Assert.Equal("Dawn0 Dawn1 Dawn2 Dusk0 Dusk1 Dusk2", string.Join(" ", c.songlist.Select(s => s.songname + s.level)));
        Assert.All(c.songlist, s => Assert.Equal("n", s.rank));
    }

    [Fact]
    public void DialogShowsALineTheButtonAnimatesThePendulumSwings()
    {
        Host.Start(5);
        Run("wait 0.1", "call dialog setdialog");
        Assert.Contains(Text("line"), File.ReadAllText(Path.Combine(assets, "Resources/documents/dialogs.txt")).Split('\n'));
        Run("call dialog setdialog hello there", "call button onclick", "wait 0.4");
        Assert.Equal("hello there", Text("line"));
        Assert.Equal("isclicked", Find("button").GetComponent<Animator>().trigger);
        Assert.NotEqual(0, Find("pendulum").transform.rotation.z);
    }
}
