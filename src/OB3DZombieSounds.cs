/*
 * Plays a random moan from zombieSounds every 7.5 to 13.5 seconds while the character is alive and
 * the game is not paused. It plays a single random death clip once health reaches zero. Start
 * launches the moan coroutine and keeps its handle so Update can stop it at death. didDeathPlay
 * makes the death branch run only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities.Items;
using Opsive.ThirdPersonController.Audio;
using BehaviorDesigner.Runtime;

public class OB3DZombieSounds : MonoBehaviour {
    private GameManager gameManager;
    public AudioClip[] zombieSounds;
    public AudioClip[] deathSounds;
    CharacterHealth health;
    AudioSource audioSource;
    bool didDeathPlay = false;
    Coroutine moan;

    void Start() {
        gameManager = FindObjectOfType<GameManager> ();
        health = GetComponent<CharacterHealth> ();
        audioSource = GetComponent<AudioSource>();
        moan = StartCoroutine(PlayMoan());
    }

    void Update() {
        if(!didDeathPlay) {
            if(health.CurrentHealth <= 0) {
                StopCoroutine(moan);
                if(deathSounds != null && deathSounds.Length > 0) {
                    // The integer Random.Range excludes its maximum, so the index runs from 0 to
                    // Length - 1.
                    audioSource.PlayOneShot(deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)]);
                }
                didDeathPlay = true;
            }
        }
    }

    IEnumerator PlayMoan() {
        while(health.CurrentHealth > 0f) {
            yield return new WaitForSeconds(UnityEngine.Random.Range(7.5f, 13.5f));
            if(!gameManager.IsPaused() && zombieSounds != null && zombieSounds.Length > 0 && health != null && health.CurrentHealth > 0) {
                audioSource.PlayOneShot(zombieSounds[UnityEngine.Random.Range(0, zombieSounds.Length)]);
            }
        }

        yield return null;
    }
}
