public enum Difficulty
{
    Easy,
    Medium,
    Hard
}

public enum Direction
{
    Up,
    Down,
    Left,
    Right
}

public interface INetworkedMonkey
{
    void RequestScene(string sceneName);
    void RequestChallenge(string challengeId, Difficulty difficulty);
    /// <summary>
    /// The default -1 leaves the time out, for example when the puzzle is unsolved.
    /// </summary>
    void RequestPuzzleOver(bool solved, int seconds = -1); //seconds represents the time the monkey completed the challenge in. Less seconds = better.
    void Quit();
    void RequestMonkeyType(MonkeyType monkeyType);
    void SetAsReadyForScene(string nextScene);
    
    void Broadcast(int messageKey);
    void Broadcast(string messageString);
}


/// <summary>
/// The first character that is typed by a monkey in a challenge scene will be interpreted as 
/// the Monkey Type of the player. If a monkey is already set to a certain time, characters typed after will
/// be ignored.
/// </summary>
public enum MonkeyType
{
    /// <summary>
    /// Unset is 0, so a default MonkeyType field means no type has been chosen yet.
    /// </summary>
    Unset = 0,
    Deaf,
    Blind,
    Mute
}

/// <summary>
/// The eight swipe directions come first, then finger-count taps, then repeated taps.
/// </summary>
public enum TouchInput
{
    SwipeUp, SwipeDown, SwipeLeft, SwipeRight,
    SwipeUpLeft, SwipeUpRight, SwipeDownLeft, SwipeDownRight,
    Tap,
    TwoFingerTap,
    ThreeFingerTap,
    FourFingerTap,
    FiveFingerTap,
    DoubleTap, TripleTap, QuadrupleTap, QuintupleTap
}
