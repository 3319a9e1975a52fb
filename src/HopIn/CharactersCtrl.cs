/*
 * Builds and switches the selectable player characters. Awake loads every prefab under
 * Resources/Prefab/Characters and instantiates each one whose name contains an entry of
 * charactersNames. It then applies the saved selection through SetCharacter, seeding it with
 * initCharactor on first run. SetCharacter points GameManager.Player at the chosen object and
 * deactivates the rest. For MovedEye the player becomes its Body child, and Eye methods drive hops
 * and resets. Other characters hop through a one-frame Animator pulse. MoveBallReload re-fetches
 * the player's components after the player changes and clears the game-over flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HopIn
{
    public class CharactersCtrl : MonoBehaviour
    {
        public string[] charactersNames;
        public GameObject charactersContainer;

        GameManager gameManager;
        Animator animPlayer;

        MovePlayer movePlayerScript;
        Eye eye;

        [HideInInspector] public List<GameObject> characters = new List<GameObject>();

        public string initCharactor = string.Empty;


        private void Awake()
        {
            // GameManager.instance must already be set when this Awake runs, since mainCamera and
            // the PlayerPrefs keys are read from it below.
            gameManager = GameManager.instance;


            GameObject[] obj = Resources.LoadAll<GameObject>("Prefab/Characters/");

            // Matching is by substring in both directions of the loop. A prefab whose name
            // contains two entries is cloned twice, and one entry can pull in several prefabs. For
            // example, entries "A" and "AB" both match a prefab named "AB".
            for (int i = 0; i < charactersNames.Length; i++)
            {
                for (int j = 0; j < obj.Length; j++)
                {
                    if (obj[j].name.Contains(charactersNames[i]))
                    {
                        string initName = obj[j].name;

                        // Every clone starts one unit left of the camera at y 1 and z -0.43.
                        float camPosX = gameManager.mainCamera.transform.position.x - 1;

                        // obj[j] is overwritten with the clone, so a later entry that also matches
                        // tests and clones the clone, whose name is restored below.
                        obj[j] = Instantiate(obj[j],
                            new Vector3(camPosX, 1, -0.43f), Quaternion.identity);

                        obj[j].transform.parent = charactersContainer.transform;

                        // Instantiate adds "(Clone)" to the name; restoring it keeps the Contains
                        // checks and the saved selection working on plain prefab names.
                        obj[j].name = initName;

                        characters.Add(obj[j]);
                    }
                }
            }

            // On first run, the empty saved selection is replaced by initCharactor, which is also
            // marked earned.
            if (PlayerPrefs.GetString(gameManager.strSelectedCharacter) == string.Empty)
            {
                PlayerPrefs.SetString(gameManager.strSelectedCharacter, initCharactor);
                PlayerPrefsX.SetBool(gameManager.strIsEarned + initCharactor, true);
            }

            SetCharacter(PlayerPrefs.GetString(gameManager.strSelectedCharacter));
        }

        private void Start()
        {
            // Cached from the player chosen in Awake; Hop re-fetches the Animator, so a later
            // switch does not leave that call stale.
            animPlayer = gameManager.Player.GetComponent<Animator>();
            movePlayerScript = gameManager.Player.GetComponent<MovePlayer>();
            // Exact comparison, unlike Hop's Contains, so eye is cached only when the saved name
            // is exactly MovedEye.
            if (PlayerPrefs.GetString(gameManager.strSelectedCharacter) == "MovedEye")
            {
                eye = gameManager.Player.GetComponent<Eye>();
            }
        }

        public void MoveBallReload()
        {
            if (PlayerPrefs.GetString(gameManager.strSelectedCharacter) == "MovedEye")
            {
                print("new eye");
                eye = null;
                eye = gameManager.Player.GetComponent<Eye>();
            }
            movePlayerScript = gameManager.Player.GetComponent<MovePlayer>();
            movePlayerScript.SetUpInitProperties();
            GameManager.instance.IsGameOver = false;

        }

        /// <summary>
        /// These three forward to eye, which is assigned only for the MovedEye character.
        /// </summary>
        public void EyeDeactive()
        {
            eye.DeActive();
        }
        public void EyeInCenter()
        {
            eye.EyeInCenter();
        }
        public void EyeSetUpInitProperties()
        {
            eye.SetUpInitProperties();
        }


        public void SetCharacter(string name)
        {
            // Substring match: the first character whose name contains name wins. If none match,
            // initCharactor is set instead.
            if (CharacterSelect(name) == null)
                name = initCharactor;
            gameManager.Player = CharacterSelect(name);

            // Saves and marks earned only when a character matches; several matches write the same
            // keys again.
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].name.Contains(name))
                {
                    PlayerPrefs.SetString(gameManager.strSelectedCharacter, name);
                    PlayerPrefsX.SetBool(gameManager.strIsEarned + name, true);
                }
            }

            DisableCharacters(gameManager.Player);

            if (gameManager.Player.name.Contains("MovedEye"))
            { 
                foreach (Transform child in gameManager.Player.transform)
                {
                    if (child.name == "Body")
                    {
                        gameManager.Player = child.gameObject;
                    }
                }
                    gameManager.Player.GetComponent<Eye>().enabled = true; 
            }

        }


        /// <summary>
        /// Returns the first character in list order whose name contains name. An empty name
        /// matches the first character, because every string contains the empty string.
        /// </summary>
        GameObject CharacterSelect(string name)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].name.Contains(name))
                {
                    return characters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Leaves only the passed object active among characters; passing null deactivates them
        /// all.
        /// </summary>
        void DisableCharacters(GameObject obj)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i] == obj)
                {
                    characters[i].SetActive(true);
                }
                else
                {
                    characters[i].SetActive(false);
                }

            }
        }

        public void Hop()
        {
            if (PlayerPrefs.GetString(gameManager.strSelectedCharacter).Contains("MovedEye"))
            {
                gameManager.Player.GetComponent<Eye>().BlinkThenRotate();
            }

            // Characters without an Animator hop without animation.
            if (gameManager.Player.GetComponent<Animator>())
            {
                animPlayer = gameManager.Player.GetComponent<Animator>();
                StartCoroutine(AnimationPlay("IsHop"));
            }
        }

        /// <summary>
        /// The bool stays true for one frame and is then cleared, so the Animator sees a short
        /// pulse rather than a held state.
        /// </summary>
        IEnumerator AnimationPlay(string name)
        {
            animPlayer.SetBool(name, true);
            yield return null;
            animPlayer.SetBool(name, false);
        }
    }
}
