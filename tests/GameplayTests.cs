/*
 * Drives games through the command strings of Play.Run and checks the printed output, the objects
 * found by Play.Find, the saved values read through Play.Pref and the components' state. Each test
 * builds its own Play, with starting preferences such as "Acorn 4" as extra arguments. The tests
 * cover hops and bounces, scoring and acorns, the best score, game over and restart, the camera,
 * sound, rewarded and interstitial ads and the character panel. Advertisement.result is static, so
 * the test that changes it sets it back to Finished.
 */
using System.Linq;
using System.Text.RegularExpressions;
using HopIn;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Regex.Escape makes every character of part match literally, and the count is of
        /// non-overlapping occurrences.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void HopLaunchesTheBodyAndPulsesIsHop()
        {
            var play = new Play(null, "IsSoundOn 1");
            var body = Play.Player.GetComponent<Rigidbody2D>();

            Assert.Contains("sound Hop at volume 1", play.Run("space"));
            Assert.False(body.isKinematic);
            Assert.False(MenuManager.instance.tapToJump.activeSelf);
            Assert.Equal(5f, body.velocity.y);
            Assert.True(Play.Player.GetComponent<Animator>().GetBool("IsHop"));
            play.Run("wait 0.1");
            Assert.False(Play.Player.GetComponent<Animator>().GetBool("IsHop"));
            Assert.NotEqual(0f, Play.Player.eulerAngles.z);
            // The "d" key and a tap both hop, so the output of the two holds two hop sounds.
            Assert.Equal(2, Count(play.Run("d", "tap"), "sound Hop"));
        }

        [Fact]
        public void PassingACircleScoresFadesItAndMakesItWholeAgain()
        {
            var play = new Play();
            GameObject circle = Play.Find("Circle");

            string output = play.Run("enter AboveCircle", "enter UnderCircle");
            Assert.Contains("Score \"2\"", output);
            Assert.Contains("sound InCircle", output);
            Assert.True(circle.GetComponent<Animator>().GetBool(Play.Manager.strIsToTransparent));
            play.Run("wait 0.2");
            Assert.False(Play.Find("СirclePartDown").activeSelf);
            Assert.True(Play.Find("СircleForAnim").activeSelf);
            play.Run("wait 2.2");
            Assert.True(Play.Find("СirclePartDown").activeSelf);
            Assert.False(circle.GetComponent<Animator>().GetBool(Play.Manager.strIsToTransparent));
        }

        [Fact]
        public void AboveThenUnderScoresTwoAndUnderThenAboveThree()
        {
            var play = new Play();

            // Above then under gives 2; under then above on the next circle gives 3 more, so the
            // score reads 5.
            Assert.Contains("Score \"2\"", play.Run("enter AboveCircle 1", "enter UnderCircle 1"));
            Assert.Contains("Score \"5\"", play.Run("enter UnderCircle 2", "enter AboveCircle 2"));
            // Entering the same circle's upper trigger twice with no lower one is not a pass, so
            // no InCircle sound is played.
            Assert.DoesNotContain("sound InCircle", play.Run("enter AboveCircle 3", "enter AboveCircle 3"));
        }

        [Fact]
        public void ACircleOfAnotherColourRepaintsAll()
        {
            var play = new Play();
            var other = new Color32(1, 2, 3, 255);
            foreach (Transform part in Play.Find("Circle", 2).transform)
                if (part.GetComponent<SpriteRenderer>()) part.GetComponent<SpriteRenderer>().color = other;

            play.Run("enter AboveCircle 2", "enter UnderCircle 2");
            Assert.Equal(other, Play.Manager.generalColor);
            // The renderer keeps a Color, so the Color32 is converted before comparing.
            Assert.Equal((Color)other, Play.Find("Line", 5).GetComponent<SpriteRenderer>().color);
        }

        [Fact]
        public void AnAcornIsPickedUpAndSaved()
        {
            var play = new Play(null, "Acorn 4");

            string output = play.Run("enter Acorn");
            Assert.False(Play.Find("Acorn").activeSelf);
            Assert.Contains("sound AcornPickup", output);
            // The acorn adds 1 to the score as well as raising the count from the 4 given to Play
            // to 5.
            Assert.Contains("Score \"1\" | AcornQty \"5\"", output);
            Assert.Equal(5, Play.Pref(Play.Manager.strAcorn));
        }

        [Fact]
        public void TheBestIsSavedOnlyOncePassedWithOneRecordSound()
        {
            var play = new Play(null, "BestScore 2");

            play.Run("enter AboveCircle", "enter UnderCircle", "wait 0.5");
            // Score 2 only ties the saved best of 2, which is not a new record, so the best-score
            // image stays hidden.
            Assert.False(MenuManager.instance.imgBestScore.activeSelf);
            play.Run("enter Acorn", "wait 0.3");
            // The saving lags the score: 0.3 s after the acorn made it 3 the saved best is still
            // 2, and 0.2 s later it is 3.
            Assert.Equal(2, Play.Pref(Play.Manager.strBestScore));
            string output = play.Run("wait 0.2");
            Assert.Equal(3, Play.Pref(Play.Manager.strBestScore));
            Assert.True(MenuManager.instance.imgBestScore.activeSelf);
            Assert.False(MenuManager.instance.bestScoreGame.activeSelf);
            Assert.Contains("sound NewRecord", output);
            // The rise from 3 to 4 is saved without a second NewRecord sound.
            Assert.DoesNotContain("sound NewRecord", play.Run("enter Acorn 2", "wait 0.5"));
            Assert.Equal(4, Play.Pref(Play.Manager.strBestScore));
        }

        [Fact]
        public void BounceOnTheRimIgnoresTapsAndDrifts()
        {
            var play = new Play(null, "IsSoundOn 1");

            Assert.Contains("sound Bounce at volume 1", play.Run("hit СirclePartDown"));
            float x = Play.Player.position.x;
            // For 0.5 s after the bounce, a hop command plays no hop while the player drifts more
            // than 0.9 along x.
            Assert.DoesNotContain("sound Hop", play.Run("space", "wait 0.5"));
            Assert.True(Play.Player.position.x > x + 0.9f);
        }

        [Fact]
        public void GameOverShowsTheEndPanelAndScalesCirclesDown()
        {
            var play = new Play(null, "BestScore 1", "Acorn 7");

            // The saved best is 1 and the pass scores 2, so the end panel shows "Best: 2" with
            // IsNewBest set; 7 of the 100 acorns are shown, and the ad offers +60.
            string output = play.Run("enter AboveCircle", "enter UnderCircle", "wait 0.5", "hit Line 2");
            Assert.True(Play.Manager.IsGameOver);
            Assert.True(Play.Manager.hurtsEffect.GetComponent<SpriteRenderer>().enabled);
            Assert.False(Play.Player.GetComponent<SpriteRenderer>().enabled);
            Assert.Contains("sound GameOver", output);
            Assert.Contains("BestScoreEnd \"Best: 2\" | AcornQtyEnd \"7/100\" | BtnVideoAd [BtnVideoAd] | PlusAcornsVideoAd \"+60\"", output);
            Assert.True(MenuManager.instance.bestScoreEnd.GetComponent<Animator>().GetBool("IsNewBest"));
            Assert.True(Play.Find("Circle", 2).GetComponent<Animator>().GetBool(Play.Manager.strIsScaleDown));
            Assert.True(Play.Find("LineVertical", 2).GetComponent<LineVertical>().CanMoveAway);
        }

        [Fact]
        public void TheCameraEdgeEndsTheGameToo()
        {
            var play = new Play();

            // At score 0 there is no new best, so the end panel's best animator stays disabled.
            Assert.Contains("BestScoreEnd \"Best: 0\"", play.Run("enter CameraEdge"));
            Assert.False(MenuManager.instance.bestScoreEnd.GetComponent<Animator>().enabled);
        }

        [Fact]
        public void RestartLaysTheLevelOutAgain()
        {
            var play = new Play();

            // Acorn 1 and circle 2 make 3, which becomes the best; the 3 s wait leaves circle 2
            // inactive after it scales down.
            play.Run("enter Acorn 1", "enter AboveCircle 2", "enter UnderCircle 2", "hit Line 3", "wait 3");
            Assert.False(Play.Find("Circle", 2).activeSelf);
            string output = play.Run("click Play");
            // After the restart the circles are 4 apart, the first 4 ahead of the player at 11,
            // with the camera 1 ahead of the player.
            Assert.Contains("TapToJump \"tap to jump\" | Score \"0\" | AcornQty \"1\" | BestScoreGame \"Best: 3\"\n" +
                "player Ball at (11.00, 1.00); camera at (12.00, 0.00)\ncircles at x: 15.00 19.00 23.00 27.00 31.00", output);
            Assert.False(Play.Manager.IsGameOver);
            Assert.True(Play.Player.GetComponent<Collider2D>().enabled);
            Assert.All(Engine.Objects().Where(o => o.name == "Circle" || o.name == "Acorn"), o => Assert.True(o.activeSelf));
            Assert.False(Play.Find("Circle", 3).GetComponent<Animator>().GetBool(Play.Manager.strIsScaleDown));
            Assert.Contains("sound Hop", play.Run("space"));
        }

        [Fact]
        public void TheCameraFollowsNeverBackAndShakesOnlyAfterGameOver()
        {
            var play = new Play();

            Assert.Contains("camera at (8.00, 0.00)", play.Run("enter AboveCircle 2"));
            // Going back to acorn 1 leaves the camera at 8, since it never moves back.
            Assert.Contains("camera at (8.00, 0.00)", play.Run("enter Acorn 1"));
            play.Run("hit Line 1");
            float y = Play.Manager.mainCamera.transform.position.y;
            // A non-zero y after the hit is the shake; after the restart the camera is back at y
            // 0.
            Assert.NotEqual(0f, y);
            Assert.Contains("camera at (8.00, 0.00)", play.Run("click Play"));
        }

        [Fact]
        public void SoundButtonFlipsBothSourcesAndALaterStartHonoursIt()
        {
            var play = new Play(null, "IsSoundOn 1");

            Assert.Contains("BtnSound [SoundOff]", play.Run("click Sound"));
            Assert.False(PlayerPrefsX.GetBool(Play.Manager.strIsSoundOn));
            Assert.Equal(0f, Play.Player.GetComponent<AudioSource>().volume);
            Assert.Equal(0f, Play.Manager.mainCamera.GetComponent<AudioSource>().volume);

            // A second Play given the first one's PrefsFile starts with the sound turned off by
            // the click, so the bounce is heard at volume 0.
            var later = new Play(play.PrefsFile);
            Assert.Contains("sound Bounce at volume 0", later.Run("hit СirclePartDown"));
            Assert.Contains("BtnSound [SoundOn]", later.Run("click Sound"));
            Assert.Contains("sound Bounce at volume 1", new Play(play.PrefsFile).Run("hit СirclePartDown"));
        }

        [Fact]
        public void RewardedVideoAddsTheOfferedAcorns()
        {
            var play = new Play(null, "Acorn 10");

            play.Run("hit Line");
            // The result is static, so the finally puts Finished back for the rest of the run even
            // when the run throws.
            Advertisement.result = ShowResult.Skipped;
            try { play.Run("click VideoAd"); }
            finally { Advertisement.result = ShowResult.Finished; }
            Assert.Equal(10, Play.Pref(Play.Manager.strAcorn));
            Assert.True(MenuManager.instance.btnVideoAdd.activeSelf);

            string output = play.Run("click VideoAd");
            Assert.Contains("video ad rewardedVideo shown", output);
            // A finished video adds the offered 60 to the 10 acorns, making 70.
            Assert.Equal(70, Play.Pref(Play.Manager.strAcorn));
            Assert.Contains("AcornQtyEnd \"70/100\" | AddedAcorns \"+60\"", output);
            Assert.False(MenuManager.instance.btnVideoAdd.activeSelf);
        }

        [Fact]
        public void ThePanelShowsEarnedCharactersAndSelectsOnlyThose()
        {
            var play = new Play(null, "IsEarnedBird 1");

            string output = play.Run("hit Line", "click CharacterChoose");
            Assert.Contains("CharBall [Ball] | CharBird [Bird] | CharMovedEye [BtnLocked] | Lock [Lock] | BtnClose", output);
            // MovedEye is not earned, so clicking it leaves the Ball selected and the button
            // locked.
            Assert.Contains("CharMovedEye [BtnLocked]", play.Run("click InCharacterPanel CharMovedEye"));
            Assert.Equal("Ball", Play.Player.name);
            Assert.Contains("BtnPlay", play.Run("click Close"));

            play.Run("click CharacterChoose", "click InCharacterPanel CharBird");
            Assert.Equal("Bird", Play.Player.name);
            Assert.Equal("Bird", PlayerPrefs.GetString(Play.Manager.strSelectedCharacter));
            Assert.True(MenuManager.instance.panelEnd.activeSelf);
            // Without "IsSoundOn 1" among the starting preferences the hop is heard at volume 0.
            Assert.Contains("sound Hop at volume 0", play.Run("click Play", "space"));
        }

        [Fact]
        public void HundredAcornsUnlockTheNextCharacter()
        {
            var play = new Play(null, "Acorn 150", "IsSoundOn 1");

            Assert.Contains("BtnNewCharacterSelect [BtnNewCharacterSelect] | ImgNewCharacter [Bird]", play.Run("hit Line"));
            // Unlocking Bird spends 100 of the 150 acorns, leaving 50, which is too few for
            // MovedEye.
            Assert.Equal(50, Play.Pref(Play.Manager.strAcorn));
            Assert.True(PlayerPrefsX.GetBool(Play.Manager.strIsEarned + "Bird"));
            Assert.False(PlayerPrefsX.GetBool(Play.Manager.strIsEarned + "MovedEye"));

            play.Run("click NewCharacterSelect");
            Assert.True(Play.Manager.IsGameOver);
            // For 0.1 s after the new character is selected the game still counts as over, and
            // then the Bird takes over.
            play.Run("wait 0.1");
            Assert.Equal("Bird", Play.Player.name);
            Assert.False(Play.Manager.IsGameOver);
            play.Run("click Sound");
            Assert.Equal(0f, Play.Player.GetComponent<AudioSource>().volume);

            // The 50 acorns plus the video's 60 make 110, which unlocks MovedEye for 100 and
            // leaves 10.
            play.Run("hit Line", "click VideoAd");
            Assert.True(PlayerPrefsX.GetBool(Play.Manager.strIsEarned + "MovedEye"));
            Assert.Equal(10, Play.Pref(Play.Manager.strAcorn));
        }

        [Fact]
        public void FavouriteAndMoreGamesOpenTheirAddresses()
        {
            var play = new Play();

            string output = play.Run("hit Line", "click Favorite", "click MoreGame");
            Assert.Contains("open https://social.example/sample-developer", output);
            Assert.Contains("open https://play.google.com/store/apps/developer?id=Example+Developer", output);
        }

        [Fact]
        public void TheInterstitialShowsOnEveryThirdGameOver()
        {
            var play = new Play();

            // The first two game overs show no interstitial; the third shows one and loads the
            // next.
            Assert.DoesNotContain("interstitial ad shown", play.Run("hit Line", "click Play", "hit Line", "click Play"));
            string third = play.Run("hit Line");
            Assert.Contains("interstitial ad shown", third);
            Assert.Contains("interstitial ad loaded", third);
        }
    }
}
