/*
 * Controls one ring made of an upper and a lower sprite part, with colliders above and below it,
 * linked to a vertical line. Awake finds the parts by exact child name and caches the lower part's
 * colliders and sprite. Start needs LinkedLineVertical set by then; it caches the line script and
 * resets the ring. Hide lets the line move away, fades the ring and turns off its colliders. After
 * a delay it restores everything, deactivating the ring if the game is over. CirleColorChange
 * checks the lower part's colour against the shared colour. Depending on the result, it may
 * recolour just this ring later, or repaint the whole scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HopIn
{
    public class Circle : MonoBehaviour
    {
        public GameObject LinkedLineVertical { get; set; }

        public GameObject circle4Anim;
        private Transform circleDown;
        private Transform circleUp;
        private Animator animator;
        private SpriteRenderer circleDownSpriteR;
        private BoxCollider2D aboveCircle;
        private BoxCollider2D underCircle;
        List<BoxCollider2D> circleDownColls = new List<BoxCollider2D>();

        private GameManager gameManager;
        private Vector3 circleInitScale;
        private Vector3 initDownCircle;

        private LineVertical lineVerticalScript;
        private ColorCtrl colorCtrl;

        Color32 colorCircle;
        float downCircleZ;

        private void Awake()
        {
            gameManager = GameManager.instance;

            animator = GetComponent<Animator>();
            colorCtrl = gameManager.ClassKeeper.GetComponent<ColorCtrl>();

            circleInitScale = transform.localScale;

            foreach (Transform child in transform)
            {
                // Child names are compared exactly, so the prefab's children must keep these names
                // for the parts to be found.
                if (child.name == "СirclePartDown")
                {
                    circleDown = child;
                }
                else if (child.name == "СirclePartUp")
                {
                    circleUp = child;
                }


                if (child.name == "AboveCircle")
                {
                    aboveCircle = child.gameObject.GetComponent<BoxCollider2D>();
                }
                else if (child.name == "UnderCircle")
                {
                    underCircle = child.gameObject.GetComponent<BoxCollider2D>();
                }
                else if (child.name == "СircleForAnim")
                {
                    circle4Anim = child.gameObject;
                }
            }

                // circleDown must have been found above. All its BoxCollider2D components are
                // switched together with the above and under colliders by CtrlColliders.
                foreach (BoxCollider2D circDownColl in circleDown.GetComponents<BoxCollider2D>())
                {
                    circleDownColls.Add(circDownColl);
                }
                circleDownSpriteR = circleDown.GetComponent<SpriteRenderer>();
                downCircleZ = circleDown.localPosition.z;
         }

            private void Start()
            {
                lineVerticalScript = LinkedLineVertical.GetComponent<LineVertical>();

                colorCircle = circleDown.GetComponent<SpriteRenderer>().color;
                SetInitial();
                circle4Anim.SetActive(false);

            }

            public void Hide()
            {
                lineVerticalScript.CanMoveAway = true;

                animator.SetBool(gameManager.strIsToTransparent, true);
                CtrlColliders(false);

                // The ring is out of view for 0.1 s plus this 2.2 s, so it comes back about 2.3 s
                // after Hide.
                StartCoroutine(WaitAndPrepateToShow(2.2f));
            }

            IEnumerator WaitAndPrepateToShow(float waitTime)
            {
                yield return new WaitForSeconds(0.1f);
                circleDown.gameObject.SetActive(false);
                circleUp.gameObject.SetActive(false);
                circle4Anim.SetActive(true);

                yield return new WaitForSeconds(waitTime);

                // The transparency bool is cleared before the parts reappear, so the next Hide
                // starts again from the visible state.
                animator.SetBool(gameManager.strIsToTransparent, false);
                circleDown.gameObject.SetActive(true);
                circleUp.gameObject.SetActive(true);
                circle4Anim.SetActive(false);
                CtrlColliders(true);

                // Checked only after the wait, so a game over during the hidden time leaves the
                // ring inactive until SetInitial reactivates it.
                if (gameManager.IsGameOver)
                {
                    gameObject.SetActive(false);
                }
            }

            void CtrlColliders(bool value)
            {
                aboveCircle.enabled = value;
                underCircle.enabled = value;
                foreach (BoxCollider2D col in circleDownColls)
                {
                    col.enabled = value;
                }
            }

            public void GameOver()
            {
                lineVerticalScript.CanMoveAway = true;

                // A ring already fading from Hide does not also start the scale-down animation.
                if (!animator.GetBool(gameManager.strIsToTransparent))
                {
                    animator.SetBool(gameManager.strIsScaleDown, true);
                }
            }

            /// <summary>
            /// Undoes both Hide and GameOver: clears both animator bools and restores the parts,
            /// the scale saved in Awake, and the colliders.
            /// </summary>
            public void SetInitial()
            {
                gameObject.SetActive(true);
                animator.SetBool(gameManager.strIsScaleDown, false);
                animator.SetBool(gameManager.strIsToTransparent, false);
                circleDown.gameObject.SetActive(true);
                circleUp.gameObject.SetActive(true);
                circle4Anim.SetActive(false);
                transform.localScale = circleInitScale;
                CtrlColliders(true);
            }


            public void CirleColorChange()
            {

                // When the ring has the shared colour, Random.Range(1, 4) yields 1, 2 or 3, giving
                // a 1-in-3 chance of a delayed own colour. When it already differs, the whole
                // scene takes on its colour.
                if (circleDownSpriteR.color == gameManager.generalColor)
                {
                    int rnd = Random.Range(1, 4);

                    if (rnd == 3)
                    {
                        colorCtrl.OneCirclePaint(gameObject);
                    }
                }
                else if (circleDownSpriteR.color != gameManager.generalColor)
                {
                    colorCtrl.PaintAll(circleDownSpriteR.color);
                }
            }
        }

    }
