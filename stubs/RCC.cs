// Stand-in for the car-controller asset (RCC_ classes): the components and fields the scripts
// set, and no vehicle physics or camera movement.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour { }

public class RCC_AICarController : MonoBehaviour { }

public class RCC_Camera : MonoBehaviour
{
    public enum CameraMode { TPS, FIXED }

    public Transform playerCar;
    public CameraMode cameraMode;
}

public class RCC_CameraOrbit : MonoBehaviour
{
    public Transform target;
}

public class RCC_FixedCamera : MonoBehaviour
{
    public Transform currentCar;
}

public class RCC_Settings
{
    public static readonly RCC_Settings instance = new RCC_Settings();

    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}
