using UnityEngine;

/// <summary>
/// Race state flags shared across scripts: startGame is set when the cars are released and cleared
/// when the race ends or is left; FinishHunt is cleared whenever a race is left.
/// </summary>
public class PositionManager : MonoBehaviour
{
    public static bool startGame;
    public static bool FinishHunt;
}
