using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A keypad: its ten digit buttons are children named by their digit. OnCodeChanged is raised with
/// the whole code once it reaches the code length.
/// </summary>
public class PinCode : MonoBehaviour
{
    public Text CodeText;

    public event Action<string> OnCodeChanged;

    private string _code = string.Empty;
    private int _codeLength = 5;

    private void Start()
    {
        foreach (var button in GetComponentsInChildren<Button>())
        {
            var digit = button.name;
            button.onClick.AddListener(() => AddDigit(digit));
        }
    }

    private void AddDigit(string digit)
    {
        _code += digit;
        CodeText.text = _code;
        if (_code.Length == _codeLength)
        {
            OnCodeChanged?.Invoke(_code);
        }
    }

    public void SetCodeLength(int codeLength)
    {
        _codeLength = codeLength;
    }

    public void ClearCode()
    {
        _code = string.Empty;
        CodeText.text = _code;
    }
}
