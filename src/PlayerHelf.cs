/*
 * Handles the end states of a round. A trigger tagged KILL freezes the player, switches to the
 * death weapon and runs a scripted camera turn and lunge by the enemy model before showing
 * deaddrop; reaching 8 collected items shows windrop instead. Both set waitingforinput, after
 * which Space reloads the current scene and Escape quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityModifiedFPSController;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerHelf : MonoBehaviour
{
    Rigidbody rb;
    public NavMeshAgent aiController;
    bool dead = false;
    
    public WeaponController wc;
    public FPSController fps;

    Camera maincam;
    public Transform face;
    public Transform enemyModel;
    public Transform enemyNeckBone;

    public RectTransform slider;
    public RectTransform collect;
    public RectTransform deaddrop;
    public RectTransform windrop;

    bool waitingforinput = false;

    public GameFlow controller;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        maincam = Camera.main;

        deaddrop.gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The dead flag makes the death sequence run once even if more KILL triggers are entered.
        if(other.transform.tag == "KILL" && !dead)
        {
            print("diee");
            rb.isKinematic = true;
            aiController.enabled = false;
            fps.enabled = false;
            wc.Dieee();
            StartCoroutine(Ahh());
            dead = true;
        }
    }

    IEnumerator Ahh()
    {
        slider.gameObject.SetActive(false);
        collect.gameObject.SetActive(false);

        float time = 0f;

        Quaternion org = maincam.transform.rotation;
        // Both target rotations are captured once, so the turn aims where the face and camera were
        // at the moment of death; at six times the frame time it lasts about a sixth of a second.
        Quaternion end = Quaternion.LookRotation(face.position - maincam.transform.position);

        Quaternion orgE = enemyNeckBone.transform.rotation;
        Quaternion endE = Quaternion.LookRotation(maincam.transform.position - enemyNeckBone.position);

        while (time < 1f)
        {
            time += Time.deltaTime * 6;
            maincam.transform.rotation = Quaternion.Lerp(org, end, time);
            enemyNeckBone.rotation = Quaternion.Lerp(orgE, endE, time);
            yield return null;
        }

        controller.StopHeartbeat();

        yield return new WaitForSeconds(0.5f);

        // Moving enemyModel while keeping its offset to the face puts the face at endPos + offset,
        // which is the camera position; orgPos equals the model's current position.
        Vector3 offset = face.position - enemyModel.position;

        Vector3 orgPos = face.position - offset;
        Vector3 endPos = maincam.transform.position - offset;

        time = 0f;

        while (time < 1f)
        {
            
            enemyModel.position = Vector3.Lerp(orgPos, endPos, time);
            time += Time.deltaTime * 8;
            yield return null;
        }

        deaddrop.gameObject.SetActive(true);
        waitingforinput = true;
    }

    void Update()
    {
        if (waitingforinput)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                print("Quitting game");
                Application.Quit();
            }
        }

        // This runs every frame once the count reaches 8, and it also enables the restart and quit
        // keys handled above.
        if(controller.itemsCollected >= 8)
        {
            slider.gameObject.SetActive(false);
            collect.gameObject.SetActive(false);
            rb.isKinematic = true;
            aiController.enabled = false;
            fps.enabled = false;
            controller.StopHeartbeat();
            windrop.gameObject.SetActive(true);
            waitingforinput = true;
        }
    }
}
