/*
 * Drives the 4WD car through its keys and checks how car4WD splits torque and braking between
 * axles, steers the front wheels at different angles, lights signals and rear lights, and lowers
 * and restores sideways grip on Space. Wheel reads the wheel settings of a tyre object. Each step
 * in the long test starts from what the step before left.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The 4WD car: car4WD driven through carControl (driveTrain 1).
/// </summary>
public class FourWheelDriveTests : World
{
    car4WD awd => scene.awd.GetComponent<car4WD>();

    [Fact]
    public void The_4WD_car_splits_torque_brakes_steers_with_signals_and_loses_grip_on_Space()
    {
        Play(60, KeyCode.W);
        // Drive torque splits 40 percent front and 60 rear, truncated to whole numbers;
        // accelerationSpeed 1000 gives 400 and 600.
        Assert.Equal((int)(awd.accelerationSpeed * 0.4f), awd.frontTireTorque);
        Assert.Equal((int)(awd.accelerationSpeed * 0.6f), awd.rearTireTorque);
        Assert.True(awd.speedInKPH > 30);
        // speedInKPH is speed in m/s times 3.6, truncated, so 10 m/s reads 36.
        Assert.Equal((int)(scene.awd.GetComponent<Rigidbody>().velocity.magnitude * 3.6f), awd.speedInKPH);

        Play(1, KeyCode.S);
        // Reverse keeps the 40/60 split, negative and not truncated.
        Assert.Equal(-awd.reverseSpeed * 0.4f, awd.frontTireTorque);
        Assert.Equal(-awd.reverseSpeed * 0.6f, awd.rearTireTorque);
        Assert.True(awd.rearLights.active);

        Play(1, KeyCode.LeftControl);
        // Braking puts 70 percent of brakePower on the front wheels and 30 on the rear, and drops
        // front drive torque to zero.
        Assert.Equal(awd.brakePower * 0.7f, Wheel(awd.frontRightTire).brakeTorque);
        Assert.Equal(awd.brakePower * 0.3f, Wheel(awd.rearRightTire).brakeTorque);
        Assert.True(awd.rearLights.active);
        Assert.Equal(0, awd.frontTireTorque);

        Play(1, KeyCode.A);
        // Steering left gives both wheels negative angles within the lowest and highest steer
        // angles, with the right wheel five degrees less sharp than the left.
        Assert.Equal(5f, Wheel(awd.frontRightTire).steerAngle - Wheel(awd.frontLeftTire).steerAngle, 4);
        Assert.InRange(Wheel(awd.frontLeftTire).steerAngle, -awd.highestSteerAngle, -awd.lowestSteerAngle);
        Assert.True(awd.leftSignal.active);
        Play(1, KeyCode.D);
        Assert.InRange(Wheel(awd.frontRightTire).steerAngle, awd.lowestSteerAngle, awd.highestSteerAngle);
        Assert.False(awd.leftSignal.active);
        Assert.True(awd.rightSignal.active);

        Play(1, KeyCode.Space);
        // One frame of Space lowers front and rear grip from 1 by one step of their slip speeds.
        Assert.Equal(1 - awd.frontSlipSpeed, awd.frontSlipAmount, 4);
        Assert.Equal(1 - awd.rearSlipSpeed, Wheel(awd.rearLeftTire).sidewaysFriction.stiffness, 4);
        Assert.True(awd.tireSmoke.active);
        // Two frames with no keys restore front grip to 1 and clear smoke, lights and signals.
        Play(2);
        Assert.Equal(1f, awd.frontSlipAmount);
        Assert.Equal(1f, Wheel(awd.frontLeftTire).sidewaysFriction.stiffness);
        Assert.False(awd.tireSmoke.active || awd.rearLights.active || awd.rightSignal.active);
        Assert.Equal(0f, Wheel(awd.frontRightTire).steerAngle + Wheel(awd.frontRightTire).brakeTorque);
    }

    [Fact]
    public void The_4WD_car_brakes_on_LeftControl_only()
    {
        // LeftShift leaves the brakes off.
        Play(1, KeyCode.LeftShift);
        Assert.Equal(0f, Wheel(awd.frontLeftTire).brakeTorque);
        Play(1, KeyCode.LeftControl);
        Assert.Equal(awd.brakePower * 0.7f, Wheel(awd.frontLeftTire).brakeTorque);
    }

    [Fact]
    public void Below_30_kmh_Space_makes_no_smoke_and_grip_steps_down_to_the_max_slip_and_back_up_to_the_resting_stiffness()
    {
        // Setting the rear stiffness to 2 makes 2 the resting grip the car reads and later returns
        // to.
        Wheel(awd.rearLeftTire).sidewaysFriction.stiffness = 2;
        Wheel(awd.rearRightTire).sidewaysFriction.stiffness = 2;
        Play(5);
        Assert.Equal(2f, awd.rearSlipAmount);
        Play(6, KeyCode.Space);
        Assert.False(awd.tireSmoke.active);
        // Each Space frame subtracts rearSlipSpeed, e.g. 0.05 takes 2 down to 1.7 after six
        // frames.
        Assert.Equal(2 - 6 * awd.rearSlipSpeed, awd.rearSlipAmount, 4);
        Play(30, KeyCode.Space);
        // Thirty more frames reach maxRearSlip, where the decrease stops.
        Assert.Equal(awd.maxRearSlip, awd.rearSlipAmount);
        Play(1);
        // Without Space, grip climbs by rearSlipRecoverySpeed per frame and reaches the resting 2,
        // not 1, while the front stays at 1.
        Assert.Equal(awd.maxRearSlip + awd.rearSlipRecoverySpeed, awd.rearSlipAmount);
        Play(4);
        Assert.Equal(2f, awd.rearSlipAmount);
        Assert.Equal(1f, awd.frontSlipAmount);
    }
}
