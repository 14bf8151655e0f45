/*
 * Tracks whether a face target is in view and drives the insanity slider from that. A coroutine
 * checks once per second for a clear, forward-facing line of sight from the main camera to
 * faceTarget, shows and places the facethingy marker, and sets seenMonster. Update reads that flag
 * every frame to move the slider, which EnemyAI also reads for speed and hunt timing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraStuff : MonoBehaviour
{
    Camera mainCam;
    Camera sideCam;
    public Transform faceTarget;
    public RectTransform camCanvas;
    public RectTransform facethingy;
    public LayerMask raycastMask;
    RaycastHit hit;

    public Slider insanity;

    public GameObject cameraObj;

    bool seenMonster = false;

    void Start()
    {
        mainCam = Camera.main;
        // The second camera is looked up by object name, so the scene needs an active object named
        // CameraActual with a Camera on it.
        sideCam = GameObject.Find("CameraActual").GetComponent<Camera>();

        StartCoroutine(CamThingLoop());
    }

    void Update()
    {
        // Per second the slider rises by 1/8 with the face seen and by 1/50 without it while
        // cameraObj is active, and falls by 1/60 while it is not; the Slider keeps the value
        // inside its own min and max.
        if (cameraObj.activeSelf == true)
        {
            if (seenMonster)
            {
                insanity.value += (Time.deltaTime / 8);
            }
            else
            {
                insanity.value += (Time.deltaTime / 50);
            }
        }
        else
        {
            insanity.value -= (Time.deltaTime / 60);
        }
        
    }

    IEnumerator CamThingLoop()
    {
        while(true)
        {
            if(Physics.Raycast(mainCam.transform.position, faceTarget.position - mainCam.transform.position, out hit, 90f, raycastMask))
            {
                if (hit.transform.tag == "FACE" && Vector3.Angle(mainCam.transform.forward, faceTarget.position - mainCam.transform.position) < 40f)
                {
                    facethingy.gameObject.SetActive(true);

                    Vector2 screenPosition = sideCam.WorldToScreenPoint(faceTarget.position);
                    // The sideCam pixel position is scaled to canvas units and then shifted by
                    // half the canvas size, moving the origin from the bottom-left corner to the
                    // middle; with a 400x300 camera and an 800x600 canvas, point (200,150) becomes
                    // (400,300) and then (0,0).
                    Vector2 proportionalPosition = new Vector2(screenPosition.x * camCanvas.rect.width / sideCam.pixelWidth,
                                                            screenPosition.y * camCanvas.rect.height / sideCam.pixelHeight);

                    facethingy.anchoredPosition = proportionalPosition - camCanvas.sizeDelta / 2f;

                    seenMonster = true;
                }
                else
                {
                    facethingy.gameObject.SetActive(false);
                    seenMonster = false;
                }
            }
            else
            {
                facethingy.gameObject.SetActive(false);
                seenMonster = false;
            }

            yield return new WaitForSeconds(1f);
        }
    }
}
