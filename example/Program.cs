using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds level 0, then reads one line a step from standard input.
/// "[N] [Button ...] [Axis=value ...]" holds those for N frames (the buttons go down in the first);
/// "click X Y" clicks at that GUI point in the next frame. After each line it prints what the GUI
/// drew in the last frame, one line a control.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Host.BuildLevel = Levels.Build;
        Levels.Build(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            if (words.Length == 3 && words[0] == "click")
            {
                Host.Click(Number(words[1]), Number(words[2]));
                Host.Step();
            }
            else
            {
                var buttons = new List<string>();
                var axes = new Dictionary<string, float>();
                foreach (string word in words)
                {
                    int equals = word.IndexOf('=');
                    if (equals > 0) axes[word.Substring(0, equals).Replace('_', ' ')] = Number(word.Substring(equals + 1));
                    else if (int.TryParse(word, out int n)) frames = n;
                    else buttons.Add(word.Replace('_', ' '));
                }
                Host.Hold(buttons, axes);
                Host.Step(frames);
                Host.Hold();
            }
            foreach (var control in Host.Drawn) Console.WriteLine("  " + control);
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
