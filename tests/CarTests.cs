/*
 * Drives the RWD car with keys through Play and checks its reported speed, adaptive push, brake
 * and steer, and gear rules. It also checks rear grip loss and recovery, the brake and steering
 * coroutines, and anti-roll. Several tests set the Rigidbody's velocity directly and run one Play,
 * so that a value following speed can be checked against a formula worked from that velocity.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The RWD car: car driven through carControl (driveTrain 0).
/// </summary>
public class CarTests : World
{
    car rwd => scene.rwd.GetComponent<car>();
    Rigidbody body => scene.rwd.GetComponent<Rigidbody>();

    [Fact]
    public void The_RWD_car_reverses_on_S_speeds_up_on_W_brakes_steers_and_shifts()
    {
        Play(20, KeyCode.S);
        Assert.True(body.velocity.z < -0.5f);
        // LeftControl must bring the car from reverse to a full stop, not merely slow it.
        Play(20, KeyCode.LeftControl);
        Assert.Equal(0f, body.velocity.magnitude);

        Play(50, KeyCode.W);
        float speed = body.velocity.z;
        Assert.True(speed > 5);
        Assert.Equal((int)(speed * 3.6f), rwd.speedInKPH);
        Play(5, KeyCode.LeftShift);
        Assert.True(body.velocity.z < speed - 1);
        speed = body.velocity.z;
        Play(5, KeyCode.LeftControl);
        Assert.True(body.velocity.z < speed - 1);

        // Holding A turns the heading below -5, toward -x; D then swings it back by more than 5.
        Play(10, KeyCode.W, KeyCode.A);
        float left = Heading(scene.rwd);
        Assert.True(left < -5);
        Play(10, KeyCode.W, KeyCode.D);
        Assert.True(Heading(scene.rwd) > left + 5);

        Play(1, KeyCode.Alpha3);
        Assert.Equal(3, rwd.gear);
    }

    [Fact]
    public void Space_at_speed_lowers_rear_grip_toward_gearedSlip_and_release_recovers_it()
    {
        Play(150, KeyCode.W);
        Assert.Equal(1f, rwd.rearSlipAmount);
        float speed = body.velocity.z;
        // With driftAccelerationSpeed at 0 the Space step adds no push, so the car loses speed.
        rwd.driftAccelerationSpeed = 0;
        Play(1, KeyCode.W, KeyCode.Space);
        Assert.True(body.velocity.z < speed);
        // One Space step lowers rear grip from 1 by rearSlipSpeed. The same value goes to both the
        // sideways and the forward stiffness of the rear wheels.
        Assert.Equal(1 - rwd.rearSlipSpeed, rwd.rearSlipAmount, 4);
        Assert.Equal(rwd.rearSlipAmount, Wheel(rwd.rearLeftTire).sidewaysFriction.stiffness);
        Assert.Equal(rwd.rearSlipAmount, Wheel(rwd.rearRightTire).forwardFriction.stiffness);
        Play(20, KeyCode.W, KeyCode.Space);
        // After 20 more steps the grip has stopped at gearedSlip, 0.5 here.
        Assert.Equal(0.5f, rwd.gearedSlip, 4);
        Assert.Equal(rwd.gearedSlip, rwd.rearSlipAmount);
        Play(1, KeyCode.W);
        // A single step without Space brings grip back to 1 and no higher.
        Assert.Equal(1f, rwd.rearSlipAmount, 4);
        Assert.Equal(1f, Wheel(rwd.rearLeftTire).sidewaysFriction.stiffness, 4);
    }

    [Fact]
    public void ShiftGear_takes_only_gears_1_to_numberOfSpeeds()
    {
        rwd.ShiftGear(5);
        rwd.ShiftGear(0);
        rwd.ShiftGear(6);
        // 0 and 6 are refused, so gear stays at the 5 set by the first call.
        Assert.Equal(5, rwd.gear);
        rwd.ShiftGear(1);
        Assert.Equal(1, rwd.gear);
    }

    [Fact]
    public void The_adaptive_push_brake_and_steer_follow_speed_up_to_their_limits()
    {
        Play(1);
        Assert.Equal(rwd.minimumAccelerationSpeed, rwd.accelerationSpeed);
        Assert.Equal(rwd.minimumBrakePower, rwd.brakePower);
        Assert.Equal(rwd.highestSteerAngle, rwd.steerAngle);

        body.velocity = new Vector3(0, 0, 10);
        Play(1);
        float speed = body.velocity.magnitude;
        // Worked at the velocity left after drag, near 10 m/s the push is 5000 + 5000 × 10 / 20 =
        // 7500. The brake is 2000 + 2500 = 4500, and the steer is 50 - 20 × 10 / 130, about 48.46.
        Assert.Equal((int)(5000 + 5000 * (speed / 20)), rwd.accelerationSpeed);
        Assert.Equal((int)(2000 + 5000 * (speed / 20)), rwd.brakePower);
        Assert.Equal(50 + -20 * (speed / 130), rwd.steerAngle, 4);

        // At 200 m/s every value is held at its limit.
        body.velocity = new Vector3(0, 0, 200);
        Play(1);
        Assert.Equal(rwd.maximumAccelerationSpeed, rwd.accelerationSpeed);
        Assert.Equal(rwd.maximumBrakePower, rwd.brakePower);
        Assert.Equal(rwd.lowestSteerAngle, rwd.steerAngle);
    }

    [Fact]
    public void Brakes_split_70_30_and_the_second_wheel_steers_5_degrees_less_until_the_physics_step()
    {
        Play(1);
        // The coroutines' opening steps take effect at StartCoroutine, so their settings can be
        // read before any Play; the next Play clears them.
        rwd.StartCoroutine(rwd.Brake());
        Assert.Equal(rwd.brakePower * 0.7f, Wheel(rwd.frontLeftTire).brakeTorque);
        Assert.Equal(rwd.brakePower * 0.7f, Wheel(rwd.frontRightTire).brakeTorque);
        Assert.Equal(rwd.brakePower * 0.3f, Wheel(rwd.rearLeftTire).brakeTorque);
        Assert.Equal(rwd.brakePower * 0.3f, Wheel(rwd.rearRightTire).brakeTorque);
        rwd.StartCoroutine(rwd.Turn(0));
        Assert.Equal(-rwd.steerAngle, Wheel(rwd.frontLeftTire).steerAngle);
        // The wheel on the outside of the turn steers 5° less: the right wheel in a left turn and
        // the left wheel in a right turn.
        Assert.Equal(-rwd.steerAngle + 5, Wheel(rwd.frontRightTire).steerAngle);
        rwd.StartCoroutine(rwd.Turn(1));
        Assert.Equal(rwd.steerAngle - 5, Wheel(rwd.frontLeftTire).steerAngle);
        Assert.Equal(rwd.steerAngle, Wheel(rwd.frontRightTire).steerAngle);
        Play(1);
        Assert.Equal(0f, Wheel(rwd.frontLeftTire).brakeTorque + Wheel(rwd.rearRightTire).brakeTorque);
        Assert.Equal(0f, Wheel(rwd.frontLeftTire).steerAngle);
    }

    [Fact]
    public void gearedSlip_grows_with_the_gear_and_grip_recovers_to_full_and_holds_there()
    {
        Play(2);
        // Gear 5 keeps gear 4's factor of 1.9.
        foreach ((int gear, float factor) in new[] { (1, 1f), (2, 1.2f), (3, 1.5f), (4, 1.9f), (5, 1.9f) })
        {
            rwd.gear = gear;
            Play(1);
            Assert.Equal(rwd.maxRearSlip * factor, rwd.gearedSlip, 4);
        }
        rwd.rearSlipAmount = 0.2f;
        Play(1);
        // Grip climbs by rearSlipRecoverySpeed each step and stops at 1.
        Assert.Equal(0.2f + rwd.rearSlipRecoverySpeed, rwd.rearSlipAmount, 4);
        Play(2);
        Assert.Equal(1f, rwd.rearSlipAmount);
    }

    [Fact]
    public void With_useAntiRoll_only_a_wheel_off_the_ground_pushes_the_car_down()
    {
        rwd.useAntiRoll = true;
        Play(2);
        // With all wheels grounded, anti-roll adds no downward push.
        Assert.Equal(0f, body.velocity.y);
        scene.rwd.transform.position = new Vector3(0, 3, 0);
        rwd.useAntiRoll = false;
        Play(2);
        Assert.Equal(0f, body.velocity.y);
        rwd.useAntiRoll = true;
        Assert.Contains("is not grounded", Logged(() => Play(2)));
        // Four ungrounded wheels each add antiRollStrength. That gives a vertical velocity of -4 ×
        // antiRollStrength / mass × step, with a mass of 1000.
        Assert.Equal(-4 * rwd.antiRollStrength / body.mass * Host.step, body.velocity.y, 3);
    }
}
