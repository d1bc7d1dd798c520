/*
 * Launches the player's ball from a spawn point toward the screen point where a touch or left
 * mouse press is released. When the ball reaches a trigger, it reports that cell to
 * WorldController and takes its next color from PlayerNextBallsController. Update only turns input
 * into a pending impulse, and FixedUpdate applies that impulse once and clears it. A shot is
 * allowed only while the ball sits exactly at the spawn point, which StartGame, SpawnNewPlayer and
 * the fall reset restore. Input is ignored until StartGame runs and while PauseGame is in effect,
 * and misses use up lives through SpawnNewPlayer and DecreaseLive.
 */
using UnityEngine;

namespace Controller
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField]
        private Transform spawnPoint;

        [SerializeField]
        private float maxVelocity;

        [SerializeField]
        private Rigidbody2D rigidbody2D;

        [SerializeField]
        private PlayerNextBallsController playerNextBallsController;

        [SerializeField]
        private MaterialController materialController;

        [SerializeField]
        private LineController lineController;

        /// <summary>
        /// Impulse queued by MadeVector for the next FixedUpdate; zero means no shot is pending.
        /// </summary>
        private Vector3 velocity;

        private int currentLives;

        private new Renderer renderer;

        private Color color;

        /// <summary>
        /// Set on the first trigger hit of a shot so that later triggers are ignored; Update clears
        /// it once the ball is back at the spawn point.
        /// </summary>
        private bool triggered = false;
        private bool startedGame = false;
        private bool pausedGame = false;

        /// <summary>
        /// Inspector default used by Awake; StartGame replaces it with the current mode's MaxLives.
        /// </summary>
        [SerializeField]
        private int maxLives = 5;

        private void Awake()
        {
            currentLives = maxLives;
            renderer = GetComponent<Renderer>();
        }

        private void Start()
        {
            // Picks the first ball color and shows as many queued balls as the lives allow.
            color = materialController.GetRandomColor();
            renderer.material = materialController.GetMaterialFromColor(color);
            playerNextBallsController.SetVisible(currentLives);
        }

        private void Update()
        {
            if(!startedGame || pausedGame)
            {
                return;
            }

            if (Application.isMobilePlatform)
            {
                if (Input.touches.Length > 0)
                {
                    // A launch needs the ball resting exactly at the spawn point, so a release
                    // while the ball is in flight does nothing; the touch path also resets the
                    // aiming line.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended && transform.position == spawnPoint.position)
                    {
                        MadeVector(Input.GetTouch(0).position);
                        lineController.ResetLine();
                    }
                    else if(Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase==TouchPhase.Moved)
                    {
                        if (transform.position == spawnPoint.position)
                        {

                        }
                    }
                }
            }
            else
            {
                if (Input.GetButtonUp("Fire1") && transform.position == spawnPoint.position)
                {
                    MadeVector(Input.mousePosition);
                }
                else if (Input.GetButtonDown("Fire1") || Input.GetMouseButton(0))
                {
                    if (transform.position == spawnPoint.position)
                    {
                    }
                }
            }

            // Re-arms hit detection only after the ball has been put back at the spawn point.
            if(transform.position == spawnPoint.position && triggered)
            {
                triggered = false;
            }
        }

        private void FixedUpdate()
        {
            // The impulse is applied in the physics step and then cleared, so each shot pushes
            // exactly once.
            if (velocity != Vector3.zero)
            {
                rigidbody2D.AddForce(velocity, ForceMode2D.Impulse);
                velocity = Vector3.zero;
            }

            // A moving ball that has dropped below y = -5 is put back at the spawn point and
            // stopped without costing a life; a ball at rest down there is left alone.
            if (transform.position.y < -5f && rigidbody2D.velocity != Vector2.zero)
            {
                transform.position = spawnPoint.position;
                rigidbody2D.velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Turns a screen point into a shot of fixed strength. For a target 3 right and 4 up of the
        /// ball with maxVelocity 10, direction (3,4,0) normalizes to (0.6,0.8,0) and the impulse is
        /// (6,8,0). A target on the ball itself gives a zero vector, so FixedUpdate applies
        /// nothing.
        /// </summary>
        private void MadeVector(Vector3 point)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(point);
            Vector3 direction = pos - transform.position;
            // Dropping z keeps camera depth out of the direction, so the shot stays in the 2D
            // plane.
            direction.z = 0f;

            velocity = direction.normalized * maxVelocity;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Triggers touched while resting at spawn are ignored.
            if (transform.position == spawnPoint.position)
            {
                return;
            }

            // Reports the hit cell with the color the ball carried, then stops the ball, loads the
            // next queued color and hides the ball until SpawnNewPlayer shows it again.
            if (!triggered && collision.tag == "BallTrigger")
            {
                BallTriggerController ballTrigger = collision.gameObject.GetComponent<BallTriggerController>();
                int x = 0, y = 0;
                ballTrigger.GetCoords(ref x, ref y);
                WorldController.Instance.PlayerHit(x, y, color);
                rigidbody2D.velocity = Vector2.zero;
                color = playerNextBallsController.GetNextColor();
                renderer.material = MaterialController.Instance.GetMaterialFromColor(color);
                triggered = true;
                renderer.enabled = false;
            }            
        }

        /// <summary>
        /// With 1 life left, the count reaches 0, WorldController.FallDownOne runs and lives refill
        /// to maxLives; the queue display always follows the new count.
        /// </summary>
        public void DecreaseLive()
        {
            currentLives--;
            if (currentLives <= 0)
            {
                WorldController.Instance.FallDownOne();
                currentLives = maxLives;
            }
            playerNextBallsController.SetVisible(currentLives);
        }

        public void StartGame()
        {
            // maxLives is read from the mode before currentLives is set from it, and Unpause
            // clears any pause left from an earlier game.
            transform.position = spawnPoint.position;
            renderer.enabled = true;
            maxLives = NewVersion.ModeManager.CurrentMode.MaxLives;
            currentLives = maxLives;
            SetVisible(currentLives);
            startedGame = true;
            Unpause();
        }

        public void PauseGame()
        {
            pausedGame = true;
        }

        public void Unpause()
        {
            pausedGame = false;
        }

        /// <summary>
        /// A scoring shot on Easy refills lives, a scoring shot on any other difficulty keeps them,
        /// and a miss costs one; in every case the ball returns to the spawn point and is shown.
        /// </summary>
        public void SpawnNewPlayer(bool madeScore)
        {
            if (madeScore && NewVersion.ModeManager.CurrentMode.CurrentDifficulty == Difficulty.Easy)
            {
                currentLives = maxLives;
                playerNextBallsController.SetVisible(currentLives);
            }
            else if(!madeScore)
            {
                DecreaseLive();
            }

            transform.position = spawnPoint.position;
            renderer.enabled = true;
        }

        public void SetVisible(int lives)
        {
            playerNextBallsController.SetVisible(lives);
        }
    }
}
