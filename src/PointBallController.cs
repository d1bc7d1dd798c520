/*
 * One colored ball, used both in the next-ball queue and in the world grid, that carries its grid
 * coordinates and keeps its material in step with its color.
 */
using UnityEngine;

public class PointBallController : MonoBehaviour
{
    private Color color;
    private new Renderer renderer;

    public int X { get; set; }
    public int Y { get; set; }

    public Color Color
    {
        get { return color; }
        set
        {
            color = value;
            renderer.material = MaterialController.Instance.GetMaterialFromColor(color);
        }
    }

    public bool Active
    {
        get { return gameObject.activeSelf; }
        private set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// Needs MaterialController.Instance to exist when this wakes, because it picks a random color
    /// at once.
    /// </summary>
    private void Awake()
    {
        renderer = GetComponent<Renderer>();
        RandomColor();
    }

    public void SetActive()
    {
        Active = true;
    }

    public void SetDeactive()
    {
        Active = false;
    }

    public void RandomColor()
    {
        Color = MaterialController.Instance.GetRandomColor();
    }
}
