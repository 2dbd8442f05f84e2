/*
 * Fixed message lists for the text writer panels: a welcome sequence meant to be read in order,
 * and a set of tips. The entries use <b> rich-text tags for emphasis.
 */
using System.Collections.Generic;

/// <summary>
/// Messages for the text writer panels.
/// </summary>
public static class Dialogue
{
    public static readonly List<string> WelcomeMessages = new List<string>
    {
        "Greetings, lifeforms. Your species has been selected for <b>evaluation</b>.",
        "Three of you will be tested together. Each of you will be deprived of one sense.",
        "One team leader creates a team. The other two enter its <b>team code</b>.",
        "Cooperate. Your performance will be noted."
    };

    /// <summary>
    /// Each tip stands on its own, unlike the welcome messages, which build on one another.
    /// </summary>
    public static readonly List<string> TipsForSuccess = new List<string>
    {
        "Always try to communicate everything you see and hear.",
        "Clicking replay will assign you a different role.",
        "The deaf cannot hear you. <b>Show</b> them what you mean.",
        "The blind cannot see you. <b>Tell</b> them what you see.",
        "The mute cannot speak. Ask them questions they can answer without words."
    };
}
