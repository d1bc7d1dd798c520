using UnityEngine;

/// <summary>
/// Sits on the ball prefab beside PointBallController and the "BallTrigger" collider.
/// </summary>
public class BallTriggerController : MonoBehaviour
{
    public void GetCoords(ref int x, ref int y)
    {
        // Found here, not kept: copies made by Instantiate would keep the prefab's ball.
        PointBallController ball = GetComponent<PointBallController>();
        x = ball.X;
        y = ball.Y;
    }
}
