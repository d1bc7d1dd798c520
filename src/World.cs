/*
 * Builds a width by height grid of inactive PointBallControllers from a prefab under a parent
 * transform, placing each one at WorldController.Instance.IndexToWorldPosition.
 * WorldController.Instance must therefore exist before construction, and GetBallAt returns null
 * outside the grid.
 */
using UnityEngine;

public class World
{
    [SerializeField]
    private readonly GameObject ballPrefab;

    [SerializeField]
    private readonly Transform ballsParentTransform;

    private readonly PointBallController[,] balls;

    public World(int width, int height, GameObject ballPrefab, Transform ballsParent)
    {
        this.ballPrefab = ballPrefab;
        ballsParentTransform = ballsParent;
        balls = new PointBallController[width, height];

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                InitBall(i, j);
            }
        }
        // Combines the children's meshes under the parent for static batching once every ball
        // exists.
        StaticBatchingUtility.Combine(ballsParent.gameObject);
    }

    public PointBallController GetBallAt(int x, int y)
    {
        // Outside the grid there is no ball.
        if (x < 0 || y < 0 || x >= balls.GetLength(0) || y >= balls.GetLength(1))
        {
            return null;
        }
        return balls[x, y];
    }

    private void InitBall(int x, int y)
    {
        var pos = WorldController.Instance.IndexToWorldPosition(x, y);
        balls[x, y] = Object.Instantiate(ballPrefab, pos, Quaternion.identity, ballsParentTransform).GetComponent<PointBallController>();
        // Each ball stores its own cell coordinates.
        balls[x, y].X = x;
        balls[x, y].Y = y;
        balls[x, y].SetDeactive();
    }
}
