/*
 * Starts the assigned success audio source playing when TourSuccess is called.
 */
using UnityEngine;

public class audioManager : MonoBehaviour
{
    public AudioSource successAudio;

    public void TourSuccess()
    {
        successAudio.Play();
    }
}
