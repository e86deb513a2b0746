using UnityEngine;

/// <summary>
/// The player car's boost meter. BoostTime is the seconds of boost left; it fills to 5 when the car
/// starts, and while _boosting it is spent by game time until it runs out.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static float BoostTime;
    public static bool _boosting;

    void Start()
    {
        BoostTime = 5.0f;
        _boosting = false;
    }

    void Update()
    {
        if (_boosting)
        {
            BoostTime -= Time.deltaTime;
            if (BoostTime <= 0)
            {
                BoostTime = 0;
                _boosting = false;
            }
        }
    }
}
