/// <summary>
/// Scene names that are chosen in code.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Follows the sense selection once the three roles are taken; it holds InstructionScreen.
    /// </summary>
    public const string PassedSenseSelect = "Intro_3_Instructions";
}
