/*
 * Drives the game's UI across the gameplay, game-over and character panels, and keeps acorn
 * totals, best score and unlocked characters in PlayerPrefs under keys that GameManager supplies.
 * During play, ShowScore(int, GameObject) adds points and acorns and, after a short delay, records
 * a new best score. ShowGameOverMenu then fills the end panel, may offer a rewarded video with a
 * fixed acorn reward, shows an interstitial every third game-over and unlocks characters the
 * player can now afford. BtnPlay resets the round and raises OnRestart, and the character buttons
 * pass sprite names to CharactersCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Cuttlefish.Advertisements;

namespace HopIn
{
    public class MenuManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first MenuManager to run Awake. Later instances leave it unchanged.
        /// </summary>
        public static MenuManager instance = null;
        /// <summary>
        /// The reward offered for the current video ad. ShowGameOverMenu sets it and BtnVideoAd
        /// adds it to the stored acorns.
        /// </summary>
        public int AccornsToAdd { get; private set; }

        //Objs for 3 panels
        #region
        public GameObject panelGamePlay;
        public GameObject panelEnd;
        public GameObject panelCharacters;
        #endregion

        #region
        public GameObject tapToJump;
        public GameObject imgBestScore;
        public GameObject score;
        public GameObject acornQty;
        public GameObject acornQtyEnd;
        public GameObject bestScoreEnd;
        public GameObject bestScoreGame;
        public GameObject plusAcornsVideoAd;
        public GameObject addedAcorns;
        public GameObject btnVideoAdd;
        public GameObject iconSound;
        public GameObject btnNewCharacter;

        public Sprite iconSoundOn;
        public Sprite iconSoundOff;
        /// <summary>
        /// Index 0 is never unlocked by Check4NewCharacter. BtnCharacterChoose pairs each entry
        /// with the character slot at the same index, so this list needs at least as many entries
        /// as there are slots.
        /// </summary>
        public List<Sprite> characterSprites = new List<Sprite>();

        private Image imgNewCharacter;
        private Image imgSound;

        private Text txtScore;
        private Text txtAcornQty;
        private Text txtAcornQtyEnd;
        private Text txtBestScoreEnd;
        private Text txtBestScoreGame;
        private Text txtPlusAcorns;
        private Text txtAddedAcorns;

        /// <summary>
        /// The acorn cost that Check4NewCharacter deducts for each unlock, also shown as the target
        /// in "have/price" on the end panel.
        /// </summary>
        public int priceForOneCharacter = 100;
        private GameManager gameManager;
        private Animator animBestScoreEnd;

        /// <summary>
        /// Filled with 20 to 45 in Awake. Each of these is below the 60 floor in ShowGameOverMenu,
        /// so the offer always ends up as 60.
        /// </summary>
        private List<int> acornsAfterVideoAd = new List<int>();
        /// <summary>
        /// Children of the characters panel whose names contain "Char", in transform order.
        /// </summary>
        private List<GameObject> chidPanelChar = new List<GameObject>();

        private int lastBestScore;
        /// <summary>
        /// Counts delayed best-score writes in the current round, so the record sound plays only on
        /// the first one. BtnPlay and Start reset it to 0.
        /// </summary>
        private int bestScoreTimesHit;

        private readonly string strBestScoreAnim = "IsNewBest";
        /// <summary>
        /// Static and counted per game-over. The interstitial shows when it reaches a multiple of
        /// 3.
        /// </summary>
        private static int gamesCount;
        private Color32 colorBestScoreEnd;

        private Ads ads;
        public delegate void Action();
        /// <summary>
        /// Raised by BtnPlay before IsGameOver is cleared, so listeners reset while the game is
        /// still flagged as over.
        /// </summary>
        public static event Action OnRestart;

        private CharactersCtrl characterCtrl;
        #endregion

        private void Awake()
        {
            //making menumanager instance singletom

            if (instance == null)
                instance = this;

            //catching all items from canvas
            txtScore = score.GetComponent<Text>();
            // Each text component is cached once here. The referenced objects must already have a
            // Text component, or these fields stay null.
            txtAcornQty = acornQty.GetComponent<Text>();
            txtAcornQtyEnd = acornQtyEnd.GetComponent<Text>();
            txtBestScoreEnd = bestScoreEnd.GetComponent<Text>();
            txtBestScoreGame = bestScoreGame.GetComponent<Text>();
            txtPlusAcorns = plusAcornsVideoAd.GetComponent<Text>();
            txtAddedAcorns = addedAcorns.GetComponent<Text>();
            animBestScoreEnd = bestScoreEnd.GetComponent<Animator>();
            imgSound = iconSound.GetComponent<Image>();
            // Keeps the best-score text's starting RGB but forces full alpha. This colour is
            // restored when the best-score animator is disabled on a round with no new record.
            colorBestScoreEnd = txtBestScoreEnd.color;
            colorBestScoreEnd = new Color32(colorBestScoreEnd.r, colorBestScoreEnd.g, colorBestScoreEnd.b,255);

            ads = GetComponent<Ads>();
            characterCtrl = GetComponent<CharactersCtrl>();
            // Only children whose names contain "Char" become slots, so other children of the
            // panel are skipped.
            foreach (RectTransform child in panelCharacters.GetComponent<RectTransform>().transform)
            {
                if (child.name.Contains("Char"))
                    chidPanelChar.Add(child.gameObject);
            }
            // Finds the image that shows which character was just unlocked, by its exact child
            // name.
            foreach(RectTransform child in btnNewCharacter.GetComponent<RectTransform>().transform)
            {
                if (child.name == "ImgNewCharacter")
                    imgNewCharacter = child.GetComponent<Image>();
            }
            //initiating all acorn values after video ad 
            acornsAfterVideoAd.Add(20);
            acornsAfterVideoAd.Add(25);
            acornsAfterVideoAd.Add(30);
            acornsAfterVideoAd.Add(35);
            acornsAfterVideoAd.Add(40);
            acornsAfterVideoAd.Add(45);
        }

        // Use this for initialization
        void Start()
        {
            //catching GameMoanger singltone
            gameManager = GameManager.instance;

            // gamesCount is static, so it would otherwise carry over between scene loads. It is
            // zeroed here.
            bestScoreTimesHit = 0;
            gamesCount = 0;
            //reseting menu items
            imgBestScore.SetActive(false);
            tapToJump.SetActive(true);
            addedAcorns.SetActive(false);
            //reseting game values
            lastBestScore = PlayerPrefs.GetInt(gameManager.strBestScore);
            // lastBestScore is the baseline that ShowGameOverMenu compares against to decide
            // whether this round set a new record.
            txtBestScoreGame.text = "Best: " + lastBestScore;

            // Shows the icon for the stored sound state. BtnSound shows the opposite icon before
            // it toggles that state.
            if (PlayerPrefsX.GetBool(gameManager.strIsSoundOn) == true)
                imgSound.sprite = iconSoundOn;
            else
                imgSound.sprite = iconSoundOff;

            ShowScore();
            // The game starts with only the gameplay panel visible.
            PanelsActivity(true, false, false);
        }

        #region Button
        //===================================================Button========================================================
        public void BtnPlay()
        {
            //resetting menu items
            PanelsActivity(true, false, false);
            tapToJump.SetActive(true);
            // Turns off the new-best flag and re-enables the animator that ShowGameOverMenu may
            // have disabled.
            animBestScoreEnd.SetBool(strBestScoreAnim, false);
            animBestScoreEnd.enabled = true;
            //resetting game values
            gameManager.Score = 0;
            txtScore.text = string.Empty + gameManager.Score;
            imgBestScore.SetActive(false);
            bestScoreGame.SetActive(true);
            txtBestScoreGame.text = "Best: " + PlayerPrefs.GetInt(gameManager.strBestScore);
            bestScoreTimesHit = 0;

            ShowScore();
            // IsGameOver is cleared only after listeners have reset, so MovePlayer's input check
            // stays off until the reset is done.
            if (OnRestart != null)
                OnRestart();

            gameManager.IsGameOver = false;
        }

        public void BtnSound()
        {
            // Picks the icon for the state the sound will have once AudioManager.SoundCtrl toggles
            // it.
            if (PlayerPrefsX.GetBool(gameManager.strIsSoundOn) == true)
                imgSound.sprite = iconSoundOff;
            else
                imgSound.sprite = iconSoundOn;

            AudioManager.instance.SoundCtrl();
        }

        public void BtnFavorite()
        {
            Application.OpenURL("https://social.example/sample-developer");
        }

        public void BtnVideoAd()
        {
            if(ads.enabled)
            {
                // Does nothing when the Ads component is disabled. The reward is granted only if
                // the result is Finished, so a skipped or failed ad adds no acorns.
                Ads.ShowRewardedVideoAds(
                    new ShowOptions { resultCallback = result =>
                    {
                        if (result == ShowResult.Finished)
                        {
                            // Adds AccornsToAdd, as set by the last ShowGameOverMenu, through the
                            // static instance before refreshing the end panel.
                            PlayerPrefs.SetInt(gameManager.strAcorn,PlayerPrefs.GetInt(gameManager.strAcorn) + instance.AccornsToAdd);
                            instance.AfterVideoAd();
                        }
                    }});
            }
        }

        public void BtnMoreGame()
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Developer");

        }

        public void AfterVideoAd()
        {
            // Shows the new balance, then hides the ad button so the reward can be claimed only
            // once per game-over.
            txtAcornQtyEnd.text = PlayerPrefs.GetInt(gameManager.strAcorn) + "/" + priceForOneCharacter;
            btnVideoAdd.SetActive(false);
            // The added acorns may now reach the price, so an unlock can happen here and take the
            // acorns away again.
            Check4NewCharacter();

            // The "+N" label appears only when no new-character button is showing, so the two
            // never show together.
            if (btnNewCharacter.activeInHierarchy == false)
            {
                addedAcorns.SetActive(true);
                print("After AccornsToAdd-> " + AccornsToAdd);
                txtAddedAcorns.text = "+" + AccornsToAdd;
            }
        }

        public void BtnCharacterChoose()
        {
            PanelsActivity(false, false, true);

            // Slots whose stored "earned" flag is set get their first child hidden, a white tint
            // and their own sprite. Other slots keep how they looked in the scene.
            for (int i = 0; i < chidPanelChar.Count; i++)
            {
                if(PlayerPrefsX.GetBool(gameManager.strIsEarned + characterSprites[i].name) == true)
                {
                    chidPanelChar[i].transform.GetChild(0).gameObject.SetActive(false);
                    var currentImg = chidPanelChar[i].GetComponent<Image>();
                    currentImg.color = Color.white;
                    currentImg.sprite = characterSprites[i];
                }
            }
        }

        public void BtnInCharacterPanel(GameObject obj)
        {
            addedAcorns.SetActive(false);

            // The pressed slot is identified by its current sprite's name, which is also the key
            // passed to CharactersCtrl.
            var spriteName = obj.GetComponent<Image>().sprite.name;

            // Sprites whose names contain "Btn" are skipped, so the panel stays open and nothing
            // is selected.
            if (spriteName.Contains("Btn") == false)
            {
                characterCtrl.SetCharacter(spriteName);
                PanelsActivity(false, true, false);
            }
        }

        public void BtnNewCharacterSelect()
        {
            characterCtrl.SetCharacter(imgNewCharacter.sprite.name);
            // Starts the new round 0.1 s later through WaitAndBtnPlay rather than calling BtnPlay
            // directly.
            StartCoroutine(WaitAndBtnPlay(.1f));
        }

        IEnumerator WaitAndBtnPlay(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            BtnPlay();
        }

        public void BtnClose()
        {
            print("Cross");
            PanelsActivity(false, true, false);
        }
        //======================================================================================================================
        #endregion

        public void ShowScore(int addedScore,GameObject obj)
        {
            // Called with 1 for an acorn and 2 or 3 for a circle crossing. The points are added to
            // GameManager.Score and shown straight away.
            gameManager.Score += addedScore;
            txtScore.text = string.Empty + gameManager.Score;

            // Each scoring event that puts Score above the stored best starts its own delayed
            // write. The write saves whatever Score is after the 0.4 s delay.
            if(gameManager.Score > PlayerPrefs.GetInt(gameManager.strBestScore))
            {
                StartCoroutine(WaitAndShowNewRecord(0.4f));
            }

            // Only objects whose names contain "Acorn" also raise the stored acorn count, one per
            // pickup.
            if (obj.name.Contains("Acorn"))
            {
                PlayerPrefs.SetInt(gameManager.strAcorn, PlayerPrefs.GetInt(gameManager.strAcorn) + 1);
                txtAcornQty.text = string.Empty + PlayerPrefs.GetInt(gameManager.strAcorn);

            }
        }

        IEnumerator WaitAndShowNewRecord(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            bestScoreTimesHit++;
            // Saves the best score immediately, so ShowGameOverMenu later sees it as higher than
            // lastBestScore.
            PlayerPrefs.SetInt(gameManager.strBestScore, gameManager.Score);
            imgBestScore.SetActive(true);
            if (bestScoreTimesHit == 1)
                AudioManager.instance.NewRecord();

            // Swaps the in-game "Best" label for the new-record image for the rest of the round.
            bestScoreGame.SetActive(false);
        }

        public void ShowScore()
        {
            txtScore.text = string.Empty + gameManager.Score;
            txtAcornQty.text = string.Empty + PlayerPrefs.GetInt(gameManager.strAcorn);
        }

        public void ShowGameOverMenu()
        {
            // Counts the game-over before the interstitial check below. For example, game-overs 3,
            // 6 and 9 show one.
            gamesCount++;
            PanelsActivity(false, true, false);
            addedAcorns.SetActive(false);

            //reset textes
            txtBestScoreEnd.text = "Best: " + PlayerPrefs.GetInt(gameManager.strBestScore);
            txtAcornQtyEnd.text = PlayerPrefs.GetInt(gameManager.strAcorn) + "/" + priceForOneCharacter;

            var randIndex = Random.Range(1, 4);

            if (Ads.IsVideoAdsReady())
            {
                btnVideoAdd.SetActive(true);
                // The random pick is overridden by the 60 floor below. For example, if 35 is
                // picked, AccornsToAdd becomes 60.
                int index = Random.Range(0, acornsAfterVideoAd.Count - 1);

                AccornsToAdd = acornsAfterVideoAd[index];

                if (AccornsToAdd < 60)
                    AccornsToAdd = 60;

                txtPlusAcorns.text = "+" + AccornsToAdd;
            }
            else
            {
                btnVideoAdd.SetActive(false);
            }

            if (gamesCount % 3 == 0)
                ads.Showinterstitial();
            
            // Runs on every game-over, whether or not an interstitial was shown.
            ads.CheckInterstitialIsLoad();

            //best score value
            if (lastBestScore < PlayerPrefs.GetInt(gameManager.strBestScore))
            {
                // A record set this round plays the new-best animation and becomes the baseline
                // for the next round.
                animBestScoreEnd.SetBool(strBestScoreAnim, true);
                lastBestScore = PlayerPrefs.GetInt(gameManager.strBestScore);
            }
            else if (lastBestScore >= PlayerPrefs.GetInt(gameManager.strBestScore))
            {
                // With no new record, the animator is stopped and the text gets its full-alpha
                // colour from Awake.
                animBestScoreEnd.enabled = false;
                txtBestScoreEnd.color = colorBestScoreEnd;
            }

            // Runs last, so an unlock hides the video-ad button that was just enabled above.
            Check4NewCharacter();
        }

        private void Check4NewCharacter()
        {
            int count = 0;

            // Starts at index 1. It can unlock several characters in one call: with 250 acorns and
            // a price of 100, two are unlocked and 50 remain, and the image shows the last one
            // unlocked.
            for (int i = 1; i < characterSprites.Count; i++)
            {
                // The balance is read again on each pass, so each deduction limits the unlocks
                // that follow.
                if (PlayerPrefs.GetInt(gameManager.strAcorn) >= priceForOneCharacter && PlayerPrefsX.GetBool(gameManager.strIsEarned + characterSprites[i].name) == false)
                {
                    count++;
                    PlayerPrefsX.SetBool(gameManager.strIsEarned + characterSprites[i].name, true);
                    btnNewCharacter.SetActive(true);
                    imgNewCharacter.sprite = characterSprites[i];

                    PlayerPrefs.SetInt(gameManager.strAcorn, PlayerPrefs.GetInt(gameManager.strAcorn) - priceForOneCharacter);
                    btnVideoAdd.SetActive(false);
                }
            }
            // When nothing was unlocked in this call, the new-character button is hidden, even if
            // an earlier call had shown it.
            if(count == 0)
            {
                btnNewCharacter.SetActive(false);
            }
        }

        /// <summary>
        /// Sets all three panels at once, so a call shows exactly the panels passed as true.
        /// </summary>
        private void PanelsActivity(bool isPanelGamePlayOn, bool isPanelEndOn, bool isPanelCharactersOn)
        {
            panelGamePlay.SetActive(isPanelGamePlayOn);
            panelEnd.SetActive(isPanelEndOn);
            panelCharacters.SetActive(isPanelCharactersOn);
        }
    }
}
