/*
 * Drives race level 2 and checks what the track's Stoper, DesCar, Changer, pickup and checkpoint
 * triggers do to cars, cameras and wheels, and how often AI cars boost. Each test starts from
 * Play.Race, which loads the scene on fresh preferences. It then issues scripted commands and
 * reads the effects back through Play.Obj and component fields.
 */
using UnityEngine;
using Xunit;

/// <summary>What cars meet on the track.</summary>
public class CarTests
{
    [Fact]
    public void StoperHaltsTheCarSpinsTheWheelsAndTurnsTheCamera()
    {
        Play.Race(2);
        // Seven seconds gets past the start countdown, and the level is completed before the
        // Player touches Stoper.
        Play.Do("wait 7", "call GameManager LevelCompleted Race 1 3 01:00", "trigger Player Stoper");
        GameObject player = LevelManagerNormal.Player;
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(player.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.False(player.GetComponent<RCC_AICarController>().enabled);
        Assert.True(Play.Obj("Wheels").GetComponent<Rotator>().enabled);
        // Half a second after the trigger, the Rotator must have turned the wheels while the orbit
        // camera still has no target. By 1.1 s it must be aimed at the player.
        Play.Do("wait 0.5");
        Assert.NotEqual(0f, Play.Obj("Wheels").transform.rotation.eulerAngles.y);
        Assert.Null(Play.Obj("MainCamera").GetComponent<RCC_CameraOrbit>().target);
        Play.Do("wait 0.6");
        Assert.Same(player.transform, Play.Obj("MainCamera").GetComponent<RCC_CameraOrbit>().target);
    }

    [Fact]
    public void DesCarDestroysTheCarAndChangerLeavesForTheMenu()
    {
        Play.Race(2);
        Play.Do("trigger Player DesCar");
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Play.Do("load 2", "trigger Player Changer");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void AIBoostComesEvery15To39SecondsForFive()
    {
        Play.Race(2);
        GameObject[] effects = { Play.Obj("AICar1").transform.Find("BoostEffect").gameObject, Play.Obj("AICar2").transform.Find("BoostEffect").gameObject };
        float[] on = new float[2], off = new float[2];
        for (int frame = 1; frame < 2500; frame++)
        {
            Engine.Frame();
            for (int i = 0; i < 2; i++)
            {
                // A zero time means the boost has not been seen yet. Frames count from 1, so a
                // recorded time is never zero.
                if (effects[i].activeSelf && on[i] == 0) on[i] = frame * Engine.Step;
                if (!effects[i].activeSelf && on[i] != 0 && off[i] == 0) off[i] = frame * Engine.Step;
            }
        }
        for (int i = 0; i < 2; i++)
        {
            Assert.InRange(on[i], 14.9f, 39.1f);
            Assert.InRange(off[i] - on[i], 4.9f, 5.1f);
        }
    }

    [Fact]
    public void PickupsAndCheckpointsResetEveryWheelsDamping()
    {
        Play.Race(2);
        WheelCollider[] wheels = Object.FindObjectsOfType<WheelCollider>();
        Play.Do("trigger AICar1 PUNos");
        Assert.All(wheels, w => Assert.Equal(1f, w.wheelDampingRate));
        Assert.False(Play.Obj("PUNos").GetComponent<BoxCollider>().enabled);
        Assert.All(Play.Obj("PUNos").transform.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        foreach (string trigger in new[] { "CP", "FinishLine" })
        {
            // Each trigger's check starts with the damping set back to WheelCollider's default of
            // 0.25, so a 1 afterwards can only come from that trigger.
            foreach (WheelCollider wheel in wheels) wheel.wheelDampingRate = 0.25f;
            Play.Do("trigger AICar2 " + trigger);
            Assert.All(wheels, w => Assert.Equal(1f, w.wheelDampingRate));
        }
    }
}
