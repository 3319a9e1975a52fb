/*
 * Scrolls two parallax layers left and recycles their pieces so they keep pace with the player.
 * Clouds always drift, and mountains move only while the player has positive x velocity. A
 * coroutine that restarts itself checks each layer on its own interval and moves the piece Looper
 * reports as first to one width past the one it reports as last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HopIn
{
    public class Parallax : MonoBehaviour
    {
        public List<Transform> clouds;
        public List<Transform> mountains;

        public float speedClouds;
        public float speedMountains;

        private Rigidbody2D rigidPlayer;
        private GameManager gameManager;
        private Looper looper;

        private float mountainWidth;
        private float cloudBlockWidth;
        private enum ParallaxedObj {Cloud, Mountain}

        void Awake()
        {
            // The width of one piece is its collider width times its x scale, taken from the first
            // element. All pieces in a list are treated as that width.
            mountainWidth = mountains[0].GetComponent<BoxCollider2D>().size.x * mountains[0].transform.localScale.x;
            cloudBlockWidth = clouds[0].GetComponent<BoxCollider2D>().size.x * clouds[0].transform.localScale.x;
        }

        void Start()
        {
            gameManager = GameManager.instance;
            rigidPlayer = gameManager.Player.GetComponent<Rigidbody2D>();
            looper = GetComponent<Looper>();

            // Clouds are checked every 8 s and mountains every 13 s, each starting right away.
            StartCoroutine(Check(8f, ParallaxedObj.Cloud, clouds));
            StartCoroutine(Check(13f, ParallaxedObj.Mountain, mountains));
        }

        void Update()
        {
            for (int i = 0; i < clouds.Count; i++)
            {
                clouds[i].Translate(Vector3.left * Time.deltaTime * speedClouds);
            }
            if (rigidPlayer.velocity.x > 0f)
            {
                for (int i = 0; i < mountains.Count; i++)
                {
                    mountains[i].Translate(Vector3.left * Time.deltaTime * speedMountains);
                }
            }
        }

        #region ParalaxMoveFunctions
        IEnumerator Check(float waitTime, ParallaxedObj pObj, List<Transform> pList)
        {
            // Mountains are not recycled after game over, but the coroutine keeps rescheduling.
            if (pObj == ParallaxedObj.Cloud)
                RePlace(clouds, cloudBlockWidth);
            else if(pObj == ParallaxedObj.Mountain && !GameManager.instance.IsGameOver)
                RePlace(mountains, mountainWidth);

            yield return new WaitForSeconds(waitTime);

            // Starts a new copy of the check after each wait instead of looping inside one
            // coroutine.
            StartCoroutine(Check(waitTime, pObj, pList));
        }

        private void RePlace(List<Transform> list, float xOffset)
        {
            // Runs once per piece and asks Looper each time, so several pieces far behind can be
            // moved in one call.
            for (int i = 0; i < list.Count; i++)
            {
                 Transform[] lastFirst = looper.DefineLastFirst(list);

                 Transform first = lastFirst[0];
                 var difference = Mathf.Abs(gameManager.Player.transform.position.x - first.position.x);

                 // For example, with a width of 10, the player at x 25 and the first piece at x
                 // 12, the gap is 13, so the first piece moves to the last piece's x plus 10.
                 if (difference > xOffset)
                 {
                    Transform last = lastFirst[1];
                    first.position = new Vector3(last.position.x + xOffset, first.position.y, first.position.z);
                 }
            }
        }
        #endregion
    }
}
