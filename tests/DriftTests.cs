/*
 * Drives the drift car and the simple driven car by holding keys for a number of frames with Play,
 * then checks the resulting Rigidbody velocity, drag, heading and tyre positions. Each step in a
 * test starts from the state the previous Play left, so their order matters.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The drift car (DriftCarController) and the simple driven car (CarDriver).
/// </summary>
public class DriftTests : World
{
    /// <summary>
    /// Both properties call GetComponent on every access, so they always read the current
    /// scene.drift object.
    /// </summary>
    DriftCarController slider => scene.drift.GetComponent<DriftCarController>();
    Rigidbody body => scene.drift.GetComponent<Rigidbody>();

    [Fact]
    public void The_drift_car_accelerates_drags_turns_about_its_rear_and_oversteers_about_its_front()
    {
        Play(20, KeyCode.W);
        Assert.True(body.velocity.z > 1);
        Play(5, KeyCode.S);
        // Holding S raises drag by brakeSpeed above a base of 1, and one frame with no keys
        // returns it to 1.
        Assert.Equal(1 + slider.brakeSpeed, body.drag);
        Play(1);
        Assert.Equal(1f, body.drag);

        // Zeroing velocity makes the turn a pure rotation, so the rear tyres can be checked as the
        // pivot.
        body.velocity = Vector3.zero;
        Vector3 rear = slider.rearTires.transform.position;
        Play(10, KeyCode.A);
        // Left turns are negative, at turnSpeed per step scaled by Host.step; e.g. turnSpeed 90
        // with a step of 0.02 gives -18 degrees after ten frames.
        Assert.Equal(-slider.turnSpeed * 10 * Host.step, Heading(scene.drift), 3);
        Assert.Equal(0f, Vector3.Distance(rear, slider.rearTires.transform.position), 3);
        Play(10, KeyCode.D);
        // Ten frames of D undo the left turn exactly.
        Assert.Equal(0f, Heading(scene.drift), 3);

        Vector3 front = slider.frontTires.transform.position;
        // With Space held, one frame of D turns twice as far as plain steering.
        Play(1, KeyCode.Space, KeyCode.D);
        Assert.Equal(2 * slider.turnSpeed * Host.step, Heading(scene.drift), 3);
        // The front tyres move less than the rear tyres have moved since the rear position was
        // recorded.
        Assert.True(Vector3.Distance(front, slider.frontTires.transform.position) < Vector3.Distance(rear, slider.rearTires.transform.position));
    }

    [Fact]
    public void The_oversteer_push_comes_only_while_W_is_held_and_pushes_out_of_the_turn()
    {
        // Without W, Space and A leave a car at rest, so the push needs throttle.
        Play(2, KeyCode.Space, KeyCode.A);
        Assert.Equal(0f, body.velocity.magnitude);
        Play(1, KeyCode.W, KeyCode.Space, KeyCode.A);
        Vector3 right = scene.drift.transform.right;
        Play(1);
        // The dot product with the car's right keeps only the sideways push: force over mass times
        // one step, positive to the right, which is outside a left turn.
        Assert.Equal(slider.oversteerAccelerationSpeed / body.mass * Host.step, Vector3.Dot(body.velocity, right), 2);
    }

    [Fact]
    public void The_driven_car_is_pushed_forward_every_frame_and_Space_turns_it_at_turnSpeed()
    {
        var driver = scene.driver.GetComponent<CarDriver>();
        Play(10);
        // The driven car gains forward speed even with no keys held.
        Assert.True(scene.driver.GetComponent<Rigidbody>().velocity.z > 0);
        Play(50, KeyCode.Space);
        // Each step with Space adds turnSpeed times Host.step to the heading.
        Assert.Equal(driver.turnSpeed * 50 * Host.step, Heading(scene.driver), 2);
    }
}
