/*
 * Holds shared game state (the player, score, game-over flag, PlayerPrefs keys and animator bool
 * names) behind a static instance. In Start it wires MovePlayer's and MenuManager's static events
 * to handlers on the components of its own object and on the camera and circles. A hop, a score, a
 * game over or a restart therefore fans out to those handlers.
 */
using UnityEngine;

namespace HopIn
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Only the first GameManager to wake sets this; any later one leaves it as it is.
        /// </summary>
        public static GameManager instance = null;

        public GameObject mainCamera;
        public GameObject hurtsEffect;
        public Color32 generalColor;

        public GameObject Player { get; set; }
        public GameObject ClassKeeper { get { return gameObject; } }
        // CharactersCtrl spawns the characters one unit left of the camera.
        public float Delta { get { return 1f; } }
        public int Score { get; set; }
        public bool IsGameOver { get; set; }

        //PlayerPrefs keys
        public readonly string strIsSoundOn = "IsSoundOn";
        public readonly string strSelectedCharacter = "SelectedCharacter";
        public readonly string strIsEarned = "IsEarned";
        public readonly string strBestScore = "BestScore";
        public readonly string strAcorn = "Acorn";
        //animator bools
        public readonly string strIsToTransparent = "IsToTransparent";
        public readonly string strIsScaleDown = "IsScaleDown";

        private void Awake()
        {
            if (instance == null)
                instance = this;
        }

        void Start()
        {
            // These are looked up on this same object, so CharactersCtrl, MenuManager and Looper
            // must sit on the GameManager's object.
            CharactersCtrl charactersCtrl = GetComponent<CharactersCtrl>();
            MenuManager menuManager = GetComponent<MenuManager>();
            Looper looper = GetComponent<Looper>();

            // The events are static, so the handlers stay subscribed beyond this component; each
            // run of Start adds another copy of each.
            MovePlayer.OnHop += charactersCtrl.Hop;
            MovePlayer.OnScoreUp += menuManager.ShowScore;
            MovePlayer.OnGameOver += menuManager.ShowGameOverMenu;
            MovePlayer.OnGameOver += mainCamera.GetComponent<MoveCamera>().ShakeCamera;
            // Looper fills ListCircles in its Awake, which must have run before this Start, or no
            // circle is told about game over.
            foreach (Transform circle in looper.ListCircles)
                MovePlayer.OnGameOver += circle.GetComponent<Circle>().GameOver;
            MovePlayer.OnLoopItemps += looper.LoopItems;
            MenuManager.OnRestart += charactersCtrl.MoveBallReload;
            MenuManager.OnRestart += AudioManager.instance.ReloadPlayerAudio;
            MenuManager.OnRestart += looper.ResetItems;

            // The Eye methods need the MovedEye character, which can be chosen during the run.
            MovePlayer.OnGameOver += () => { if (IsMovedEye()) charactersCtrl.EyeDeactive(); };
            MovePlayer.OnEyeInCircle += () => { if (IsMovedEye()) charactersCtrl.EyeInCenter(); };
            MenuManager.OnRestart += () => { if (IsMovedEye()) charactersCtrl.EyeSetUpInitProperties(); };
        }

        bool IsMovedEye()
        {
            // The check reads the saved choice each time an event fires, so it follows a character
            // picked after Start.
            return PlayerPrefs.GetString(strSelectedCharacter) == "MovedEye";
        }
    }
}
