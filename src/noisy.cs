/*
 * Plays a random clip from clips on its AudioSource whenever a collision's relative speed exceeds
 * 1, so gentle contacts stay silent.
 */
using UnityEngine;

public class noisy : MonoBehaviour
{
    Rigidbody rb;
    AudioSource ac;

    public AudioClip[] clips;
    public GameFlow controller;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        ac = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision col)
    {
        if(col.relativeVelocity.magnitude > 1f)
        {
            ac.clip = clips[Random.Range(0, clips.Length)];
            ac.Play();
        }
    }
}
