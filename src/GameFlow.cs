/*
 * Holds the collected-item count and drives the game's audio. EnemyAI calls SpawnedEnemy and
 * DespawnedEnemy to play monster cues and to start or stop a heartbeat coroutine kept in cor,
 * whose beat rate follows the player-to-enemy distance. PlayerHelf calls StopHeartbeat on death or
 * win and reads itemsCollected for its win check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFlow : MonoBehaviour
{
    public Text itemkollk;
    public int itemsCollected;
    public Transform player;
    public Transform enemy;

    public AudioClip ambient;
    public AudioClip[] incoming;
    public AudioClip gone;
    public AudioClip heartbeat;

    public AudioSource[] sources; //0: ambience, 1: monsterNoises, 2: playerheartbeat
    public AudioSource PlayerFootstep;
    public AudioClip doorOpenW;
    public AudioClip doorCloseW;
    public AudioClip doorOpenM;
    public AudioClip doorCloseM;

    public float volumeSFX = 0.1f;
    public float volumeAmbient = 0.1f;

    Coroutine cor;

    void Start()
    {
        OnVolumeUpdate();

        sources[0].clip = ambient;
        sources[0].Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnVolumeUpdate()
    {
        PlayerFootstep.volume = volumeSFX;

        // The loop stops before the last entry, so with three sources only indices 0 and 1 are
        // set: index 1 gets volumeAmbient and index 0 gets volumeSFX.
        for (int i = 0; i < sources.Length - 1; i++)
        {
            if (i == 1)
            {
                sources[i].volume = volumeAmbient;
            }
            else
            {
                if (sources[i] != null)
                {
                    sources[i].volume = volumeSFX;
                }
            }
        }

    }

    public void ItemCollected()
    {
        itemsCollected += 1;
        print("ITEMS COLLECTED: " + itemsCollected);

        // The total of 8 shown here matches the win threshold checked in PlayerHelf.
        itemkollk.text = "Collected: " + itemsCollected + "/8";
    }

    public void SpawnedEnemy()
    {
        sources[1].clip = incoming[Random.Range(0, incoming.Length)];
        sources[1].Play();

        // Stopping any earlier loop first keeps a single heartbeat coroutine running across
        // repeated spawns.
        if(cor != null)
        {
            StopCoroutine(cor);
        }
        
        cor = StartCoroutine(HeartbeatLoop());
    }

    public void DespawnedEnemy()
    {
        sources[1].clip = gone;
        sources[1].Play();

        // Only the coroutine stops here; a beat already playing on sources[2] runs to its end.
        if (cor != null)
        {
            StopCoroutine(cor);
        }
    }

    public void StopHeartbeat()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        sources[2].Stop();
    }

    IEnumerator HeartbeatLoop()
    {
        sources[2].clip = heartbeat;

        float minrange = 4f;
        float maxrange = 25f;
        float lerp = 0f;

        while(true)
        {
            // Distance is mapped to 0..1 over 4 to 25 units and then to a 0.25 to 1.5 second gap;
            // at 14.5 units, (14.5 - 4) / 21 = 0.5 gives 0.875 seconds.
            float holder = Mathf.Clamp(Vector3.Distance(player.position, enemy.position) - minrange, 0f, maxrange - minrange);
            print("temp: " + holder + " minmax: " + (maxrange - minrange));
            lerp = holder / (maxrange - minrange);

            print("Frac: " + lerp);
            sources[2].Play();
            yield return new WaitForSeconds(Mathf.Lerp(0.25f, 1.5f, lerp));
        }
    }
}
