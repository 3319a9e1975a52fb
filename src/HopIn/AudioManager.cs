/*
 * Plays the game's sound effects through two AudioSources, the player's and the main camera's.
 * Their volume follows a saved on/off sound setting. Awake registers the first instance as the
 * shared one. Start needs GameManager.instance and its Player and mainCamera set; it caches both
 * sources and applies the saved setting as volume 1 or 0. SoundCtrl flips that setting and both
 * volumes together. Each Play method fires a one-shot clip scaled by its own volume field.
 */
using UnityEngine;

namespace HopIn
{
    public class AudioManager : MonoBehaviour
    {

        public static AudioManager instance = null;

        public AudioClip soundHop;
        public AudioClip soundGameOver;
        public AudioClip soundAcornPickup;
        public AudioClip soundInCircle;
        public AudioClip soundBounce;
        public AudioClip soundNewRecord;

        GameManager gameManager;
        AudioSource playerAudio;
        AudioSource mainCameraAudio;
        public float volumeHop = 1f;
        public float volumeGameOver = 1f;
        public float volumeAcornPickup = 1f;
        public float volumeInCircle = 1f;
        public float volumeBounce = 1f;
        public float volumeNewRecord = 1f;

        private void Awake()
        {
            // Only the first AudioManager becomes instance; any later one keeps running but is not
            // reachable through it.
            if (instance == null)
            {
                instance = this;
            }

        }

        void Start()
        {
            gameManager = GameManager.instance;
            playerAudio = gameManager.Player.GetComponent<AudioSource>();
            mainCameraAudio = gameManager.mainCamera.GetComponent<AudioSource>();

            // Volume is all or nothing: a muted source still plays one-shots, but at zero volume,
            // since each one-shot's scale multiplies the source volume.
            if (PlayerPrefsX.GetBool(gameManager.strIsSoundOn)) { playerAudio.volume = 1; mainCameraAudio.volume = 1; }
            else { playerAudio.volume = 0; mainCameraAudio.volume = 0; }

        }

        public void NewRecord()
        {
            playerAudio.PlayOneShot(soundNewRecord, volumeNewRecord);
        }


        public void SoundCtrl()
        {
         
            // The stored value, not the current volume, decides the new state, and the saved
            // setting and both sources always change together.
            if (PlayerPrefsX.GetBool(gameManager.strIsSoundOn))
            {
                PlayerPrefsX.SetBool(gameManager.strIsSoundOn, false);
                playerAudio.volume = 0;
                mainCameraAudio.volume = 0;
            }
            else
            {
                PlayerPrefsX.SetBool(gameManager.strIsSoundOn, true);
                playerAudio.volume = 1;
                mainCameraAudio.volume = 1;
            }
        }


        public void PlayHop()
        {
            playerAudio.PlayOneShot(soundHop, volumeHop);
        }
        public void PlayGameOver()
        {
                playerAudio.PlayOneShot(soundGameOver, volumeGameOver);
        }

        public void PlayInCircle()
        {
            playerAudio.PlayOneShot(soundInCircle, volumeInCircle);
        }
        public void PlayBounce()
        {
            // Bounce is the only clip played on the camera's source, so it keeps sounding if the
            // player object changes before ReloadPlayerAudio is called.
            mainCameraAudio.PlayOneShot(soundBounce, volumeBounce);
        }


        public void PlayAcornPickup()
        {
            playerAudio.PlayOneShot(soundAcornPickup, volumeAcornPickup);
        }
        /// <summary>
        /// playerAudio is cached from the old object, so call this after GameManager.Player
        /// changes. The new source gets the saved sound setting's volume.
        /// </summary>
        public void ReloadPlayerAudio()
        {
            playerAudio = gameManager.Player.GetComponent<AudioSource>();
            playerAudio.volume = PlayerPrefsX.GetBool(gameManager.strIsSoundOn) ? 1 : 0;
        }
    }
}
