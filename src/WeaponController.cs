/*
 * Handles player input for weapon switching and for use actions. A sphere cast of radius 0.5, up
 * to 4 units along the camera's view, picks the object in front; COLLECT objects are destroyed and
 * counted through GameFlow, and DOOR objects toggle through OpenDoor.Interact.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    Camera mainCam;
    public LayerMask mask;
    
    int weaponSelectedIndex = 0;
    public GameObject[] guns;

    RaycastHit hit;

    GameFlow controller;

    void Start()
    {
        mainCam = Camera.main;

        controller = GameObject.Find("GameController").GetComponent<GameFlow>();

        SwitchWeapon(0);
    }

    void Update()
    {
        // Any scroll movement, in either direction, counts as one step forward.
        if(Input.GetKeyDown(KeyCode.Q) || Input.mouseScrollDelta.y != 0)
        {
            SwitchWeapon(weaponSelectedIndex + 1);
        }

        if(Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.E))
        {
            if(Physics.SphereCast(mainCam.transform.position, 0.5f, mainCam.transform.forward, out hit, 4f, mask, QueryTriggerInteraction.UseGlobal))
            {
                print(hit.transform.name);

                if(hit.transform.tag == "COLLECT")
                {
                    Destroy(hit.transform.gameObject);
                    controller.ItemCollected();
                }
                else if(hit.transform.tag == "DOOR")
                {
                    // Each object tagged DOOR needs an OpenDoor component on the hit object.
                    hit.transform.gameObject.GetComponent<OpenDoor>().Interact();
                }
            }
        }
    }

    void SwitchWeapon(int itemindex)
    {
        // Cycling alternates only guns 0 and 1; guns[2] is selected only by Dieee.
        if (itemindex > 1)
        {
            itemindex = 0;
        }

        foreach(GameObject g in guns)
        {
            g.SetActive(false);
        }

        guns[itemindex].SetActive(true);
        weaponSelectedIndex = itemindex;
    }

    public void Dieee()
    {
        foreach (GameObject g in guns)
        {
            g.SetActive(false);
        }

        guns[2].SetActive(true);
        weaponSelectedIndex = 2;
    }
}
