/*
 * One-shot sound object: scales volume by the saved soundEffectVolume preference (1 when unset),
 * shifts pitch by a random amount within ±randomVariation, plays, and destroys itself after
 * selfDestructTime seconds.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
        public AudioSource shootSound;
        public float randomVariation;
        public int selfDestructTime = 10;  

        private void Start(){
            shootSound.volume *= PlayerPrefs.GetFloat("soundEffectVolume", 1);
            shootSound.pitch += Random.Range(-randomVariation, randomVariation);
            shootSound.Play();
            Destroy(gameObject, selfDestructTime);
        }

}
