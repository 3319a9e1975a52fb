/*
 * Checks the MovedEye character through the commands given to Play.Run: once earned and chosen in
 * the character panel, its pupil (the player's first child) holds still while the first hop's
 * blink lasts, moves when the blink ends, is centred after a circle is passed, is hidden when a
 * line is hit, and comes back at its resting offset on a new game.
 */
using HopIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EyeTests
    {
        [Fact]
        public void TheMovedEyeBlinksTurnsCentresClosesAndOpens()
        {
            var play = new Play(null, "IsEarnedMovedEye 1");
            play.Run("hit Line", "click CharacterChoose", "click InCharacterPanel CharMovedEye");
            Assert.Equal("Body", Play.Player.name);
            Assert.True(Play.Player.GetComponent<Eye>().enabled);
            Transform pupil = Play.Player.GetChild(0);
            // This is the pupil's resting offset, compared again after the blink and after the
            // restart.
            Vector3 look = pupil.localPosition;

            Assert.Contains("player MovedEye/Body at (3.00, 1.00)", play.Run("click Play", "space"));
            Assert.True(Play.Player.GetComponent<Animator>().GetBool("IsBlink"));
            Assert.Equal(look, pupil.localPosition);
            play.Run("wait 0.1");
            Assert.False(Play.Player.GetComponent<Animator>().GetBool("IsBlink"));
            Assert.NotEqual(look, pupil.localPosition);

            play.Run("enter AboveCircle", "enter UnderCircle");
            Assert.Equal(Vector3.zero, pupil.localPosition);
            play.Run("hit Line");
            Assert.False(pupil.gameObject.activeSelf);
            play.Run("click Play");
            Assert.True(pupil.gameObject.activeSelf);
            Assert.Equal(look, pupil.localPosition);
        }
    }
}
