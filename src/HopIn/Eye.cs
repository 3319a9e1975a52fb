/*
 * Drives the pupil of an eye. Awake finds the child named "Pupil" and stores its local position.
 * Each BlinkThenRotate call sets the animator's blink bool for one frame, then turns that stored
 * position a further 45 degrees about the parent's origin. The other methods centre the pupil,
 * hide it, or restore it to its starting state.
 */
using System.Collections;
using UnityEngine;

namespace HopIn
{
    public class Eye : MonoBehaviour
    {
        private Animator animEye;
        private Transform pupil;
        private Vector3 pupilInitPos;
        private float pupilAngle;

        private readonly string strBlinkAnim = "IsBlink";
        private readonly float rotationStep = 45f;

        private void Awake()
        {
            animEye = GetComponent<Animator>();

            foreach (Transform child in transform)
            {
                if (child.name == "Pupil")
                    pupil = child;
            }
            // A child named exactly "Pupil" is required here: without one, pupil stays null and
            // this line throws.
            pupilInitPos = pupil.localPosition;
        }

        public void BlinkThenRotate()
        {
            StartCoroutine(BlinkAndRotate());
        }

        /// <summary>
        /// The blink bool stays true for one frame, then the pupil turns a step about the centre.
        /// </summary>
        IEnumerator BlinkAndRotate()
        {
            animEye.SetBool(strBlinkAnim, true);
            yield return null;
            animEye.SetBool(strBlinkAnim, false);

            pupilAngle -= rotationStep;
            // The angle starts at the original offset, so turns do not build up error. For
            // example, with the offset (0.15, 0), one call gives -45 degrees and about (0.11,
            // -0.11); eight calls reach -360 and come back to the start. The angle itself keeps
            // decreasing and is only zeroed by SetUpInitProperties.
            pupil.localPosition = Quaternion.Euler(0f, 0f, pupilAngle) * pupilInitPos;
        }

        public void EyeInCenter()
        {
            pupil.localPosition = Vector3.zero;
        }

        public void DeActive()
        {
            pupil.gameObject.SetActive(false);
        }

        public void SetUpInitProperties()
        {
            animEye.SetBool(strBlinkAnim, false);
            pupilAngle = 0f;
            pupil.localPosition = pupilInitPos;
            pupil.gameObject.SetActive(true);
        }
    }
}
