/// <summary>
/// This class is to communicate the time elapsed across scenes when a challenge is incomplete.
/// </summary>
public static class DeafStaticTimeKeeper
{
    /// <summary>
    /// Whole seconds elapsed, carried into the next scene.
    /// </summary>
    public static int ElapsedFullSeconds;
}
