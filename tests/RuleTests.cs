/*
 * Checks single rules through the scenes, using the helpers of SceneTests: how far from its note's
 * time a touch of each note type is judged perfect, early, late, bad or miss, where each rank
 * letter starts, when a result is saved, and how the chart editor changes, pastes, steps and plays
 * bars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the scenes rest on.
public partial class SceneTests
{
    /// <summary>
    /// t is how many seconds after the note the touch comes, so a negative t is early, and a null
    /// gesture uses the gesture listed for the type. Type 1 is still perfect at 0.09 when moved,
    /// but the same type with stationary misses at 0.096, and type 2 takes no judgement from began.
    /// </summary>
    [Theory]
    [InlineData(0, null, -0.065f, "perfect", 200000)]
    [InlineData(0, null, -0.09f, "early", 100000)]
    [InlineData(0, null, 0.09f, "late", 100000)]
    [InlineData(0, null, 0.099f, "bad", 0)]
    [InlineData(0, null, 0.101f, "miss", 0)]
    [InlineData(1, "moved", 0.09f, "perfect", 200000)]
    [InlineData(1, null, 0.096f, "miss", 0)]
    [InlineData(2, null, -0.099f, "perfect", 200000)]
    [InlineData(2, "began", 0, "", 0)]
    public void TouchesAreJudgedInTheWindowOfTheirNoteType(int type, string gesture, float t, string judged, int score)
    {
        note_arrange na = Play(0);
        Next(na).type = type;
        Touch(na, t, gesture);
        Assert.Equal(judged, Text("judgement"));
        // A perfect scores 200000 and an early or late touch scores 100000; the combo grows only
        // when the touch scores.
        Assert.Equal(score, na.score);
        Assert.Equal(score > 0 ? 1 : 0, na.combo);
    }

    [Fact]
    public void RankLettersChangeAtTheirBounds()
    {
        rank r = new GameObject("r").AddComponent<rank>();
        // Each bound gets its own letter, and one point below it gets the next letter down: 899999
        // is A, and 599999 is F.
        int[] bounds = { 1000000, 950000, 900000, 800000, 700000, 600000 };
        Assert.Equal("XZSABC", string.Concat(bounds.Select(r.getrank)));
        Assert.Equal("ZSABCF", string.Concat(bounds.Select(b => r.getrank(b - 1))));
    }

    [Fact]
    public void OnlyABetterScoreWithoutAutoplayIsSaved()
    {
        Play(0, true);
        Run("wait 5");
        Assert.Equal(("n", 0), (Saved(0).rank, Saved(0).score));
        note_arrange na = Play(0);
        Hit(na);
        Run("wait 5");
        Assert.Equal(("F", 200000), (Saved(0).rank, Saved(0).score));
        Play(0);
        Run("wait 5");
        Assert.Equal("0000000", Text("finalscore"));
        Assert.Equal(200000, Saved(0).score);
    }

    [Fact]
    public void EditorChangesDeletesAndClearsNotes()
    {
        arranger ar = Editor();
        Add(90, 0, 0);
        Add(90, 0, 2);
        Assert.Equal((1, 2), (ar.npf[0].notenum, ar.npf[0].notelist[0].type));
        Add(45, 1, 1);
        Run("type angle 90", "type trace 0", "call editor del");
        Assert.Equal((1, 1, 45), (ar.npf[0].notenum, ar.npf[0].notelist[0].trace, ar.npf[0].angle[0]));
        Run("call editor clear");
        Assert.Equal(0, ar.npf[0].notenum);
    }

    [Fact]
    public void EditorPastesABarLaterInTime()
    {
        arranger ar = Editor();
        Add(90, 0, 0);
        Run("call editor copy", "call editor getframe 2", "call editor paste");
        // At the 120 bpm that Editor types, bar 2 starts 2 * 2000 ms after bar 0, and the copied
        // note keeps its 500 ms offset, giving 4500.
        Assert.Equal(500 + 2 * 2000, ar.npf[2].notelist[0].starttime);
        Assert.Equal(90, ar.npf[2].angle[0]);
    }

    [Fact]
    public void EditorStepsBarsWithinZeroTo999()
    {
        Editor();
        Run("call editor getframe -1", "wait 0.02");
        Assert.Equal("0", Text("frame"));
        // getframe adds its argument to the bar and keeps the result within 0 to 999: -1 from bar
        // 0 stays at 0, and 1 past 999 stays at 999.
        Run("call editor getframe 999", "call editor getframe 1", "wait 0.02");
        Assert.Equal("999", Text("frame"));
    }

    [Fact]
    public void EditorPlaysFromTheBarAndStopsAtItsAngle()
    {
        Editor();
        Run("type angle 45", "call editor getframe 1", "call editor play play", "wait 2.1");
        Assert.Equal("2", Text("frame"));
        Assert.Equal(Mathf.Sin(45 / 2f * Mathf.Deg2Rad), Find("sigline").transform.rotation.z, 3);
        Run("call editor play stop");
        Assert.Equal(Mathf.Sin((90 + 2 * 360) / 2f * Mathf.Deg2Rad), Find("niddle").transform.rotation.z, 3);
        Assert.Equal(Mathf.Sin((90 + 2 * 180) / 2f * Mathf.Deg2Rad), Find("niddle2").transform.rotation.z, 3);
    }
}
