using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as the console host starts it: every static of the game and
/// the stand-ins is set back to its first value (collections empty), then the first scene loads.
/// </summary>
public abstract class GameTest
{
    private static List<KeyValuePair<FieldInfo, object>> _firstValues;
    private readonly StringWriter _output = new StringWriter();

    protected GameTest()
    {
        _firstValues ??= typeof(GlobalSettings).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsInitOnly && !f.IsLiteral)
            .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        foreach (var first in _firstValues)
        {
            var empty = first.Value is ICollection && !(first.Value is Array);
            first.Key.SetValue(null, empty ? Activator.CreateInstance(first.Value.GetType()) : first.Value);
        }
        Console.SetOut(_output);
        Host.Start();
    }

    /// <summary>
    /// What was printed since the last call: logs, sounds, vibrations.
    /// </summary>
    protected string Printed()
    {
        var printed = _output.ToString();
        _output.GetStringBuilder().Clear();
        return printed;
    }

    protected static string Run(params string[] lines)
    {
        var screen = string.Empty;
        foreach (var line in lines)
        {
            screen = Host.Run(line);
        }
        return screen;
    }

    protected static void Type(string code)
    {
        foreach (var digit in code)
        {
            Host.Run("click " + digit);
        }
    }

    protected static void Reload(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Run("wait 0");
    }

    /// <summary>
    /// This phone hosts a Wi-Fi team that two more phones join: the menu loads for the team.
    /// </summary>
    protected static void HostTeam()
    {
        Run("click ChooseTeamLead", "click PlayButton", "click CreateWifiGameButton", "join", "join");
    }

    /// <summary>
    /// The digits that the headphone check reads aloud.
    /// </summary>
    protected string PlayedCode()
    {
        Printed();
        Run("click PlayCodeButton", "wait 5");
        return string.Concat(System.Text.RegularExpressions.Regex.Matches(Printed(), @"Sound: (\d)").Select(m => m.Groups[1].Value));
    }

    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static string TextOf(string name) => Find<Text>(name).text;

    protected static bool Shown(string name) => Host.Find(name) != null;
}
