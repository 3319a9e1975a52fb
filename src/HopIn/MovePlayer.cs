/*
 * Controls the player: each tap or key press sets a fixed velocity and a target tilt, and trigger
 * and collision names decide scoring, bouncing and game over. Passing through a circle is detected
 * by the order of its AboveCircle and UnderCircle triggers. The results are sent out through
 * static events (OnScoreUp, OnGameOver, OnHop and others) and calls to AudioManager.
 * SetUpInitProperties puts the player back at the camera's x minus GameManager.Delta, still
 * kinematic, until the first tap.
 */
using UnityEngine;

namespace HopIn
{
    public class MovePlayer : MonoBehaviour
    {
        enum Direction { None, Down, Up };
        /// <summary>
        /// None until the player enters either circle trigger. The trigger entered first sets the
        /// direction that the other trigger must complete.
        /// </summary>
        Direction BallFlyTo;

        public float velocityX;
        public float velocityY;
        public bool rotateZ = true;

        private Rigidbody2D rigidPlayer;
        private SpriteRenderer spriteRenPlayer;
        private SpriteRenderer spriteRenHurtsEff;
        private CircleCollider2D circleCollPlayer;
        private GameManager gameManager;
        private Quaternion targetRotation;
        private Animator animHurtsEff;

        /// <summary>
        /// Only y and z are reused on reset. x is taken from the camera each time.
        /// </summary>
        private Vector3 initPlayerPos;

        /// <summary>
        /// Cleared by a bounce or by game over, and set again by a scored circle crossing. While it
        /// is false, taps are ignored.
        /// </summary>
        private bool canPlay;
        /// <summary>
        /// Captured in Awake, because GameOver sets gravity to 0 and reset must restore it.
        /// </summary>
        private float gravityInit;
        private int tapCount;

        public delegate void GamePlayAction();
        public delegate void GlobalGameAction();
        public delegate void MenuAction(int score, GameObject obj);

        public static event GamePlayAction OnLoopItemps;
        public static event GamePlayAction OnHop;
        public static event GamePlayAction OnEyeInCircle;
        public static event GlobalGameAction OnGameOver;
        public static event MenuAction OnScoreUp;

        void Awake()
        {
            initPlayerPos = transform.position;
            rigidPlayer = GetComponent<Rigidbody2D>();
            spriteRenPlayer = GetComponent<SpriteRenderer>();
            circleCollPlayer = GetComponent<CircleCollider2D>();
            gravityInit = rigidPlayer.gravityScale;
        }

        void Start()
        {
            gameManager = GameManager.instance;
            spriteRenHurtsEff = gameManager.hurtsEffect.GetComponent<SpriteRenderer>();
            animHurtsEff = gameManager.hurtsEffect.GetComponent<Animator>();

            rigidPlayer = GetComponent<Rigidbody2D>();
            spriteRenPlayer = GetComponent<SpriteRenderer>();
            circleCollPlayer = GetComponent<CircleCollider2D>();
            spriteRenHurtsEff.enabled = false;

            animHurtsEff.SetBool("IsHurt", false);
            circleCollPlayer.enabled = true;
            spriteRenPlayer.enabled = true;
            // Stays kinematic, so it doesn't fall, until the first Movement call.
            rigidPlayer.isKinematic = true;

            rigidPlayer.gravityScale = gravityInit;
            BallFlyTo = Direction.None;
            canPlay = true;
            tapCount = 0;

            // Places the player Delta behind the camera, the same offset MoveCamera keeps the
            // camera ahead of it.
            float xPos = gameManager.mainCamera.transform.position.x - gameManager.Delta;
            transform.position = new Vector3(xPos, initPlayerPos.y, initPlayerPos.z);

            transform.rotation = Quaternion.Euler(Vector3.zero);
            targetRotation = Quaternion.Euler(Vector3.zero);

            SetUpInitProperties();
        }

        /// <summary>
        /// Repeats the reset from Start, so the player can be restored without reloading.
        /// </summary>
        public void SetUpInitProperties()
        {
            rigidPlayer = GetComponent<Rigidbody2D>();
            spriteRenPlayer = GetComponent<SpriteRenderer>();
            circleCollPlayer = GetComponent<CircleCollider2D>();
            spriteRenHurtsEff.enabled = false;

            animHurtsEff.SetBool("IsHurt", false);
            circleCollPlayer.enabled = true;
            spriteRenPlayer.enabled = true;
            rigidPlayer.isKinematic = true;

            rigidPlayer.gravityScale = gravityInit;
            BallFlyTo = Direction.None;
            canPlay = true;
            tapCount = 0;

            float xPos = gameManager.mainCamera.transform.position.x - gameManager.Delta;
            transform.position = new Vector3(xPos, initPlayerPos.y, initPlayerPos.z);

            transform.rotation = Quaternion.Euler(Vector3.zero);
            targetRotation = Quaternion.Euler(Vector3.zero);
        }

