/*
 * Checks start-up from prefs. An empty prefs file picks, earns and shows the Ball with the default
 * UI. A saved game restores its character, sound, best score and acorns. An unknown saved
 * character falls back to Ball.
 */
using System.Linq;
using HopIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartSelectsTheInitialCharacterAndShowsTheGamePanel()
        {
            var play = new Play();

            Assert.Equal("Ball", PlayerPrefs.GetString(Play.Manager.strSelectedCharacter));
            Assert.True(PlayerPrefsX.GetBool(Play.Manager.strIsEarned + "Ball"));
            // The selectable characters are siblings under the player's parent, in this order, and
            // only the selected one is active.
            Assert.Equal(new[] { "Ball", "Bird", "MovedEye" }, Play.Player.parent.Cast<Transform>().Select(c => c.name));
            Assert.Equal(new[] { true, false, false }, Play.Player.parent.Cast<Transform>().Select(c => c.gameObject.activeSelf));
            Assert.Contains("UI: BtnSound [SoundOff] | TapToJump \"tap to jump\" | Score \"0\" | AcornQty \"0\" | BestScoreGame \"Best: 0\"\n",
                play.Run("wait 0"));
            Color first = Play.Manager.ClassKeeper.GetComponent<ColorCtrl>().colors[0];
            // Every circle part and line sprite is tinted with the first palette colour.
            Assert.All(Engine.Objects().Where(o => o.name == "СirclePartDown" || o.name.Contains("Line")),
                o => Assert.Equal(first, o.GetComponent<SpriteRenderer>().color));
            Assert.Contains("banner ad shown", play.StartOutput);
            Assert.Contains("interstitial ad loaded", play.StartOutput);
        }

        [Fact]
        public void LaterStartRestoresTheSavedGame()
        {
            var play = new Play(null, "SelectedCharacter Bird", "IsEarnedBird 1", "IsSoundOn 1", "BestScore 7", "Acorn 12");

            Assert.Equal("Bird", Play.Player.name);
            Assert.False(Play.Find("Ball").activeSelf);
            // The wait 0 command prints the UI state and then the player and camera positions.
            Assert.Contains("UI: BtnSound [SoundOn] | TapToJump \"tap to jump\" | Score \"0\" | AcornQty \"12\" | BestScoreGame \"Best: 7\"\n" +
                "player Bird at (-1.00, 1.00); camera at (0.00, 0.00)", play.Run("wait 0"));

            // A new Play resets the statics, so Play.Player and Play.Manager now refer to this
            // second game.
            new Play(null, "SelectedCharacter Dragon");
            Assert.Equal("Ball", Play.Player.name);
            Assert.Equal("Ball", PlayerPrefs.GetString(Play.Manager.strSelectedCharacter));
        }
    }
}
