// The host's player loop: loads scene 0 and runs in real time at about 60 frames a second; each line
// on standard input is a tap, and the end of input quits. It prints a line whenever what a player
// would see changes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The last value printed under each name, so Show writes a line only when a value differs from
    /// it.
    /// </summary>
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "tap-to-throw");
        Directory.CreateDirectory(folder);
        Host.PlayerPrefsFile(Path.Combine(folder, "PlayerPrefs.txt"));
        Host.Register(Scene0.Build);
        SceneManager.LoadScene(0);

        int taps = 0;
        bool inputOpen = true;
        // Reads standard input on its own thread so the frame loop never blocks: each line adds a
        // tap, and end of input clears inputOpen.
        new Thread(() =>
        {
            while (Console.ReadLine() != null)
            {
                Interlocked.Increment(ref taps);
            }
            Volatile.Write(ref inputOpen, false);
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        // Keeps going after input ends until every queued tap has been played, so taps piped in
        // from a file are all used.
        while (Volatile.Read(ref inputOpen) || Volatile.Read(ref taps) > 0)
        {
            Thread.Sleep(16);
            // At most one tap is used per frame: three lines that arrive together become presses
            // on three successive frames.
            if (Volatile.Read(ref taps) > 0)
            {
                Interlocked.Decrement(ref taps);
                Host.Press();
            }
            double now = clock.Elapsed.TotalSeconds;
            // The step is the real time since the previous frame, sleep included; the first step
            // measures from when the clock started.
            Host.Step((float)(now - last));
            last = now;
            Report();
        }
    }

    static void Report()
    {
        Manager manager = UnityEngine.Object.FindObjectOfType<Manager>();
        // Nothing is printed while no active Manager is found or its level text is still null.
        if (!manager || manager.levelText.text == null)
        {
            return;
        }
        Show("panel", manager.homeUI.activeSelf ? "home" : manager.ingameUI.activeSelf ? "in game" : "after game");
        Show("level", manager.homeUI.activeSelf ? manager.homeLevelText.text : manager.levelText.text);
        if (manager.ingameUI.activeSelf)
        {
            Show("percentage", manager.percentageText.text);
            // The count is shown from one, so a value of 0 reads 1 of 3.
            Show("circle", manager.numberOfCircleInLevel + 1 + " of 3");
        }
        Show("run", manager.gameIsGameOver ? "game over" : "playing");
    }

    static void Show(string what, string value)
    {
        // A name not yet shown reads as null, so a null first value prints nothing.
        if (shown.GetValueOrDefault(what) != value)
        {
            shown[what] = value;
            Console.WriteLine(what + ": " + value);
        }
    }
}
