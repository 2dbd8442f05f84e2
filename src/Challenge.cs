using System.Collections.Generic;

public class Challenge
{
    /// <summary>
    /// The challenge's key: the name of its puzzle scene.
    /// </summary>
    public string Id { get; set; }
    public string FriendlyName { get; set; }

    /// <summary>
    /// Seconds allowed per difficulty.
    /// </summary>
    public Dictionary<Difficulty, int> TimeLimits { get; set; }
}

public class ChallengeGroup
{
    public string Name { get; set; }
    public List<Challenge> Challenges { get; set; }
}
