// One test a job of the game, each from the example's scene 0.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts from a new Play, which points PlayerPrefs at a new temporary file, saves the
/// level it is given (0 by default), loads scene 0 and runs one second, so every test begins on the
/// home screen of that saved level.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Counts every live object of type T, so the ParticleSystem counts below are running totals of
    /// all effects still alive, not only the ones made by the last step.
    /// </summary>
    static int Count<T>() => Object.FindObjectsOfType(typeof(T)).Length;

    [Fact]
    public void Start_ShowsTheSavedLevelAndOnlyTheFirstCircleWithItsInitialSlices()
    {
        Play play = new Play();
        Manager manager = Play.Manager;
        Assert.True(manager.homeUI.activeSelf);
        Assert.False(manager.ingameUI.activeSelf);
        // A saved level of 0 is shown as "Level 1": the label is one more than the saved value.
        Assert.Equal("Level 1", manager.homeLevelText.text);
        Assert.Equal(manager.levelsList[0].name, manager.currentLevel.name);
        Level level = manager.currentLevel.GetComponent<Level>();
        // Only the first of the level's three circles starts out active.
        Assert.Equal(new[] { true, false, false }, level.circlesList.Select(c => c.activeSelf));
        Assert.Equal(Play.Circle.numberOfInitialSlices, Play.Slices(Play.Circle).Count(s => s.sliceHasFitted));
        Assert.All(level.circlesList, c => Assert.Contains(c.GetComponent<Circle>().sliceTexture, manager.texturesList));
        Assert.Contains(manager.bgMaterialColor.color, manager.colorsOfBG);
        Assert.Contains(manager.bgMaterialTiles.mainTexture, manager.patternsOfBG.Select(p => p.texture));

        // Loading scene 0 again must leave exactly one Globals, and it must be the same object as
        // before, so it outlives the reload and no second copy stays behind.
        Globals globals = Object.FindObjectOfType<Globals>();
        SceneManager.LoadScene(0);
        play.Run(1);
        Assert.Same(globals, Assert.Single(Object.FindObjectsOfType(typeof(Globals))));
    }

    [Fact]
    public void FirstTap_StartsTheRunAndReleasesASliceWithoutThrowingIt()
    {
        // Tap presses and steps one frame, and Run(1) then lets the start of the run play out.
        Play play = new Play();
        play.Tap();
        play.Run(1);
        Manager manager = Play.Manager;
        Assert.False(manager.homeUI.activeSelf);
        Assert.True(manager.ingameUI.activeSelf);
        // Exactly one slice is not fitted, and it has not been thrown yet: it waits for the next
        // tap.
        Assert.False(Assert.Single(Play.Slices(Play.Circle), s => !s.sliceHasFitted).hasBeenThrown);
        // The current circle's share, one of its three slots, from the first tap on.
        Assert.Equal("33%", manager.percentageText.text);
    }

    [Fact]
    public void Throw_FitsAndReleasesTheNext_TheLastOneFlashesAndSlowsTime()
    {
        Play play = new Play();
        play.Tap();
        play.Throw(fit: true);
        // One fitted throw raises the share from 33% to 67%, which is two of the three slots.
        Assert.Equal("67%", Play.Manager.percentageText.text);
        Assert.Equal(1, Count<ParticleSystem>());
        // A tenth of a second after the fit, a new slice is waiting unthrown.
        play.Run(0.1f);
        Assert.Single(Play.Slices(Play.Circle), s => !s.hasBeenThrown);

        // This throw fills the third slot, and the flash shows on the very frame of the tap.
        SliceMovement last = play.Aim(fit: true);
        Assert.True(Play.Manager.flashImage.activeSelf);
        play.Run(0.9f);
        // Slow motion falls inside a window: the time scale is 0.02 after 0.9 seconds of Run
        // frames and back to 1 after 1.1 seconds.
        Assert.Equal(0.02f, Time.timeScale);
        play.Run(0.2f);
        Assert.Equal(1, Time.timeScale);
        play.Run(1);
        Assert.True(last.sliceHasFitted);
        Assert.Equal("100%", Play.Manager.percentageText.text);
    }

    [Fact]
    public void ThrowOntoATakenSlot_EndsTheRunAndReloadsTheSameLevel()
    {
        Play play = new Play();
        play.Tap();
        Manager manager = Play.Manager;
        // Aim with fit false taps when the landing point lies within one collider radius of a
        // fitted slice, and Throw stops waiting as soon as the slice is destroyed.
        play.Throw(fit: false);
        Assert.True(manager.gameIsGameOver);
        Assert.Empty(Play.Slices(Play.Circle));
        Assert.Equal(2, Count<ParticleSystem>());

        // The reload comes between 1.9 and 2.1 seconds after the collision: the Manager is the
        // same object at 1.9 and a new one at 2.1.
        play.Run(1.9f);
        Assert.Same(manager, Play.Manager);
        play.Run(0.2f);
        Assert.NotSame(manager, Play.Manager);
        Assert.True(Play.Manager.homeUI.activeSelf);
        // Losing does not advance the saved level, so the same first level is loaded again.
        Assert.Equal("Level 1", Play.Manager.homeLevelText.text);
        Assert.Equal(manager.levelsList[0].name, Play.Manager.currentLevel.name);
    }

    [Fact]
    public void FilledCircle_FinishesAndTheLevelMovesOnToTheNextCircle()
    {
        Play play = new Play();
        play.Tap();
        Circle first = Play.Circle;
        // Fill keeps throwing fitted slices until currentNumberOfSlices reaches
        // totalNumberOfSlicesOnCircle.
        play.Fill();
        Manager manager = Play.Manager;
        // The first circle's icon gets its shadow and takes the circle's secondary slice color.
        Assert.True(manager.circleUIList[0].GetComponent<Shadow>().enabled);
        Assert.Equal(first.secondaryColorOfSlice, manager.circleUIList[0].color);
        Assert.All(Play.Slices(first), s => Assert.False(Play.Mesh(s).GetComponent<MeshCollider>().enabled));
        Assert.Equal(3, Count<ParticleSystem>());

        play.Run(2.9f);
        // Moving the level by -20 on x brings circle 1 to where circle 0 was, since circles stand
        // 20 units apart.
        Assert.Equal(-20, manager.currentLevel.transform.position.x);
        Assert.Equal(1, manager.numberOfCircleInLevel);
        Assert.True(Play.Circle.gameObject.activeSelf);
        // The new circle holds only its initial slices at first, and 0.2 seconds later one more
        // slice is released.
        Assert.Equal(Play.Circle.numberOfInitialSlices, Play.Slices(Play.Circle).Length);
        play.Run(0.2f);
        Assert.Single(Play.Slices(Play.Circle), s => !s.hasBeenThrown);
    }

    [Fact]
    public void ThirdCircle_CompletesTheLevelAndTheNextIsGenerated()
    {
        Play play = new Play();
        play.Tap();
        play.Fill();
        play.Fill();
        play.Fill();
        // After 1.6 seconds the end screen shows, and the saved level has gone from 0 to 1.
        play.Run(1.6f);
        Assert.True(Play.Manager.afterGameUI.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("level"));

        play.Run(3);
        // Saved level 1 shows as "Level 2", and that level is one generated at random.
        Assert.Equal("Level 2", Play.Manager.homeLevelText.text);
        Assert.True(Play.Manager.currentLevel.GetComponent<Level>().createARandomLevel);
        Assert.False(Object.FindObjectOfType<Globals>().isNewLevel);
    }

    [Theory]
    [InlineData(1, new[] { 5, 8, 10, 11, 13 }, 70, 150, -2.5f, -3.2f)]
    [InlineData(25, new[] { 8, 10, 11, 13 }, 70, 160, -2.6f, -3.2f)]
    [InlineData(150, new[] { 10, 11, 13 }, 120, 260, -3f, -3.75f)]
    public void GeneratedLevel_RollsThreeCirclesInTheRangesOfItsTier(int level, int[] slots, int minSpeed, int maxSpeed, float nearest, float farthest)
    {
        new Play(level);
        Level generated = Play.Manager.currentLevel.GetComponent<Level>();
        Assert.Equal(3, generated.circlesList.Count);
        for (int i = 0; i < 3; i++)
        {
            Circle circle = generated.circlesList[i].GetComponent<Circle>();
            // Circles sit at local x 0, 20 and 40.
            Assert.Equal(i * 20, circle.transform.localPosition.x);
            Assert.Contains(circle.totalSlicesOnCircle, slots);
            // The prefab follows the position of the slot count in the fixed list: 10 slots gives
            // index 2, so slicesPrefabsList[2].
            Assert.Same(generated.slicesPrefabsList[Array.IndexOf(new[] { 5, 8, 10, 11, 13 }, circle.totalSlicesOnCircle)], circle.slicePrefab);
            // At least two slots always stay open: with 5 slots, between 1 and 3 slices start
            // fitted.
            Assert.InRange(circle.numberOfInitialSlices, 1, circle.totalSlicesOnCircle - 2);
            Assert.InRange(circle.speedOfRotation, minSpeed, maxSpeed - 1);
            Assert.InRange(circle.distanceOfRotation, farthest, nearest);
        }
    }

    [Fact]
    public void Ranks_RevealTheBadgesWhoseThresholdIsAtOrBelowTheSavedLevel()
    {
        new Play(1);
        Manager manager = Play.Manager;
        // With a saved level of 1, the badges with thresholds 0 and 1 are revealed and the one
        // with threshold 3 is not.
        Assert.Equal(new[] { 0, 1, 3 }, manager.levelOfEachRankList);
        Assert.Equal(new[] { manager.rankSpritesList[0], manager.rankSpritesList[1], manager.defaultRankImage }, manager.rankImagesList.Select(i => i.sprite));
        Assert.Equal(new[] { true, true, false }, manager.rankImagesList.Select(i => i.GetComponent<Shadow>().enabled));
        // The hidden badge keeps the default image, with no shadow, drawn in black at alpha 0.2.
        Assert.Equal(new Color(0, 0, 0, 0.2f), manager.rankImagesList[2].color);
    }

    [Fact]
    public void EverySixthCheckForAd_ShowsAnAdAndStartsTheCountAgain()
    {
        // Console output is captured because the test finds the ad only through the line "an ad
        // was shown".
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Play play = new Play();
            PlayerPrefs.SetInt("ad", 3);
            play.Tap();
            // Both slices of a collision call GameOver, and each call counts once.
            play.Throw(fit: false);
            play.Run(1);
            // The two GameOver calls of one collision raise the count from 3 to 5, which is still
            // short of an ad.
            Assert.Equal(5, PlayerPrefs.GetInt("ad"));
            Assert.DoesNotContain("an ad was shown", output.ToString());

            // The 2 seconds let the reload finish, following the one second already run.
            play.Run(2);
            play.Tap();
            play.Throw(fit: false);
            play.Run(1);
            // The second collision's two checks pass six: one of them shows the ad and restarts
            // the count, which ends at 1.
            Assert.Equal(1, PlayerPrefs.GetInt("ad"));
            Assert.Single(output.ToString().Split('\n'), line => line.Contains("an ad was shown"));
        }
        finally
        {
            // The real console comes back even when an assertion fails, so later tests still write
            // to it.
            Console.SetOut(console);
        }
    }
}
