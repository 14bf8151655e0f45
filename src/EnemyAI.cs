/*
 * Runs the enemy's hunt cycle. Once at least one item is collected, HuntControl picks a NavMesh
 * point around the target, activates the agent there for a random duration, then removes it and
 * waits a random gap; the insanity slider from CameraStuff lengthens hunts and shortens gaps.
 * While active, Update chases the target and shows the model only up close. SpawnBoi and
 * DespawnBoi also notify GameFlow, which plays the enemy audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
    public Transform target;
    public GameObject model;
    
    public GameFlow controller;
    public CameraStuff camControl;

    public NavMeshAgent aiController;

    void Start()
    {
        DespawnBoi();

        StartCoroutine(HuntControl());
    }

    void Update()
    {
        if(aiController.gameObject.activeSelf && aiController.enabled)
        {
            aiController.SetDestination(target.transform.position);
            // Mathf.Lerp clamps its fraction, so speed stays between 1.5 at insanity 0 and 6 at
            // insanity 1 or above.
            aiController.speed = Mathf.Lerp(1.5f, 6f, camControl.insanity.value);

            // Beyond 4 units the model is hidden while the agent keeps moving toward the target.
            if(Vector3.Distance(target.position, model.transform.position) < 4f)
            {
                model.SetActive(true);
            }
            else
            {
                model.SetActive(false);
            }
        }
    }

    IEnumerator HuntControl()
    {
        float interval = 1f;
        float duration = 30f;

        Vector3 point = Vector3.zero;

        while(true)
        {
            if(controller.itemsCollected > 0)
            {
                // Insanity 0 gives 10 to 15 seconds and 1 gives 20 to 30; at 0.5 the range is 15
                // to 22.5.
                duration = Random.Range(Mathf.Lerp(10f, 20f, camControl.insanity.value), Mathf.Lerp(15f, 30f, camControl.insanity.value));

                print("Hunt Duration range: " + Mathf.Lerp(10f, 20f, camControl.insanity.value) + " to " + Mathf.Lerp(15f, 30f, camControl.insanity.value));
                print("Current dur: " + duration);

                // Up to 50 samples look for a point at least 10 units from the target; if none
                // qualifies, point keeps the last attempt's result, which is Vector3.zero when
                // that attempt found no NavMesh.
                for (int i = 0; i < 50; i++)
                {
                    if(RandomPoint(target.position, 40f, out point))
                    {
                        print(Vector3.Distance(point, target.position));

                        if (Vector3.Distance(point, target.position) >= 10f)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if(i== 49)
                        {
                            Debug.LogWarning("50 Spawning attempts exceeded.");
                        }
                    }
                    
                }
                SpawnBoi(point);


                yield return new WaitForSeconds(duration);

                DespawnBoi();

                // The gap uses the inverse of insanity: 0 gives 30 to 40 seconds and 1 gives 10 to
                // 30.
                interval = Random.Range(Mathf.Lerp(10f, 30f, 1f - camControl.insanity.value), Mathf.Lerp(30f, 40f, 1f - camControl.insanity.value));

                print("Hunt Inteval range: " + Mathf.Lerp(10f, 30f, (1f - camControl.insanity.value)) + " to " + Mathf.Lerp(30f, 40f, (1f - camControl.insanity.value)));
                print("Hunt interval: " + interval);
                
            }
            yield return new WaitForSeconds(interval);

            // Until an item is collected, the loop rechecks once per second.
            interval = 1f;
        }
    }

    void SpawnBoi(Vector3 pos)
    {
        // The agent is moved while inactive and only then enabled, so it starts at pos.
        aiController.transform.position = pos;
        aiController.gameObject.SetActive(true);
        controller.SpawnedEnemy();
    }

    void DespawnBoi()
    {
        aiController.gameObject.SetActive(false);
        // The agent is parked at (0, 20, 0) while inactive; Start also calls this, so GameFlow
        // gets a despawn call before any spawn.
        aiController.transform.position = new Vector3(0, 20, 0);
        controller.DespawnedEnemy();
    }

    bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + Random.insideUnitSphere * range; //random point in a sphere
            NavMeshHit hit; //the point on the navmesh closest to the randompoint
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas)) //only returns true if there is a point on the navmesh within 1 meter of the randompoint
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }
}
