/*
 * Swings a door between two local Y rotations when the player interacts with it, playing a wood or
 * metal sound taken from the GameFlow on the object named GameController. Each toggle stops any
 * swing in progress and starts a new one from the current rotation, so quick repeated presses
 * reverse the door mid-swing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenDoor : MonoBehaviour
{
    private bool isOpen = false;
    private bool moving = false;

    private Quaternion originalAng;
    private Quaternion newAng;

    Coroutine currcor;
    GameFlow gf;
    AudioSource ac;
    
    public bool wood; //false: metallic, true: woody

    private void Start()
    {
        gf = GameObject.Find("GameController").GetComponent<GameFlow>();

        // The source is added at runtime and made fully 3D, so door sounds come from the door's
        // position.
        ac = gameObject.AddComponent<AudioSource>();
        ac.volume = 0.2f;
        ac.spatialBlend = 1f;
    }

    public void Interact()
    {
        if (isOpen)
        {
            CloseDoor();
        }
        else
        {
            OpenDeDoor();
        }
    }

    void OpenDeDoor()
    {
        if(currcor != null)
        {
            StopCoroutine(currcor);
        }

        // StartCoroutine runs MoveDoor up to its first yield at once, so MoveDoor reads isOpen
        // before the next line sets it; opening a wood door therefore targets -90 degrees and
        // closing it -180, and metal doors the reverse.
        currcor = StartCoroutine(MoveDoor());
        isOpen = true;

        if (wood)
        {
            ac.clip = gf.doorOpenW;
        }
        else
        {
            ac.clip = gf.doorOpenM;
        }
        ac.Play();
    }

    void CloseDoor()
    {
        if (currcor != null)
        {
            StopCoroutine(currcor);
        }

        currcor = StartCoroutine(MoveDoor());
        isOpen = false;

        if (wood)
        {
            ac.clip = gf.doorCloseW;
        }
        else
        {
            ac.clip = gf.doorCloseM;
        }
        ac.Play();
    }

    IEnumerator MoveDoor ()
    {
        float time = 0f;
       
        originalAng = this.transform.localRotation;

        if (isOpen)
        {
            if (!wood)
            {
                newAng = Quaternion.Euler(0f, -90f, 0f);
            }
            else
            {
                newAng = Quaternion.Euler(0f, -180f, 0f);
            }
        }
        else
        {
            if (!wood)
            {
                newAng = Quaternion.Euler(0f, -180f, 0f);
            }
            else
            {
                newAng = Quaternion.Euler(0f, -90f, 0f);
            }
        }

        while (time < 1f)
        {
            this.transform.localRotation = Quaternion.Lerp(originalAng, newAng, time);
            // Time grows by five times the frame time, so a swing takes about 0.2 seconds; the
            // line after the loop snaps to the exact target.
            time += Time.deltaTime * 5;

            yield return null;
        }

        this.transform.localRotation = newAng;
    }
}
