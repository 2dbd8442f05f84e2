using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down while active, showing the whole seconds left, and raises OnCountdownReached once at
/// zero.
/// </summary>
public class CountdownTimer : MonoBehaviour
{
    public Text TimeText;

    public event Action OnCountdownReached;

    private float _timeLeft;
    private bool _counting;

    public void SetTime(int seconds)
    {
        _timeLeft = seconds;
        _counting = true;
        TimeText.text = seconds.ToString();
    }

    private void Update()
    {
        if (!_counting)
        {
            return;
        }
        _timeLeft = Mathf.Max(0f, _timeLeft - Time.deltaTime);
        TimeText.text = Mathf.CeilToInt(_timeLeft).ToString();
        if (_timeLeft > 0f)
        {
            return;
        }
        _counting = false;
        OnCountdownReached?.Invoke();
    }
}
