using UnityEngine;

/// <summary>
/// One line of the map: its height stacks the lines and moves the checkpoint, and its blind covers
/// the lines not reached yet.
/// </summary>
public class Line : MonoBehaviour
{
    public float height;
    public SpriteRenderer blind;

    public void SetAlpha(float alpha)
    {
        Color color = blind.color;
        color.a = alpha;
        blind.color = color;
    }
}
