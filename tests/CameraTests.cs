/*
 * Checks that number keys pick exactly one camera of the rig, and that the RWD car's field of view
 * follows its speed up to its cap.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// cameraAngles on the camera rig and cameraEffects on the RWD car.
/// </summary>
public class CameraTests : World
{
    /// <summary>
    /// Returns -1 unless exactly one camera is active.
    /// </summary>
    int Active() => Array.FindAll(scene.cameras, c => c.active).Length == 1 ? Array.FindIndex(scene.cameras, c => c.active) : -1;

    [Fact]
    public void Keys_1_to_4_leave_exactly_that_camera_active_and_other_numbers_change_nothing()
    {
        // Counting down from Alpha4 makes each press change the camera and ends on camera 0.
        // Alpha5 and switchCamera(4) must then leave camera 0 alone.
        for (int camera = 3; camera >= 0; camera--)
        {
            Play(1, KeyCode.Alpha1 + camera);
            Assert.Equal(camera, Active());
        }
        Play(1, KeyCode.Alpha5);
        scene.cameraRig.GetComponent<cameraAngles>().switchCamera(4);
        Assert.Equal(0, Active());
    }

    [Fact]
    public void The_field_of_view_moves_toward_startFOV_plus_up_to_maxFOVAdditive_as_speed_rises()
    {
        var effects = scene.rwd.GetComponent<cameraEffects>();
        var camera = effects.cam.GetComponent<Camera>();
        Play(5);
        Assert.Equal(60f, effects.FOV);
        Assert.InRange(camera.fov, 60 - effects.FOVChangeRate, 60 + effects.FOVChangeRate);
        Play(100, KeyCode.W);
        // The field of view is 60 + 20 × v / 40 for a speed of v m/s, so 10 m/s gives 65.
        Assert.Equal(60 + 20 * (effects.speedInKPH / 3.6f) / 40, effects.FOV, 0);
        Assert.InRange(camera.fov, effects.FOV - 1, effects.FOV + 1);
        scene.rwd.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 60);
        Play(40);
        Assert.Equal(80f, effects.FOV);
        Assert.InRange(camera.fov, 79, 81);
    }
}
