/*
 * Moves the camera right to follow the player at GameManager.Delta ahead of it, never moving back
 * left. After game over, ShakeCamera starts a vertical shake that fades by a fixed step each
 * frame.
 */
using UnityEngine;

namespace HopIn
{
    public class MoveCamera : MonoBehaviour
    {
        /// <summary>
        /// Copied into the working fields each time ShakeCamera runs.
        /// </summary>
        public float shakeDecayValue, shakeIntensityValue;

        private float shakeDecay, shakeIntensity;
        private float lastX;

        private Vector3 orgPos;
        private GameManager gameManager;

        void Start()
        {
            gameManager = GameManager.instance;

            // With no player in the scene, this component disables itself, so LateUpdate never
            // runs.
            if (gameManager.Player == null)
            {
                GetComponent<MoveCamera>().enabled = false;
                return;
            }

            orgPos = this.transform.position;

            lastX = GameManager.instance.Player.transform.position.x;
        }

        void LateUpdate()
        {
            // Follows only while the player's x is not below the furthest x reached so far.
            if(gameManager.Player.transform.position.x >= lastX)
            {
                this.transform.position = new Vector3(gameManager.Player.transform.position.x + GameManager.instance.Delta, transform.position.y, transform.position.z);
                lastX = gameManager.Player.transform.position.x;
            }

            // Shakes only the y axis around the captured y. The step is subtracted per frame
            // rather than per second, so the shake lasts a fixed number of frames.
            if (shakeIntensity > 0 && GameManager.instance.IsGameOver)
            {
                Vector3 v3 = orgPos + Random.insideUnitSphere * shakeIntensity;
                this.transform.position = new Vector3(this.transform.position.x, v3.y, this.transform.position.z);
                shakeIntensity -= shakeDecay;
            }

            // While the game runs, any leftover shake offset is cleared by snapping back to the
            // captured y.
            if (!GameManager.instance.IsGameOver)
            {
                this.transform.position = new Vector3(this.transform.position.x, orgPos.y, this.transform.position.z);
            }
        }

        public void ShakeCamera()
        {
            // Captures the current position as the centre of the shake.
            orgPos = this.transform.position;
            shakeIntensity = shakeIntensityValue;
            shakeDecay = shakeDecayValue;
        }
    }
}
