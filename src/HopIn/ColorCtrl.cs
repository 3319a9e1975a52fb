/*
 * Keeps every circle and line sprite on one shared colour, stored in GameManager.generalColor, and
 * can give a single circle another colour. Start needs GameManager.instance set and Looper's lists
 * filled. It collects the SpriteRenderers of each listed object and its children, then paints them
 * all with the first palette colour. PaintAll sets the shared colour and applies it to all three
 * renderer lists. OneCirclePaint waits two seconds, then tints one circle's direct children with a
 * random palette colour other than the shared one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HopIn
{
    public class ColorCtrl : MonoBehaviour
    {
        /// <summary>
        /// Palette; Start reads colors[0], so it must hold at least one entry.
        /// </summary>
        public List<Color32> colors = new List<Color32>();

        Color32 paintedColor;

        List<SpriteRenderer> circlesColor = new List<SpriteRenderer>();
        List<SpriteRenderer> linesColor = new List<SpriteRenderer>();
        List<SpriteRenderer> linesVertColor = new List<SpriteRenderer>();

        private Looper looper;

        private GameManager gameManager;

        private void Awake()
        {
            looper = GetComponent<Looper>();
        }

        private void Start()
        {
            gameManager = GameManager.instance;

            // The renderer lists are built only here, so objects added to Looper's lists
            // afterwards are not painted.
            circlesColor = DefineSpriteRenList(looper.ListCircles);
            linesColor = DefineSpriteRenList(looper.ListLines);
            linesVertColor = DefineSpriteRenList(looper.ListLinesVertical);

            PaintAll(colors[0]);
        }

        public void PaintAll(Color32 color)
        {
            gameManager.generalColor = color;
            Paint(circlesColor);
            Paint(linesColor);
            Paint(linesVertColor);
        }

        /// <summary>
        /// Depth is fixed at the object, its children, grandchildren and great-grandchildren;
        /// renderers any deeper are not collected.
        /// </summary>
        List<SpriteRenderer> DefineSpriteRenList(List<Transform> list)
        {
            List<SpriteRenderer> listSpiteR = new List<SpriteRenderer>();

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].GetComponent<SpriteRenderer>())
                {
                    listSpiteR.Add(list[i].GetComponent<SpriteRenderer>());
                }

                foreach (Transform child1 in list[i])
                {
                    if (child1.GetComponent<SpriteRenderer>())
                    {
                        listSpiteR.Add(child1.GetComponent<SpriteRenderer>());
                    }

                    foreach (Transform child2 in child1.transform)
                    {
                        if (child2.GetComponent<SpriteRenderer>())
                        {
                            listSpiteR.Add(child2.GetComponent<SpriteRenderer>());
                        }


                        foreach (Transform child3 in child2.transform)
                        {
                            if (child3.GetComponent<SpriteRenderer>())
                            {
                                listSpiteR.Add(child3.GetComponent<SpriteRenderer>());
                            }
                        }
                    }
                }
            }
            return listSpiteR;
        }

        void Paint(List<SpriteRenderer> listSpiteR)
        {
            for (int i = 0; i < listSpiteR.Count; i++)
            {
                listSpiteR[i].color = gameManager.generalColor;
            }
        }

        public void OneCirclePaint(GameObject circle)
        {
            StartCoroutine(WaitAndCircleColorChange(2, circle));
        }

        IEnumerator WaitAndCircleColorChange(float waitTime, GameObject circle)
        {
            yield return new WaitForSeconds(waitTime);
            Color32 rndColor = colors[Random.Range(0, colors.Count)];
            // Redraws until the pick differs from the shared colour, so the palette needs at least
            // one other colour for this loop to finish.
            while (gameManager.generalColor.Equals(rndColor))
            {
                rndColor = colors[Random.Range(0, colors.Count)];
            }

            // Only direct children are tinted, which leaves the lower part different from the
            // shared colour, the case Circle.CirleColorChange checks.
            foreach (Transform child in circle.transform)
            {
                if (child.GetComponent<SpriteRenderer>()) { child.GetComponent<SpriteRenderer>().color = rndColor; }
            }
        }
    }
}
