/*
 * Draws a straight UI line by instantiating the "Line" prefab from Resources under a canvas, then
 * stretching, rotating and placing it so it runs from one point to another. Only the RectTransform
 * is kept; colour, sibling order, visibility and destruction all act on that instance and its
 * child Images.
 */
using UnityEngine;
using UnityEngine.UI;

public class Line
{
    protected RectTransform rectTransform;

    public Line(Transform parentCanvasTransform, Vector2 p1, Vector2 p2, Color color, float thickness = 1f)
    {
        rectTransform = Object.Instantiate(Resources.Load("Line", typeof(RectTransform)), parentCanvasTransform) as RectTransform;
        ChangeColor(color);

        // Thickness scales the line's height and the first two children's x and z; the prefab
        // needs at least two children, or GetChild throws.
        rectTransform.localScale = new Vector3(1f, thickness, 1f);
        rectTransform.GetChild(0).localScale = new Vector3(thickness, 1f, thickness);
        rectTransform.GetChild(1).localScale = new Vector3(thickness, 1f, thickness);

        MoveTo(p1, p2);
    }

    /// <summary>
    /// Length becomes the rect's width and the angle from the x-axis its z-rotation, with p1 as the
    /// anchored position; e.g. (0,0) to (3,4) gives width 5 and about 53.13°.
    /// </summary>
    public void MoveTo(Vector2 p1, Vector2 p2)
    {
        var length = (p2 - p1).magnitude;
        var angle = Vector2.SignedAngle(Vector2.right, p2 - p1);

        rectTransform.anchoredPosition = p1;
        rectTransform.sizeDelta = new Vector2(length, rectTransform.sizeDelta.y);
        rectTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    public void MoveEndTo(Vector2 p2)
    {
        // Keeps the current start point and only re-aims the end.
        Vector2 point1 = rectTransform.localPosition;
        MoveTo(point1, p2);
    }

    public void ChangeColor(Color color)
    {
        Image[] lineImages = rectTransform.GetComponentsInChildren<Image>();
        foreach (Image image in lineImages)
        {
            image.color = color;
        }
    }

    public void MoveToBack()
    {
        rectTransform.SetAsFirstSibling();
    }

    public void Delete(float timer = 0)
    {
        Object.Destroy(rectTransform.gameObject, timer);
    }

    public void SetInvisibility(bool invisible)
    {
        rectTransform.gameObject.SetActive(!invisible);
    }
}
