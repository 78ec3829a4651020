/*
 * Moves objects and their "dolphin" child from layer 8 to 12 on entering this trigger, unless the
 * main camera's mode index is 2, and back to 8 on leaving.
 */
using UnityEngine;

public class RightAboveWaterSurface : MonoBehaviour
{
    SelectCameraMode selectCameraModeScript;

    void Start()
    {
        selectCameraModeScript = GameObject.Find("Main Camera").GetComponent<SelectCameraMode>();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider passedCollision)
    {
        if ((passedCollision.gameObject.layer == 8)
        && (selectCameraModeScript.cameraIndex != 2))
        {
            passedCollision.gameObject.layer = 12;
            // The child is found by a path built from the object's name, so it must sit directly
            // under it and be named "dolphin".
            GameObject.Find(passedCollision.gameObject.name + "/dolphin").layer = 12;
        }
    }

    void OnTriggerExit(Collider passedCollision)
    {
        // Exit reverts without checking the camera mode.
        if (passedCollision.gameObject.layer == 12)
        {
            passedCollision.gameObject.layer = 8;
            GameObject.Find(passedCollision.gameObject.name + "/dolphin").layer = 8;
        }
    }
}
