// Plays the example's scene 0 through the stand-in's host side, frame by frame, with PlayerPrefs
// in a file of the test's own.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    const float Frame = 1 / 60f;

    public Play(int level = 0)
    {
        Host.PlayerPrefsFile(Path.GetTempFileName());
        PlayerPrefs.SetInt("level", level);
        Host.Register(Scene0.Build);
        SceneManager.LoadScene(0);
        Run(1);
    }

    public static Manager Manager => Object.FindObjectOfType<Manager>();
    public static Circle Circle => Manager.currentLevel.GetComponent<Level>().circlesList[Manager.numberOfCircleInLevel].GetComponent<Circle>();
    public static SliceMovement[] Slices(Circle circle) => circle.slicesList.Where(s => s).Select(s => s.GetComponent<SliceMovement>()).ToArray();
    public static Transform Mesh(SliceMovement slice) => slice.transform.GetChild(0).GetChild(0);

    public void Run(float seconds)
    {
        for (int frame = 0; frame < seconds / Frame; frame++)
        {
            Host.Step(Frame);
        }
    }

    public void Tap()
    {
        Host.Press();
        Host.Step(Frame);
    }

    /// <summary>Taps when the rotating slice would land clear of every fitted slice, or, to collide, on one.</summary>
    public SliceMovement Aim(bool fit)
    {
        for (int frame = 0; frame < 900; frame++, Host.Step(Frame))
        {
            SliceMovement slice = Slices(Circle).FirstOrDefault(s => !s.hasBeenThrown);
            if (!slice)
            {
                continue;
            }
            Vector3 landing = slice.transform.position + slice.transform.rotation * new Vector3(0, -1, 0);
            float radius = Mesh(slice).GetComponent<MeshCollider>().radius;
            float nearest = Slices(Circle).Where(s => s.sliceHasFitted).Min(s => (Mesh(s).position - landing).magnitude);
            if (fit ? nearest > 2.1f * radius : nearest < radius)
            {
                Tap();
                return slice;
            }
        }
        Assert.Fail("the rotating slice never came to a place to throw it");
        return null;
    }

    /// <summary>Runs until the thrown slice has fitted or is destroyed.</summary>
    public void Throw(bool fit)
    {
        SliceMovement slice = Aim(fit);
        for (int frame = 0; slice && !slice.sliceHasFitted && frame < 300; frame++)
        {
            Host.Step(Frame);
        }
    }

    /// <summary>Throws until every slot of the current circle is filled.</summary>
    public void Fill()
    {
        do
        {
            Throw(fit: true);
        }
        while (Manager.currentNumberOfSlices < Manager.totalNumberOfSlicesOnCircle);
    }
}
