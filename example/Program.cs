/*
 * Boots the game, runs one second of it and prints the screen, then reads commands line by line
 * from standard input. Each valid command drives Host and is followed by a fresh print. A print
 * shows Red's state, the non-empty texts under the active parts of the known scene roots, and the
 * GUI labels drawn. It also shows only the entries added since the previous print to four recorded
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ChartboostSDK;
using UnityEngine;

/// <summary>
/// The example host: boots the game, runs its first second, then reads commands from standard input
/// (click X Y, key Escape, wait SECONDS, frames N, quit) and prints what the screen shows after each.
/// </summary>
public static class Program
{
    // The scene roots whose texts are shown.
    static readonly string[] s_aRoots = { "Red", "Menu", "LevelCommon", "Level01" };
    /// <summary>
    /// These are the counts of entries already printed from each recorded list, kept between
    /// prints.
    /// </summary>
    static int s_iURL, s_iCB, s_iGA, s_iSound;

    public static void Main(string[] args)
    {
        Red red = Boot.Start(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "red-example"));
        Host.Wait(1f);
        Print(red);
        string strLine;
        // Reading stops when the game asks to quit, when input ends, or on the quit command.
        while (!Application.quitRequested && (strLine = Console.ReadLine()) != null)
        {
            // Runs of spaces split as one, and blank lines are skipped.
            string[] a = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0)
            {
                continue;
            }
            try
            {
                switch (a[0])
                {
                    // Click and key each run one frame, so the print shows the effect.
                    case "click": Host.Click(F(a[1]), F(a[2])); Host.Frame(); break;
                    case "key": Host.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Host.Frame(); break;
                    case "wait": Host.Wait(F(a[1])); break;
                    case "frames": for (int i = int.Parse(a[1]); i > 0; i--) Host.Frame(); break;
                    case "quit": return;
                    // Unknown commands fall through to the usage message.
                    default: throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing argument (IndexOutOfRange), a bad number (Format) or an unknown key
                // name (Argument) prints usage and skips the screen print.
                Console.WriteLine("commands: click X Y | key Escape | wait SECONDS | frames N | quit");
                continue;
            }
            Print(red);
        }
    }

    static float F(string s)
    {
        // The invariant culture makes "0.5" parse the same under any locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Print(Red red)
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "-- {0:0.00} s, Red: {1}", Time.time, red.GetState().m_strName));
        foreach (string strRoot in s_aRoots)
        {
            // The leading slash matches only top-level objects.
            GameObject root = GameObject.Find("/" + strRoot);
            if (root)
            {
                Texts(root.transform);
            }
        }
        foreach (string s in GUI.drawn)
        {
            Console.WriteLine("  gui " + s);
        }
        New("url", Application.openedURLs, ref s_iURL);
        New("chartboost", Chartboost.calls, ref s_iCB);
        New("analytics", GoogleAnalyticsV3.logged, ref s_iGA);
        New("sound", AudioSource.played, ref s_iSound);
        if (Application.quitRequested)
        {
            Console.WriteLine("  quit requested");
        }
    }

    // The texts of the active TextMeshes under t.
    static void Texts(Transform t)
    {
        TextMesh text = t.GetComponent<TextMesh>();
        // Empty texts, such as the placeholders of message fields, are left out.
        if (text != null && text.text != string.Empty)
        {
            Console.WriteLine("  text " + t.name + ": " + text.text);
        }
        foreach (Transform k in t)
        {
            // An inactive child hides its whole subtree.
            if (k.gameObject.activeSelf)
            {
                Texts(k);
            }
        }
    }

    // The entries recorded since the last print.
    static void New(string strWhat, List<string> list, ref int iSeen)
    {
        // For example, with 3 entries and iSeen 1, entries 1 and 2 are printed and iSeen becomes
        // 3.
        for (; iSeen < list.Count; iSeen++)
        {
            Console.WriteLine("  " + strWhat + " " + list[iSeen]);
        }
    }
}
