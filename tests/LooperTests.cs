/*
 * Checks the looping of level items through Play and the Looper component on
 * Play.Manager.ClassKeeper. Entering LoopColliderItems moves one circle 4 past the rightmost and
 * resets that circle's vertical line. DefineLastFirst picks the leftmost and rightmost of a list.
 * A passed circle's line rises and stands back on restart. Clouds drift while mountains wait for
 * the first hop.
 */
using System.Collections.Generic;
using System.Linq;
using HopIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LooperTests
    {
        /// <summary>
        /// Evaluated on every access, so it reads the Looper through whatever Play.Manager is at
        /// that time.
        /// </summary>
        static Looper Looper => Play.Manager.ClassKeeper.GetComponent<Looper>();

        [Fact]
        public void EnteringTheLoopColliderMovesTheLeftmostItemAhead()
        {
            var play = new Play();

            play.Run("enter Acorn 1", "enter AboveCircle 1", "enter UnderCircle 1");
            // The first circle now stands at 23, 4 past the one at 19, the spacing the others
            // keep; its acorn is active again and its line is back at 3.5 and no longer moving
            // away.
            Assert.Contains("circles at x: 23.00 7.00 11.00 15.00 19.00", play.Run("enter LoopColliderItems"));
            Assert.True(Play.Find("Acorn", 5).activeSelf);
            Assert.Equal(15f, Play.Find("LoopColliderItems").transform.position.x);
            Assert.False(Looper.ListLinesVertical[0].GetComponent<LineVertical>().CanMoveAway);
            Assert.Equal(3.5f, Looper.ListLinesVertical[0].localPosition.y);
        }

        [Fact]
        public void DefineLastFirstFindsTheLeftmostAndRightmost()
        {
            new Play();
            var items = new List<Transform>();
            foreach (float x in new[] { 15f, 3f, 27f, 7f })
            {
                items.Add(new GameObject("Item").transform);
                items.Last().position = new Vector3(x, 0f);
            }

            // Traced: of x 15, 3, 27 and 7, items[1] at 3 is the leftmost and items[2] at 27 the
            // rightmost, returned in that order.
            Assert.Equal(new[] { items[1], items[2] }, Looper.DefineLastFirst(items));
        }

        [Fact]
        public void ThePassedCircleLineMovesAwayAndStandsBackAfterRestart()
        {
            var play = new Play();
            Transform line = Play.Find("LineVertical", 2).transform;

            play.Run("enter AboveCircle 2", "enter UnderCircle 2", "wait 0.5");
            Assert.True(line.localPosition.y > 5f);
            Assert.Equal(3.5f, Play.Find("LineVertical", 3).transform.localPosition.y);
            play.Run("hit Line", "click Play");
            Assert.Equal(3.5f, line.localPosition.y);
            Assert.Equal(7f + 8f, line.position.x);
        }

        [Fact]
        public void CloudsAndMountainsDriftAndTheLeftBehindOneGoesLast()
        {
            var play = new Play();
            // Gives the x of every object with that name, in the hierarchy order of
            // Engine.Objects.
            float[] XOf(string name) => Engine.Objects().Where(o => o.name == name).Select(o => o.transform.position.x).ToArray();

            play.Run("wait 8.5");
            // With no input for 8.5 s the clouds have moved but the mountains still stand at -8, 0
            // and 8; the middle one moves left only after a hop.
            Assert.Equal(new[] { 7.7, -4.3, 1.7 }, XOf("Cloud").Select(x => System.Math.Round(x, 1)));
            Assert.Equal(new[] { -8f, 0f, 8f }, XOf("Mountain"));
            play.Run("space", "wait 1");
            Assert.True(XOf("Mountain")[1] < -0.2f);
        }
    }
}
