/*
 * Reacts to tagged triggers on a car: "Stoper" freezes it, spins its wheels visually and retargets
 * the camera; "DesCar" destroys it; "Changer" returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarManager : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Stoper")
        {
            // Kinematic stops physics from moving the car, and both controllers are turned off so
            // nothing else drives it.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<RCC_CarControllerV3>().enabled = false;
            GetComponent<RCC_AICarController>().enabled = false;

            // Every object tagged "Wheels" in the scene is affected, and each one must carry a
            // Rotator.
            GameObject[] wheels = GameObject.FindGameObjectsWithTag("Wheels");
            foreach (var wheel in wheels)
            {
                wheel.GetComponent<Rotator>().enabled = true;
            }

            StartCoroutine(SetCam());
        }
        else
            if (other.tag == "DesCar")
        {
            Destroy(gameObject);
        }
            else
                if (other.tag == "Changer")
        {
            Application.LoadLevel("MainMenu");
        }
    }

    private IEnumerator SetCam()
    {
        // The camera switches to this car one second after it stops.
        yield return new WaitForSeconds(1f);
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<RCC_CameraOrbit>().target = gameObject.transform;
    }
}
