/*
 * Holds the Image that shows a button's icon; SetImage swaps its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithImage : MonoBehaviour
{
    public Image Icon;

    public void SetImage(Sprite sprite)
    {
        Icon.sprite = sprite;
    }
}
