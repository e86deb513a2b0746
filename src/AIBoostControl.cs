/*
 * Fires a timed boost effect on a randomly chosen interval and sets wheel damping on certain
 * trigger contacts. Update counts one timer down to switch BoostEffect on, then a second
 * five-second timer to switch it off again. OnTriggerEnter resets the damping of every
 * WheelCollider in the scene for three tags, and also hides the "PUNos" object it touched.
 */
using UnityEngine;

public class AIBoostControl : MonoBehaviour
{
    private float BoostTime;
    public GameObject BoostEffect;
    private float TempTime;
    private float stopboosttime;

    void Start()
    {
        // The int overload of Random.Range is used, so the interval is a whole number from 15 to
        // 39 seconds, fixed for this object's lifetime.
        BoostTime = Random.Range(15, 40);
        TempTime = BoostTime;
        stopboosttime = 5.0f;
    }

    void Update()
    {
        // This countdown keeps running while the effect is on, so the next boost is timed from the
        // start of the previous one.
        TempTime -= Time.deltaTime;
        if (TempTime <= 0)
        {
            BoostEffect.SetActive(true);
            TempTime = BoostTime;
        }
        // Example: with a 5 s on-time and a 15 s interval, the effect is on for 5 s and off for
        // about 10 s.
        if (BoostEffect.active)
        {
            stopboosttime -= Time.deltaTime;
            if (stopboosttime <= 0)
            {
                BoostEffect.SetActive(false);
                stopboosttime = 5.0f;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PUNos")
        {
            // This changes every WheelCollider in the scene, not only this car's wheels.
            WheelCollider[] Wheels = FindObjectsOfType<WheelCollider>();
            foreach (WheelCollider WheelCollider in Wheels)
            {
                WheelCollider.wheelDampingRate = 1.0f;
            }

            // Turning off the collider and renderers keeps the object in place but makes it
            // invisible and unable to trigger again.
            other.GetComponent<BoxCollider>().enabled = false;
            MeshRenderer[] MeshRenderers = other.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer MeshRenderer in MeshRenderers)
            {
                MeshRenderer.enabled = false;
            }
        }
        if (other.tag == "CP")
        {
            WheelCollider[] Wheels = FindObjectsOfType<WheelCollider>();
            foreach (WheelCollider WheelCollider in Wheels)
            {
                WheelCollider.wheelDampingRate = 1.0f;
            }
        }

        if (other.tag == "FinishLine")
        {
            WheelCollider[] Wheels = FindObjectsOfType<WheelCollider>();
            foreach (WheelCollider WheelCollider in Wheels)
            {
                WheelCollider.wheelDampingRate = 1.0f;
            }
        }
    }
}
