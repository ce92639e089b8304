/*
 * Plays one of two assigned clips through a single AudioSource. The clip is swapped before each
 * Play, so a new sound replaces one still playing, and looping is turned off in Awake.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using MathMVP.Data;
using UnityEngine.SceneManagement;

namespace MathMVP.Managers
{
    public class SoundManager : MonoBehaviour
    {

        public AudioClip PositiveSound, NegativeSound;
        public AudioSource Player;

        private void Awake()
        {
            Player.loop = false;
        }

        public void PlayPositiveSound()
        {
            Player.clip = PositiveSound;
            Player.Play();
        }

        public void PlayNegativeSound()
        {
            Player.clip = NegativeSound;
            Player.Play();
        }
    }
}
