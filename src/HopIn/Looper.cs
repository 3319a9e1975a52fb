/*
 * Recycles a fixed set of level items in a row. Awake sorts the children of levelItems into items
 * and their circles, plain lines and vertical lines, and records starting positions. Each
 * LoopItems call takes the leftmost item to one spacing past the rightmost and resets it.
 * ResetItems puts every item back in its starting layout, shifted by how far the camera has moved
 * since Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HopIn
{
    public class Looper : MonoBehaviour
    {
        // Each child of levelItems is one item (a circle, its line, its vertical line and its
        // acorns), but for "LoopColliderItems", which moves ahead with the loop.
        public Transform levelItems;
        public float itemsSpacing;

        public List<Transform> ListCircles { get; } = new List<Transform>();
        public List<Transform> ListLines { get; } = new List<Transform>();
        public List<Transform> ListLinesVertical { get; } = new List<Transform>();

        private List<Transform> items = new List<Transform>();
        private List<Vector3> itemsInitPos = new List<Vector3>();
        private List<Vector3> linesVerticalInitPos = new List<Vector3>();
        private Transform loopCollider;
        private Vector3 loopColliderInitPos;
        private float cameraInitX;

        private void Awake()
        {
            // Only direct children of levelItems count as items; every list below keeps their
            // order.
            foreach (Transform item in levelItems)
            {
                if (item.name.Contains("LoopColliderItems"))
                {
                    loopCollider = item;
                    loopColliderInitPos = item.position;
                    continue;
                }
                items.Add(item);
                itemsInitPos.Add(item.position);

                foreach (Transform child in item)
                {
                    // The checks go in this order because a vertical line's name also contains
                    // "Line"; the component test claims it first.
                    if (child.GetComponent<Circle>())
                        ListCircles.Add(child);
                    else if (child.GetComponent<LineVertical>())
                    {
                        ListLinesVertical.Add(child);
                        linesVerticalInitPos.Add(child.localPosition);
                    }
                    else if (child.name.Contains("Line"))
                        ListLines.Add(child);
                }
            }

            // Circle reads its LinkedLineVertical in Start.
            for (int i = 0; i < ListCircles.Count; i++)
            {
                ListCircles[i].GetComponent<Circle>().LinkedLineVertical = ListLinesVertical[i].gameObject;
            }
        }

        private void Start()
        {
            // This is the reference for ResetItems' offset; it is read in Start, after
            // GameManager.instance was set in Awake.
            cameraInitX = GameManager.instance.mainCamera.transform.position.x;
        }

        /// <summary>
        /// Returns { first, last }: the item with the smallest x and the one with the largest.
        /// </summary>
        public Transform[] DefineLastFirst(List<Transform> list)
        {
            // An empty list throws here. On ties, the earlier item in the list is kept, because
            // the comparisons are strict.
            Transform first = list[0];
            Transform last = list[0];

            for (int i = 1; i < list.Count; i++)
            {
                if (list[i].position.x < first.position.x)
                    first = list[i];
                if (list[i].position.x > last.position.x)
                    last = list[i];
            }
            return new Transform[] { first, last };
        }

        /// <summary>
        /// The leftmost item moves ahead of the rightmost, whole again.
        /// </summary>
        public void LoopItems()
        {
            Transform[] lastFirst = DefineLastFirst(items);
            Transform first = lastFirst[0];

            // For example, with items at x 3, 7, 11, 15 and 19 and a spacing of 4, the item at 3
            // moves to 23 and keeps its y and z.
            first.position = new Vector3(lastFirst[1].position.x + itemsSpacing, first.position.y, first.position.z);
            // The loop collider moves one spacing per call, for example from 11 to 15, so it stays
            // the same distance ahead of the items.
            loopCollider.position = loopCollider.position + Vector3.right * itemsSpacing;
            // An item's index in items also indexes its vertical line, because both lists were
            // built in the same child order.
            SetItemInitial(items.IndexOf(first));
        }

        /// <summary>
        /// The items stand as they stood at the start, seen from where the camera is now.
        /// </summary>
        public void ResetItems()
        {
            // Only the x distance counts. For example, if the camera starts at 0 and is now at 20,
            // the first item goes from 3 to 23.
            Vector3 cameraOffset = Vector3.right * (GameManager.instance.mainCamera.transform.position.x - cameraInitX);

            for (int i = 0; i < items.Count; i++)
            {
                items[i].position = itemsInitPos[i] + cameraOffset;
                SetItemInitial(i);
                // This relies on ListCircles having one entry per item, in the same order as
                // items.
                ListCircles[i].GetComponent<Circle>().SetInitial();
            }
            loopCollider.position = loopColliderInitPos + cameraOffset;
        }

        void SetItemInitial(int index)
        {
            ListLinesVertical[index].GetComponent<LineVertical>().CanMoveAway = false;
            // The vertical line is restored relative to its item, so it lands correctly wherever
            // the item now stands.
            ListLinesVertical[index].localPosition = linesVerticalInitPos[index];

            foreach (Transform child in items[index])
            {
                if (child.name.Contains("Acorn"))
                    child.gameObject.SetActive(true);
            }
        }
    }
}
