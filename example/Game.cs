// The engine's part for HopIn: builds the scene in code as Unity would load it, runs its frames and
// takes typed commands. Art and sounds are blank placeholders with names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cuttlefish.Advertisements;
using HopIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public class Game
    {
        /// <summary>
        /// Every command advances the game in steps of this length; "wait 1" therefore runs
        /// Math.Round(1 / (1/60)) = 60 frames.
        /// </summary>
        private const float FrameTime = 1f / 60f;
        /// <summary>
        /// This order is used for the prefabs, the menu sprites and the character panel entries;
        /// the first entry is the character used at start.
        /// </summary>
        private static readonly string[] CharacterNames = { "Ball", "Bird", "MovedEye" };

        private readonly Transform mainCamera;
        /// <summary>
        /// Screen compares the player's parent with this container to tell a top-level character
        /// from one whose body is a child.
        /// </summary>
        private readonly Transform charactersContainer;

        /// <summary>Builds the scene, wakes it and runs its first frame.</summary>
        public Game(string playerPrefsFile)
        {
            // Prefs are pointed at the given file before any script wakes, since scripts can read
            // them in Awake or Start.
            PlayerPrefs.UseFile(playerPrefsFile);
            Engine.NewScene();

            // All managers share one object, because GameManager.Start fetches CharactersCtrl,
            // MenuManager and Looper with GetComponent on its own object.
            GameObject keeper = Make("ClassKeeper", null, 0, 0);
            GameManager gameManager = keeper.AddComponent<GameManager>();
            AudioManager audioManager = keeper.AddComponent<AudioManager>();
            CharactersCtrl charactersCtrl = keeper.AddComponent<CharactersCtrl>();
            MenuManager menu = keeper.AddComponent<MenuManager>();
            Ads ads = keeper.AddComponent<Ads>();
            ColorCtrl colorCtrl = keeper.AddComponent<ColorCtrl>();
            Looper looper = keeper.AddComponent<Looper>();
            Parallax parallax = keeper.AddComponent<Parallax>();

            GameObject cameraObj = Make("Main Camera", null, 0, 0, typeof(MoveCamera), typeof(AudioSource));
            cameraObj.GetComponent<MoveCamera>().shakeDecayValue = 0.02f;
            cameraObj.GetComponent<MoveCamera>().shakeIntensityValue = 0.3f;
            Make("CameraEdge", cameraObj.transform, -6, 0, typeof(BoxCollider2D));
            mainCamera = cameraObj.transform;
            gameManager.mainCamera = cameraObj;
            gameManager.hurtsEffect = Make("HurtsEffect", null, 0, 0, typeof(SpriteRenderer), typeof(Animator));

            audioManager.soundHop = new AudioClip("Hop");
            audioManager.soundGameOver = new AudioClip("GameOver");
            audioManager.soundAcornPickup = new AudioClip("AcornPickup");
            audioManager.soundInCircle = new AudioClip("InCircle");
            audioManager.soundBounce = new AudioClip("Bounce");
            audioManager.soundNewRecord = new AudioClip("NewRecord");

            charactersContainer = Make("Characters", null, 0, 0).transform;
            charactersCtrl.charactersNames = CharacterNames;
            charactersCtrl.charactersContainer = charactersContainer.gameObject;
            charactersCtrl.initCharactor = CharacterNames[0];
            foreach (string name in CharacterNames)
            {
                GameObject prefab = Make(name, null, 0, 0);
                // For MovedEye, the physics, MovePlayer and Eye go on a "Body" child, and the
                // prefab root only holds it.
                GameObject body = name == "MovedEye" ? Make("Body", prefab.transform, 0, 0) : prefab;
                foreach (Type part in new[] { typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D),
                    typeof(Animator), typeof(AudioSource), typeof(MovePlayer) })
                    body.AddComponent(part);
                body.GetComponent<MovePlayer>().velocityX = 1.5f;
                body.GetComponent<MovePlayer>().velocityY = 5f;
                if (body != prefab)
                {
                    body.AddComponent<Eye>().enabled = false;
                    // Eye.Awake looks for a direct child named "Pupil", so this name must match
                    // exactly.
                    Make("Pupil", body.transform, 0.15f, 0, typeof(SpriteRenderer));
                }
                // Each prefab is registered under this folder path by its object name.
                Resources.Add("Prefab/Characters/", prefab);
            }

            GameObject canvas = Make("Canvas", null, 0, 0, typeof(RectTransform));
            menu.iconSoundOn = new Sprite("SoundOn");
            menu.iconSoundOff = new Sprite("SoundOff");
            menu.iconSound = Ui("BtnSound", canvas, typeof(Image));
            menu.panelGamePlay = Ui("PanelGamePlay", canvas);
            menu.tapToJump = Ui("TapToJump", menu.panelGamePlay, typeof(Text));
            menu.tapToJump.GetComponent<Text>().text = "tap to jump";
            menu.score = Ui("Score", menu.panelGamePlay, typeof(Text));
            menu.acornQty = Ui("AcornQty", menu.panelGamePlay, typeof(Text));
            menu.bestScoreGame = Ui("BestScoreGame", menu.panelGamePlay, typeof(Text));
            menu.imgBestScore = Ui("ImgBestScore", menu.panelGamePlay, typeof(Image));
            menu.panelEnd = Ui("PanelEnd", canvas);
            menu.bestScoreEnd = Ui("BestScoreEnd", menu.panelEnd, typeof(Text), typeof(Animator));
            menu.acornQtyEnd = Ui("AcornQtyEnd", menu.panelEnd, typeof(Text));
            menu.btnVideoAdd = Ui("BtnVideoAd", menu.panelEnd, typeof(Image));
            menu.plusAcornsVideoAd = Ui("PlusAcornsVideoAd", menu.btnVideoAdd, typeof(Text));
            menu.addedAcorns = Ui("AddedAcorns", menu.panelEnd, typeof(Text));
            menu.btnNewCharacter = Ui("BtnNewCharacterSelect", menu.panelEnd, typeof(Image));
            Ui("ImgNewCharacter", menu.btnNewCharacter, typeof(Image));
            // These buttons have no MenuManager field; Click finds them by their "Btn" names.
            foreach (string button in new[] { "BtnPlay", "BtnCharacterChoose", "BtnFavorite", "BtnMoreGame" })
                Ui(button, menu.panelEnd, typeof(Image));
            menu.panelCharacters = Ui("PanelCharacters", canvas);
            foreach (string name in CharacterNames)
            {
                menu.characterSprites.Add(new Sprite(name));
                // Entries are named "Char" plus the character name, which is the ENTRY word for
                // "click InCharacterPanel CharBird".
                GameObject entry = Ui("Char" + name, menu.panelCharacters, typeof(Image));
                entry.GetComponent<Image>().sprite = new Sprite("BtnLocked");
                Ui("Lock", entry, typeof(Image));
            }
            Ui("BtnClose", menu.panelCharacters, typeof(Image));
            // Any Image still without a sprite gets one named after its object, so Screen can
            // always read sprite.name. Entries already given "BtnLocked" keep that sprite.
            foreach (GameObject ui in Engine.Objects().Where(o => o.GetComponent<Image>() && !o.GetComponent<Image>().sprite))
                ui.GetComponent<Image>().sprite = new Sprite(ui.name);

            ads.adUnitIdBannerAndroid_google = "banner-unit";
            ads.adUnitIdInterAndroid_google = "interstitial-unit";
            ads.adBannerPosition_google = GoogleMobileAds.Api.AdPosition.Bottom;

            colorCtrl.colors = new List<Color32> { new Color32(240, 90, 90, 255), new Color32(90, 160, 240, 255), new Color32(120, 200, 110, 255) };

            looper.levelItems = Make("Level", null, 0, 0).transform;
            looper.itemsSpacing = 4f;
            // This builds five items at x = 3 + 4i, that is 3, 7, 11, 15 and 19, which matches
            // itemsSpacing.
            for (int i = 0; i < 5; i++)
            {
                Transform item = Make("Item" + (i + 1), looper.levelItems, 3 + 4 * i, 0).transform;
                // The Circle is made first and the vertical line after it in every item, which
                // lets Looper pair the i-th circle with the i-th vertical line.
                GameObject circle = Make("Circle", item, 0, 0, typeof(Circle), typeof(Animator));
                // BoxCollider2D is listed twice, so this object gets two such colliders.
                Make("СirclePartDown", circle.transform, 0, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(BoxCollider2D));
                Make("СirclePartUp", circle.transform, 0, 0, typeof(SpriteRenderer));
                Make("СircleForAnim", circle.transform, 0, 0, typeof(SpriteRenderer));
                Make("AboveCircle", circle.transform, 0, 0.6f, typeof(BoxCollider2D));
                Make("UnderCircle", circle.transform, 0, -0.6f, typeof(BoxCollider2D));
                Make("Line", item, 0, -4, typeof(SpriteRenderer), typeof(BoxCollider2D));
                Make("LineVertical", item, 0, 3.5f, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LineVertical));
                // Looper.SetItemInitial reactivates any child whose name contains "Acorn" when the
                // item is recycled.
                Make("Acorn", item, 2, 0, typeof(SpriteRenderer), typeof(CircleCollider2D));
            }
            // Looper skips this child by name and moves it forward by itemsSpacing on each loop.
            Make("LoopColliderItems", looper.levelItems, 11, 0, typeof(BoxCollider2D));

            parallax.speedClouds = 0.5f;
            parallax.speedMountains = 0.3f;
            parallax.clouds = Backdrop("Cloud", 6, 4);
            parallax.mountains = Backdrop("Mountain", 8, -3);

            // The scene is only loaded once every object and field is set up, then one frame runs
            // so the first screen shows a started game.
            Engine.Load();
            Engine.Frame(FrameTime);
        }

        static GameObject Make(string name, Transform parent, float x, float y, params Type[] parts)
        {
            var obj = new GameObject(name, parts);
            // The parent is set before the position, so x and y are local to the parent, or world
            // coordinates when there is none.
            if (parent != null) obj.transform.parent = parent;
            obj.transform.localPosition = new Vector3(x, y);
            // Transform types are left to the constructor; every other type is passed to
            // AddComponent once for each time it is listed.
            foreach (Type part in parts.Where(p => !typeof(Transform).IsAssignableFrom(p)))
                obj.AddComponent(part);
            return obj;
        }

        /// <summary>
        /// RectTransform is always appended, which is how Screen tells UI objects from the rest.
        /// </summary>
        static GameObject Ui(string name, GameObject parent, params Type[] parts) =>
            Make(name, parent.transform, 0, 0, parts.Append(typeof(RectTransform)).ToArray());

        /// <summary>Three blocks side by side, each as wide as its BoxCollider2D.</summary>
        static List<Transform> Backdrop(string name, float width, float y)
        {
            var blocks = new List<Transform>();
            // The blocks sit at -width, 0 and +width; for example, mountains of width 8 go to x
            // -8, 0 and 8 at y -3.
            for (int i = -1; i <= 1; i++)
            {
                GameObject block = Make(name, null, width * i, y, typeof(SpriteRenderer), typeof(BoxCollider2D));
                block.GetComponent<BoxCollider2D>().size = new Vector2(width, 2f);
                blocks.Add(block.transform);
            }
            return blocks;
        }

        /// <summary>Runs one command, then prints the screen.</summary>
        public void Run(string line)
        {
            // A blank line leaves command null, which falls through to "unknown command".
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.FirstOrDefault();
            // "d" sends KeyCode.D, and "space" sends KeyCode.Space, each with one frame.
            if (command == "space" || command == "d")
                Engine.Frame(FrameTime, command == "d" ? KeyCode.D : KeyCode.Space);
            else if (command == "tap")
                Engine.Frame(FrameTime, touch: true);
            else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Engine.Frame(FrameTime);
            else if ((command == "enter" || command == "hit") && words.Length >= 2)
            {
                // "enter" sends a trigger and "hit" a collision. A missing or non-integer third
                // word picks the first match.
                Contact(command == "enter", words[1], words.Length > 2 && int.TryParse(words[2], out int n) ? n : 1);
                Engine.Frame(FrameTime);
            }
            else if (command == "click" && words.Length >= 2)
            {
                Click(words[1], words.Length > 2 ? words[2] : null);
                Engine.Frame(FrameTime);
            }
            else
            {
                // An unknown command runs no frame and prints no screen.
                Console.WriteLine("unknown command: " + line);
                return;
            }
            // The screen is printed after the command's frame, so it shows the result of that
            // frame.
            Console.WriteLine(Screen());
        }

        /// <summary>
        /// Matches must be active and have exactly this name, ordered by world x and counted from
        /// 1. For example, "Circle 2" is the second circle from the left. If n is past the end, the
        /// result is null; n of 0 or less gives the first match.
        /// </summary>
        static GameObject Find(string name, int n) => Engine.Objects().Where(o => o.activeInHierarchy && o.name == name)
            .OrderBy(o => o.transform.position.x).Skip(n - 1).FirstOrDefault();

        /// <summary>The player is brought to the object and touches it: a trigger or a collision.</summary>
        void Contact(bool trigger, string name, int n)
        {
            GameObject target = Find(name, n);
            Transform player = GameManager.instance.Player.transform;
            // A target without a Collider2D yields null here, which the enabled check below treats
            // as a collider that is off.
            Collider2D collider = target?.GetComponent<Collider2D>();
            if (target == null)
                Console.WriteLine("no active " + name + " number " + n);
            else if (player.GetComponent<Collider2D>().enabled != true || collider?.enabled != true)
                Console.WriteLine("no contact: a collider is off");
            else
            {
                // Only the player's x changes, to the target's x; y and z stay as they were.
                player.position = new Vector3(target.transform.position.x, player.position.y, player.position.z);
                // A trigger passes the Collider2D itself and a collision wraps it in a
                // Collision2D, matching the two message signatures.
                Engine.Send(player.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    trigger ? (object)collider : new Collision2D(collider));
            }
        }

        /// <summary>A button on the screen is clicked: MenuManager's Btn method runs.</summary>
        void Click(string button, string entry)
        {
            // GetMethod with no flags finds only public methods, so the button's method must be
            // public and named "Btn" plus the word.
            MethodInfo method = typeof(MenuManager).GetMethod("Btn" + button);
            // For InCharacterPanel, the panel entry named by ENTRY must be active; otherwise the
            // object "Btn" plus the word must be. For example, "click Play" needs BtnPlay.
            GameObject shown = Find(button == "InCharacterPanel" ? entry : "Btn" + button, 1);
            if (method == null || shown == null)
                Console.WriteLine("no " + (entry ?? "Btn" + button) + " on the screen");
            else
            {
                try
                {
                    // InCharacterPanel receives the clicked entry as its one argument; every other
                    // button method is called with no arguments.
                    method.Invoke(MenuManager.instance, button == "InCharacterPanel" ? new object[] { shown } : null);
                }
                catch (TargetInvocationException e)
                {
                    // An exception inside the button method is printed with its inner exception,
                    // and Run still runs its frame and prints the screen.
                    Console.WriteLine("Exception in MenuManager.Btn" + button + ": " + e.InnerException);
                }
            }
        }

        /// <summary>The texts and sprites of the active UI, the player, the camera and the circles.</summary>
        public string Screen()
        {
            // Only active UI objects appear. A Text shows its quoted text, otherwise an Image
            // shows its sprite name, and objects with neither, such as panels, are dropped.
            IEnumerable<string> ui = Engine.Objects().Where(o => o.activeInHierarchy && o.transform is RectTransform)
                .Select(o => o.GetComponent<Text>() ? o.name + " \"" + o.GetComponent<Text>().text + "\""
                    : o.GetComponent<Image>() ? o.name + " [" + o.GetComponent<Image>().sprite.name + "]" : null)
                .Where(s => s != null);
            Transform player = GameManager.instance.Player.transform;
            string who = player.parent == charactersContainer ? player.name : player.parent.name + "/" + player.name;
            // Circles are listed whether active or not, in the engine's object order, each x to
            // two decimals.
            IEnumerable<string> circles = Engine.Objects().Where(o => o.GetComponent<Circle>())
                .Select(o => o.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture));
            return "UI: " + string.Join(" | ", ui) + "\nplayer " + who + " at " + player.position +
                "; camera at " + mainCamera.position + "\ncircles at x: " + string.Join(" ", circles);
        }
    }
}
