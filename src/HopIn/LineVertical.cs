using UnityEngine;

namespace HopIn
{
    public class LineVertical : MonoBehaviour
    {
        public bool CanMoveAway { get; set; }

        private readonly float speedMoveAway = 10f;

        void Update()
        {
            // Moves up out of view until the Looper puts it back.
            if (CanMoveAway)
                transform.Translate(Vector3.up * speedMoveAway * Time.deltaTime);
        }
    }
}
