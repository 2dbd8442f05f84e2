/*
 * Stands in for the networked monkey during local editor play by turning each request straight
 * into a scene load. Instance is the one shared object, since the constructor is private.
 * RequestChallenge must run before RequestPuzzleOver, because both read the current challenge kept
 * in ChallengeManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class NetworkedMonkeyEmulatorForEditor : INetworkedMonkey
{
    public static NetworkedMonkeyEmulatorForEditor Instance { get; } = new NetworkedMonkeyEmulatorForEditor();

    private NetworkedMonkeyEmulatorForEditor()
    { }

    public void Quit()
    {
        SceneManager.LoadScene( "Intro_1_Lobby" );
    }

    public void RequestScene(string sceneName)
    {
        SceneManager.LoadScene( sceneName );
    }

    public void RequestChallenge(string challengeId, Difficulty difficulty)
    {
        ChallengeManager.SetCurrentChallenge( challengeId, difficulty, 0 );
        // The first scene may already be the solved screen if ChallengeManager reports no puzzle
        // left.
        SceneManager.LoadScene( ChallengeManager.GetNextPuzzleOrSolvedScreen() );
    }

    public void RequestPuzzleOver(bool success, int seconds)
    {
        if (success)
        {
            Debug.Log( "Solved puzzle" );
            string nextScene = ChallengeManager.GetNextPuzzleOrSolvedScreen();
            // The time is broadcast only once the whole challenge is done, not after each puzzle.
            if (nextScene == "PuzzleSolved")
            {
                Debug.Log( "Solved challenge" );
                EventManager.Instance.BroadcastSuccessTime( seconds );
            }
            SceneManager.LoadScene( nextScene );
        }
        else
        {
            Debug.Log( "Failed challenge" );
            SceneManager.LoadScene( "PuzzleFailed" );
        }
    }

    public void RequestMonkeyType(MonkeyType monkeyType)
    {
        // The chosen type is ignored, so every type leads to the same scene.
        SceneManager.LoadScene( Scene.PassedSenseSelect );
    }

    public void SetAsReadyForScene(string nextScene)
    {
        SceneManager.LoadScene( nextScene );
    }

    /// <summary>
    /// Both broadcasts do nothing here, so nothing is sent.
    /// </summary>
    public void Broadcast(int messageKey)
    { }

    public void Broadcast(string messageString)
    { }
}
