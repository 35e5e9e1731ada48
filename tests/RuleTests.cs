// The rules that the jobs rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests
{
    [Fact]
    public void InitialSlices_StandOnDistinctSlots()
    {
        // The rolls are not fixed, so a few generated levels are looked at.
        for (int boot = 0; boot < 15; boot++)
        {
            new Play(1);
            Circle circle = Play.Circle;
            // The gap between neighbouring slots in degrees: 8 slots gives 45.
            int step = 360 / circle.totalSlicesOnCircle;
            // Atan2(x, -y) measures the angle from straight down and then shifts it into 0 to 360:
            // a mesh right below the centre gives 0.
            double[] angles = Play.Slices(circle).Select(s => Play.Mesh(s).position - circle.transform.position)
                .Select(p => (Math.Atan2(p.x, -p.y) * 180 / Math.PI + 360) % 360).ToArray();
            Assert.Equal(circle.numberOfInitialSlices, angles.Length);
            // Each angle must be a whole number of slot steps, checked to one decimal place.
            Assert.All(angles, a => Assert.Equal(0, Math.IEEERemainder(a, step), 1));
            // Rounding before taking mod 360 makes 359.99 and 0 count as the same slot, so no
            // duplicates can slip past as different angles.
            Assert.Equal(angles.Length, angles.Select(a => Math.Round(a) % 360).Distinct().Count());
        }
    }

    [Fact]
    public void RetryAfterGameOver_RebuildsTheGeneratedLevelFromTheSavedParametersAndTextures()
    {
        Play play = new Play(1);
        string level = Describe();
        play.Tap();
        play.Throw(fit: false);
        // Three seconds covers the reload that follows game over.
        play.Run(3);
        // The retried level is rebuilt from the saved settings, not rolled again.
        Assert.False(Play.Manager.currentLevel.GetComponent<Level>().createARandomLevel);
        Assert.Equal(level, Describe());
    }

    /// <summary>
    /// Puts each circle's prefab, counts, speed, distance, direction or "random" and texture index
    /// into one string, followed by the background color and pattern index, so a single comparison
    /// finds any difference.
    /// </summary>
    static string Describe()
    {
        Manager manager = Play.Manager;
        return string.Join("; ", manager.currentLevel.GetComponent<Level>().circlesList.Select(o => o.GetComponent<Circle>()).Select(c =>
            $"{c.slicePrefab.name} {c.totalSlicesOnCircle} {c.numberOfInitialSlices} {c.speedOfRotation} {c.distanceOfRotation} " +
            $"{(c.randomDirectionOfMovement ? "random" : c.directionOfMovement)} {manager.texturesList.IndexOf(c.sliceTexture)}"))
            + $"; {manager.bgMaterialColor.color} {manager.patternsOfBG.FindIndex(p => p.texture == manager.bgMaterialTiles.mainTexture)}";
    }
}
