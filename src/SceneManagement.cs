using UnityEngine;

// ReSharper disable once CheckNamespace
public class SceneManagement : MonoBehaviour
{
    /// <summary>
    /// Loads the scene locally only, without going through the networked scene request.
    /// </summary>
    public void ChangeScene(string scene) => UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
}
