/*
 * Makes its GameObject survive scene loads once Start runs.
 */
using UnityEngine;

public class KeepAlive : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }
}
