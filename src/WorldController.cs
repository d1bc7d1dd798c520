using System.Collections;
using System.Collections.Generic;
using Controller;
using UnityEngine;

/// <summary>
/// Holds the ball grid: places shot balls, clears groups, counts turns and ends the game.
/// </summary>
public class WorldController : MonoBehaviour
{
    [Header("Grid")]
    [SerializeField]
    private int width;

    [SerializeField]
    private int height;

    [SerializeField]
    private int startRows;

    [SerializeField]
    private float spacing;

    [SerializeField]
    private GameObject ballPrefab;

    [SerializeField]
    private Transform ballsParent;

    [Header("Game"), Space(1)]
    [SerializeField]
    private PlayerController playerController;

    [SerializeField]
    private SoundManager soundManager;

    [SerializeField]
    private GameObject endGameCanvas;

    public static WorldController Instance;

    private World world;
    private int turns;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        world = new World(width, height, ballPrefab, ballsParent);
    }

    /// <summary>
    /// Slot (0, 0) stands at this object's position. x goes right and y goes down.
    /// </summary>
    public Vector3 IndexToWorldPosition(int x, int y)
    {
        return transform.position + new Vector3(x * spacing, -y * spacing, 0f);
    }

    public void StartGame()
    {
        endGameCanvas.SetActive(false);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                PointBallController ball = world.GetBallAt(x, y);
                ball.SetDeactive();
                if (y < startRows)
                {
                    ball.SetActive();
                    ball.RandomColor();
                }
            }
        }
        turns = 0;
        playerController.StartGame();
        ScoreController.Instance.StartGame();
    }

    public void PlayerHit(int x, int y, Color color)
    {
        StartCoroutine(PlaceBall(x, y, color));
    }

    /// <summary>
    /// Runs a frame after the hit. The colour takes the empty slot beside (x, y) that is nearest
    /// the player's ball; with none, the ball is lost.
    /// </summary>
    private IEnumerator PlaceBall(int x, int y, Color color)
    {
        yield return null;

        PointBallController placed = null;
        foreach (PointBallController ball in Neighbours(x, y))
        {
            if (ball != null && !ball.Active && (placed == null || Distance(ball) < Distance(placed)))
            {
                placed = ball;
            }
        }

        bool scored = false;
        if (placed != null)
        {
            placed.SetActive();
            placed.Color = color;
            List<PointBallController> group = FindGroup(placed);
            if (group.Count >= 3)
            {
                foreach (PointBallController ball in group)
                {
                    ball.SetDeactive();
                }
                ScoreController.Instance.Scored(group.Count);
                soundManager.PlayPop();
                scored = true;
            }
        }

        turns++;
        playerController.SpawnNewPlayer(scored);
        CheckGameOver();
    }

    private float Distance(PointBallController ball)
    {
        Vector2 gap = IndexToWorldPosition(ball.X, ball.Y) - playerController.transform.position;
        return gap.magnitude;
    }

    private PointBallController[] Neighbours(int x, int y)
    {
        return new[] { world.GetBallAt(x - 1, y), world.GetBallAt(x + 1, y), world.GetBallAt(x, y - 1), world.GetBallAt(x, y + 1) };
    }

    /// <summary>
    /// The active balls of the start's colour joined to it through neighbours, the start included.
    /// </summary>
    private List<PointBallController> FindGroup(PointBallController start)
    {
        List<PointBallController> group = new List<PointBallController>() { start };
        for (int i = 0; i < group.Count; i++)
        {
            foreach (PointBallController ball in Neighbours(group[i].X, group[i].Y))
            {
                if (ball != null && ball.Active && ball.Color == start.Color && !group.Contains(ball))
                {
                    group.Add(ball);
                }
            }
        }
        return group;
    }

    /// <summary>
    /// Every ball moves down a row, and the top row fills with new random balls.
    /// </summary>
    public void FallDownOne()
    {
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = 0; x < width; x++)
            {
                PointBallController ball = world.GetBallAt(x, y);
                PointBallController above = world.GetBallAt(x, y - 1);
                ball.SetDeactive();
                if (above == null)
                {
                    ball.SetActive();
                    ball.RandomColor();
                }
                else if (above.Active)
                {
                    ball.SetActive();
                    ball.Color = above.Color;
                }
            }
        }
    }

    /// <summary>
    /// The game ends at the mode's turn limit (-1 is none), or when a ball stands in the last row.
    /// </summary>
    private void CheckGameOver()
    {
        bool lastRowReached = false;
        for (int x = 0; x < width; x++)
        {
            lastRowReached |= world.GetBallAt(x, height - 1).Active;
        }

        int maxTurns = NewVersion.ModeManager.CurrentMode.MaxTurns;
        if ((maxTurns != -1 && turns >= maxTurns) || lastRowReached)
        {
            playerController.PauseGame();
            ScoreController.Instance.EndGame();
            UnityAdsController.Instance.ShowVideo(result => ShowEndGame(), ShowEndGame);
        }
    }

    private void ShowEndGame()
    {
        endGameCanvas.SetActive(true);
    }
}