        void Update()
        {

            // Input counts only while canPlay is true and the game isn't over. Space and D are
            // checked first, then the first touch's Began phase.
            if (canPlay == true && gameManager.IsGameOver == false)
            {
                if (Input.GetKeyDown(KeyCode.Space) ||
                    Input.GetKeyDown(KeyCode.D))
                {
                    Movement();
                }
                else if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        Movement();
                    }
                }
            }
        }

        void LateUpdate()
        {
            // The hurt effect follows the player only while playing, so after game over it stays
            // where the player died.
            if(!GameManager.instance.IsGameOver)
                gameManager.hurtsEffect.transform.position = transform.position;

            // Compares the quaternion's z component, not an angle, so the identity rotation from
            // reset skips the lerp. The drift branch runs only when the lerp does not.
            if (rotateZ && !Mathf.Approximately(targetRotation.z, 0f))
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
            else if (canPlay == false && !GameManager.instance.IsGameOver)
                transform.Translate(Vector3.right * 2f * Time.deltaTime);
        }

        void Movement()
        {
            // The first tap of a round turns on physics and hides the tap prompt.
            if (tapCount == 0)
            {
                rigidPlayer.isKinematic = false;
                MenuManager.instance.tapToJump.SetActive(false);
            }

            // Each tap replaces the velocity rather than adding to it, so every hop is the same.
            rigidPlayer.velocity = new Vector2(velocityX, velocityY);

            // Each hop aims 34 degrees further clockwise from the current angle. LateUpdate eases
            // toward this at a rate of 5 per second.
            float newRotationZ = transform.eulerAngles.z - 34f;

            targetRotation = Quaternion.Euler(0f, 0f, newRotationZ);

            if (OnHop != null)
                OnHop();

            AudioManager.instance.PlayHop();
            tapCount++;
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (coll.collider.name == "СirclePartDown")
            {
                AudioManager.instance.PlayBounce();
                canPlay = false;

            }
            else if (coll.collider.name.Contains("Line"))
            {
                // Touching any collider whose name contains "Line" ends the game.
                GameOver();
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "CameraEdge")
            {
                GameOver();
            }
            else if (other.name.Contains("LoopColliderItems"))
            {
                if (OnLoopItemps != null)
                    OnLoopItemps();
            }
            else if (other.name.Contains("Acorn"))
            {
                other.gameObject.SetActive(false);

                AudioManager.instance.PlayAcornPickup();

                if (OnScoreUp != null)
                    OnScoreUp(1, other.gameObject);
            }
            else if (other.name == "AboveCircle")
            {
                // AboveCircle first, then UnderCircle, scores 2. UnderCircle first, then
                // AboveCircle, scores 3. Entering the same trigger twice in a row changes nothing.
                if (BallFlyTo == Direction.None)
                    BallFlyTo = Direction.Down;
                else if (BallFlyTo == Direction.Up)
                    CircleCross(3, other.gameObject);

            }
            else if (other.name == "UnderCircle")
            {
                if (BallFlyTo == Direction.None)
                    BallFlyTo = Direction.Up;
                else if (BallFlyTo == Direction.Down)
                    CircleCross(2, other.gameObject);
            }
        }

        private void GameOver()
        {
            // The flag is set first, so Update and LateUpdate here and in MoveCamera switch
            // behaviour in the same frame.
            gameManager.IsGameOver = true;
            canPlay = false;
            circleCollPlayer.enabled = false;
            // Gravity is zeroed and the body made kinematic, so the player stops where it hit.
            rigidPlayer.gravityScale = 0f;

            rigidPlayer.isKinematic = true;

            spriteRenPlayer.enabled = false;
            spriteRenHurtsEff.enabled = true;
            animHurtsEff.SetBool("IsHurt", true);

            AudioManager.instance.PlayGameOver();

            if (OnGameOver != null)
            {
                OnGameOver();
            }
        }

        private void CircleCross(int scoresToAdd, GameObject circleObj)
        {
            // The circle trigger object is passed along, and its name does not contain "Acorn", so
            // MenuManager adds points only.
            if (OnScoreUp != null)
                OnScoreUp(scoresToAdd, circleObj);

            if (OnEyeInCircle != null)
                OnEyeInCircle();

            AudioManager.instance.PlayInCircle();

            // Expects the trigger to be a direct child of an object with a Circle component.
            Circle currentCircle = circleObj.transform.parent.gameObject.GetComponent<Circle>();
            currentCircle.Hide();
            currentCircle.CirleColorChange();

            // Resets the pass-through state and allows taps again.
            BallFlyTo = Direction.None;
            canPlay = true;
        }
    }
}
