// The host example: does Unity's part for the game through the stand-ins in stubs/. It loads a
// scene, pumps frames at a fixed frame time, passes on clicks, typing and launch-monitor shots
// from a script file (one command a line), and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    const float FrameTime = 0.05f;

    /// <summary>
    /// Runs every command of the script in order; a failing line is reported with its 1-based
    /// number and the run goes on, so the exit code is 0 even then, and 2 only for a wrong argument
    /// count.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- SCRIPT_FILE");
            return 2;
        }
        var lines = File.ReadAllLines(args[0]);
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("line {0}: {1}: {2}", i + 1, e.GetType().Name, e.Message);
            }
            // Errors the Engine gathered while this line ran are printed after it and charged to
            // the same line.
            foreach (var e in Engine.TakeErrors())
                Console.WriteLine("line {0}: {1}: {2}", i + 1, e.GetType().Name, e.Message);
        }
        return 0;
    }

    static void Run(string line)
    {
        // The command is the first word; the rest, trimmed, is its argument, and it is empty when
        // the line is one word.
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "game":
                // The rules are set on the newly loaded scene's CGameManager before any frame
                // runs; a name matching no member of GAME_RULES_TYPE, compared without regard to
                // letter case, makes Enum.Parse throw, which Main reports.
                Engine.LoadScene("Main");
                CGameManager.instance.gameRulesType = (CGameManager.GAME_RULES_TYPE)Enum.Parse(typeof(CGameManager.GAME_RULES_TYPE), rest, true);
                Engine.Step(FrameTime);
                break;
            case "scene":
                Engine.LoadScene(rest);
                break;
            case "login":
                var names = rest.Split(' ');
                // Needs two words; a single word gives an IndexOutOfRangeException, reported by
                // Main.
                SignInService.SignIn(names[0], names[1]);
                break;
            case "frames":
                Frames(int.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "wait":
                // Seconds become whole frames rounded up: wait 1 gives 1 / 0.05 = 20, and the 1e-3
                // keeps float error from pushing an exact multiple to 21; wait 0.12 gives 2.4, so
                // 3 frames.
                Frames((int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime - 1e-3));
                break;
            case "click":
                UIHost.Click(rest);
                break;
            case "send":
                // The last word is the message and everything before it is the object path, which
                // may hold spaces; with no space, Substring gets a length of -1 and throws.
                int lastSpace = rest.LastIndexOf(' ');
                UIHost.Find(rest.Substring(0, lastSpace)).SendMessage(rest.Substring(lastSpace + 1));
                break;
            case "type":
                Type(rest);
                break;
            case "shot":
                LaunchMonitor.Send(Flight(rest));
                break;
            case "units":
                if (rest != "yards" && rest != "meters")
                    throw new ArgumentException("units yards or units meters");
                UnitsConverter.Instance.SetMetric(rest == "meters");
                break;
            case "exitpanel":
                ShowExitPanel();
                break;
            case "show":
                // With no argument, every root is listed.
                foreach (var shown in UIHost.Show(rest.Length == 0 ? null : rest))
                    Console.WriteLine(shown);
                break;
            default:
                throw new ArgumentException("unknown command " + command);
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(FrameTime);
    }

    /// <summary>PATH and TEXT split at the longest leading words that name an object.</summary>
    static void Type(string rest)
    {
        // Prefixes are tried longest first, and at least one word is always left as text: for
        // Form/Name Ann Lee, Form/Name Ann is tried before Form/Name, which, if found, gets Ann
        // Lee; a single word throws.
        var words = rest.Split(' ');
        for (int k = words.Length - 1; k > 0; k--)
        {
            string path = string.Join(" ", words.Take(k));
            if (Engine.Find(path) != null)
            {
                UIHost.Type(path, string.Join(" ", words.Skip(k)));
                return;
            }
        }
        throw new KeyNotFoundException("No object in " + rest);
    }

    static LaunchMonitorFlight Flight(string rest)
    {
        var flight = new LaunchMonitorFlight();
        // Each word is key=value with an invariant-culture number, so 12.5 and not 12,5; extra
        // spaces are skipped, and fields that are not named stay 0.
        foreach (var pair in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var keyValue = pair.Split('=');
            float value = float.Parse(keyValue[1], CultureInfo.InvariantCulture);
            switch (keyValue[0])
            {
                case "carry": flight.Carry = value; break;
                case "roll": flight.Roll = value; break;
                case "offline": flight.Offline = value; break;
                case "side": flight.SideAngle = value; break;
                case "sidespin": flight.SideSpin = value; break;
                case "backspin": flight.BackSpin = value; break;
                case "speed": flight.BallSpeed = value; break;
                case "launch": flight.LaunchAngle = value; break;
                case "height": flight.ApexHeight = value; break;
                case "time": flight.FlightTime = value; break;
                case "clubspeed": flight.ClubSpeed = value; break;
                default: throw new ArgumentException("unknown shot value " + keyValue[0]);
            }
        }
        return flight;
    }

    /// <summary>
    /// The skills-assessment exit panel, a dialog of another part of the program, shown with
    /// handlers that print which button was clicked.
    /// </summary>
    static void ShowExitPanel()
    {
        var prefab = Resources.Load<GameObject>("Prefabs/SkillsAssessmentExitPanel");
        // The panel goes under the first registered UIRoot, so a loaded scene with one enabled is
        // needed; the handlers are in place before Show is called.
        var panel = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab).GetComponent<SkillsAssessmentExitPanelView>();
        panel.OnNewSAClick = go => Console.WriteLine("exit panel: new skills assessment clicked");
        panel.OnRepeatSAClick = go => Console.WriteLine("exit panel: repeat skills assessment clicked");
        panel.OnExitClick = go => Console.WriteLine("exit panel: exit clicked");
        panel.Show();
    }
}
