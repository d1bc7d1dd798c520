/*
 * Shows the queue of upcoming ball colors, and the number of active queue balls reflects the
 * remaining lives.
 */
using UnityEngine;

public class PlayerNextBallsController : MonoBehaviour
{
    [SerializeField]
    private PointBallController[] balls;    

    public static PlayerNextBallsController Instance;

    private void Awake()
    {
        Instance = this;

        foreach (var ball in balls)
        {
            ball.SetDeactive();
        }
    }

    /// <summary>
    /// The ball in play counts as one life, so a count of 5 shows balls 0 to 3, and a count of 1 or
    /// less shows none.
    /// </summary>
    public void SetVisible(int count)
    {
        foreach (var ball in balls)
        {
            ball.SetDeactive();
        }

        for(int i=0;i<count-1;i++)
        {
            balls[i].SetActive();
        }
    }

    /// <summary>
    /// Returns the front color and shifts the rest forward, so colors A, B, C become B, C and a new
    /// random color.
    /// </summary>
    public Color GetNextColor()
    {
        Color res = balls[0].Color;

        for (int i = 0; i < balls.Length-1; i++)
        {
            balls[i].Color = balls[i + 1].Color;
        }

        balls[balls.Length - 1].Color = MaterialController.Instance.GetRandomColor();

        return res;
    }
}
