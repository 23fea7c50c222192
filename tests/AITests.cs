/*
 * Exercises the AI car from Scene on its walled track. The tests check carAI's speed and steering
 * choices, carComputer's corner grading, carCalculator's side totals and decisions, and carAI2's
 * reading of the grade. Most tests move the car with PlaceAt, pin carAI's grade with
 * HoldCornerDegree and then call Play from World. Several clear canMove on other scripts so one
 * script's effect can be seen alone. Expected distances come from Scene's layout: radar points 0.8
 * to each side of the centre, wall faces at x 94.5 and 105.5, and the bend closing in 1 across for
 * every 3 along.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The AI car on the walled track: car with carAI, carComputer, carCalculator and carAI2.
/// </summary>
public class AITests : World
{
    carAI pilot => scene.ai.GetComponent<carAI>();
    car driven => scene.ai.GetComponent<car>();
    carComputer computer => scene.ai.GetComponent<carComputer>();
    carCalculator calculator => scene.ai.GetComponent<carCalculator>();
    Rigidbody body => scene.ai.GetComponent<Rigidbody>();

    /// <summary>
    /// Keeps cornerDegree where the test puts it: carAI's own scans wait.
    /// </summary>
    void HoldCornerDegree(int degree)
    {
        pilot.cornerUpdateTimer = float.MaxValue;
        pilot.cornerDegree = degree;
    }

    void PlaceAt(float x, float z)
    {
        scene.ai.transform.position = new Vector3(x, 0.8f, z);
        // Rotation and velocity are reset as well, so the car starts at rest facing +z wherever it
        // is put.
        scene.ai.transform.rotation = Quaternion.identity;
        body.velocity = Vector3.zero;
    }

    /// <summary>
    /// Minus 1 leaves out the course point object that Scene itself makes for carComputer.
    /// </summary>
    static int CoursePoints() => Host.objects.Count(o => o.name == "course point") - 1;

    [Fact]
    public void The_AI_finds_the_walls_speeds_up_slows_and_drifts_for_the_corner_and_turns_into_it()
    {
        calculator.canMove = false;
        Play(20);
        // The sideways hits land on the wall faces, half a metre inside the wall centres at 94 and
        // 106.
        Assert.Equal(94.5f, pilot.leftSidewaysRadarHitPointVisual.transform.position.x, 3);
        Assert.Equal(105.5f, pilot.rightSidewaysRadarHitPointVisual.transform.position.x, 3);
        int fastest = 0;
        float leastSlip = 1;
        for (int i = 0; i < 500; i++)
        {
            Play(1);
            fastest = Math.Max(fastest, pilot.speedInKPH);
            leastSlip = Math.Min(leastSlip, driven.rearSlipAmount);
        }
        // The top speed may pass maxStraightawaySpeed by up to twice pedalControl, the upper edge
        // of the band in which the AI neither accelerates nor brakes.
        Assert.InRange(fastest, 80, pilot.maxStraightawaySpeed + 2 * pilot.pedalControl);
        // By the end of the 500 steps, the car must have slowed more than 20 below its peak, lost
        // some rear grip, turned past 45° toward +x and passed z 135 into the bend.
        Assert.True(pilot.speedInKPH < fastest - 20);
        Assert.True(leastSlip < 1);
        Assert.True(Heading(scene.ai) > 45);
        Assert.True(scene.ai.transform.position.z > 135);
    }

    [Fact]
    public void The_AI_accelerates_up_to_desiredSpeed_plus_pedalControl_and_brakes_past_twice_that()
    {
        HoldCornerDegree(10);
        pilot.maxStraightawaySpeed = 50;
        // Change sets a forward speed, lets one Play pass, then returns the change in forward
        // velocity over the next Play.
        float Change(float kph)
        {
            body.velocity = new Vector3(0, 0, kph / 3.6f);
            Play(1);
            float speed = body.velocity.z;
            Play(1);
            return body.velocity.z - speed;
        }
        // With desiredSpeed 50 the four speeds bracket two limits. 59 gains while 61 only drifts
        // down, and 70 drifts while 72 brakes. Both fit 50 + pedalControl and 50 + 2 ×
        // pedalControl with a pedalControl of 10.
        Assert.True(Change(59) > 0.05f);
        Assert.InRange(Change(61), -0.05f, 0);
        Assert.InRange(Change(70), -0.05f, 0);
        Assert.True(Change(72) < -0.3f);
        Assert.Equal(50, pilot.desiredSpeed);
    }

    [Fact]
    public void The_AI_reverses_when_both_forward_rays_meet_a_wall_within_a_quarter_metre()
    {
        var wall = new GameObject("close wall") { tag = Scene.wallTag };
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 2, 1);
        // The wall's centre at z 2.9 puts its near face at 2.4, half a metre past the radar points
        // at 1.9. PlaceAt z 0.4 then moves the points to 2.3, only 0.1 from the face.
        wall.transform.position = new Vector3(100, 1, 1.9f + 0.5f + 0.5f);
        Play(2);
        Assert.True(body.velocity.z > 0);
        PlaceAt(100, 0.4f);
        Play(2);
        Assert.True(body.velocity.z < 0);
    }

    [Fact]
    public void Near_a_wall_the_AI_takes_the_corner_speed_of_the_corner_degree_unless_it_is_a_straight()
    {
        // Both limits at 60 fix the turn distance whatever the speed, so from z 100 the bend,
        // about 34 ahead, is within it.
        pilot.minTurnDistance = 60;
        pilot.maxTurnDistance = 60;
        int[] speeds = { pilot.cornerDegreeZeroSpeed, pilot.cornerDegreeOneSpeed, pilot.cornerDegreeTwoSpeed, pilot.cornerDegreeThreeSpeed, pilot.cornerDegreeFourSpeed, pilot.cornerDegreeFiveSpeed };
        Play(1);
        for (int degree = 0; degree <= 5; degree++)
        {
            HoldCornerDegree(degree);
            PlaceAt(100, 100);
            Play(2);
            Assert.Equal(speeds[degree], pilot.desiredSpeed);
        }
        HoldCornerDegree(10);
        Play(1);
        Assert.Equal(pilot.maxStraightawaySpeed, pilot.desiredSpeed);
    }

    [Fact]
    public void CallTurn_refuses_to_steer_toward_a_near_wall_and_halves_positionMultiplier_under_4()
    {
        pilot.canMove = false;
        // From x 96 the left radar point is 0.7 from the left face, so CallTurn(0), a left turn,
        // leaves the wheels straight. A right turn, with 8.7 to the right face, goes ahead at
        // multiplier 1. From x 98 the left gap is 2.7, under 4, so the left turn is taken at half.
        PlaceAt(96, 0);
        Play(1);
        pilot.CallTurn(0);
        Assert.Equal(0f, Wheel(driven.frontLeftTire).steerAngle);
        pilot.CallTurn(1);
        Assert.Equal(driven.steerAngle, Wheel(driven.frontRightTire).steerAngle);
        Assert.Equal(1f, pilot.positionMultiplier);
        PlaceAt(98, 0);
        Play(1);
        pilot.CallTurn(0);
        Assert.Equal(-driven.steerAngle, Wheel(driven.frontLeftTire).steerAngle);
        Assert.Equal(0.5f, pilot.positionMultiplier);
    }

    [Fact]
    public void On_a_straight_the_AI_steers_away_from_a_wall_closer_than_sideSpace()
    {
        pilot.useSidePrevention = true;
        HoldCornerDegree(10);
        // From x 97.5 the left radar point is 2.2 from the face. A heading above 1 means the car
        // has turned toward +x, away from it.
        PlaceAt(97.5f, 0);
        Play(30);
        Assert.True(Heading(scene.ai) > 1);
    }

    [Fact]
    public void The_turn_and_drift_distances_follow_their_own_calculators()
    {
        pilot.turnDistanceCalculator = 10;
        body.velocity = new Vector3(0, 0, 10);
        Play(1);
        // Speed is rebuilt from the truncated speedInKPH, so the expected values round the same
        // way. A reading of 36 gives 10 m/s, a turn distance of 15 + 30 × 10 / 10 = 45 and a drift
        // distance of 10 + 10 × 10 / 30 = 13.
        float speed = pilot.speedInKPH / 3.6f;
        Assert.Equal((int)(pilot.minTurnDistance + (pilot.maxTurnDistance - pilot.minTurnDistance) * (speed / 10)), pilot.turnDistance);
        Assert.Equal((int)(pilot.minDriftDistance + (pilot.maxDriftDistance - pilot.minDriftDistance) * (speed / pilot.driftDistanceCalculator)), pilot.driftDistance);
    }

    [Fact]
    public void T_R_and_G_and_the_automated_update_grade_the_corner_from_the_side_walls_and_mark_the_course()
    {
        HoldCornerDegree(0);
        pilot.canMove = false;
        computer.showGeneratedCourse = true;
        // G, T and R are each held for one Play in turn. After T carComputer's grade is 10; after
        // R it is a degree from 1 to 5.
        Play(1, KeyCode.G);
        Play(1, KeyCode.T);
        Assert.Equal(10, computer.cornerDegree);
        Play(1, KeyCode.R);
        Assert.InRange(computer.cornerDegree, 1, 5);
        Assert.True(CoursePoints() > 0);

        // With the automated update on, an ordinary Play from z 90 adds course points without any
        // key.
        computer.useAutomatedRadarUpdate = true;
        int points = CoursePoints();
        PlaceAt(100, 90);
        Play(1);
        Assert.True(CoursePoints() > points);
    }

    [Fact]
    public void cornerDegree_grades_the_average_difference_at_its_thresholds()
    {
        // Each difference is graded once on the left with side 0 and once on the right with side
        // 1. The left value is zeroed before the right is graded.
        foreach ((float difference, int degree) in new[] { (0.1f, 10), (0.3f, 0), (0.5f, 1), (1f, 2), (1.4f, 3), (1.8f, 4), (2.5f, 5) })
        {
            computer.leftAverageDifference = difference;
            computer.GetCornerDegree(0);
            Assert.Equal(degree, computer.cornerDegree);
            computer.rightAverageDifference = difference;
            computer.leftAverageDifference = 0;
            computer.GetCornerDegree(1);
            Assert.Equal(degree, computer.cornerDegree);
        }
        // The last right difference, 2.5, grades 3 instead of 5 once the multiplier is 2.
        computer.cornerDegreeMultiplier = 2;
        computer.GetCornerDegree(1);
        Assert.Equal(3, computer.cornerDegree);
    }

    [Fact]
    public void A_jump_of_5_or_more_between_side_readings_is_left_out_of_the_average()
    {
        HoldCornerDegree(0);
        PlaceAt(101.2f, 0);
        Play(1, KeyCode.G);
        // On the right the first reading, 3.5 from the radar point at 102 to the face at 105.5, is
        // under 5 and is kept.
        Assert.Equal(3.5f, computer.rightAverageDifference, 3);
        // On the left the wall's 5.9 from nothing is left out; the bend then closes in by 0.66 and 1 a sample.
        Assert.Equal((0.66f + 5) / 6, computer.leftAverageDifference, 2);
    }

    [Fact]
    public void The_calculator_sums_the_side_gaps_and_logs_the_corner_ahead()
    {
        string log = Logged(() => Play(450));
        Assert.Contains("Right corner ahead", log);
        Assert.True(calculator.leftTotalDistance > 0);
        Assert.True(calculator.rightTotalDistance > 0);
        Assert.InRange(calculator.turnDir, 0, 1);
    }

    [Fact]
    public void The_calculator_turns_from_the_nearer_wall_inside_the_limiter_and_not_outside_it()
    {
        PlaceAt(100, 110);
        calculator.LeftRadarScan();
        calculator.RightRadarScan(1);
        // Side casts every 3 up to each new forward hit: 4.7 to the straight walls, then the bend closing in by 1.
        Assert.Equal(2 * 4.7f + 4.373f + 3.373f + 2.373f + 1.373f + 0.373f, calculator.leftTotalDistance, 1);
        // The right wall runs straight to z 138, so every right cast is the same 4.7 from the
        // radar point at 100.8.
        Assert.Equal(8 * 4.7f, calculator.rightTotalDistance, 3);
        calculator.CalculateDistances();
        // With the bend about 20 to 25 ahead and the limiter at 30, turnDir is 1. With the limiter
        // at 20 the same distance lies outside it, and turnDir is 2. The angle is the bend's own
        // 18.43°.
        Assert.Equal(1, calculator.turnDir);
        Assert.InRange(calculator.distanceToWall, 20, 25);
        Assert.Equal(18.43f, calculator.angle, 1);
        calculator.limiter = 20;
        calculator.CalculateDistances();
        Assert.Equal(2, calculator.turnDir);
    }

    [Fact]
    public void CornerDecision_logs_only_when_turnDir_agrees_with_a_total_past_cornerCutoff()
    {
        calculator.cornerCutoff = 10;
        // Only a total above the cutoff on the side matching turnDir logs. Left 20 with turnDir 0
        // logs, right 5 with 1 does not, right 20 with 1 does, and 2 matches no side.
        calculator.leftTotalDistance = 20;
        calculator.rightTotalDistance = 5;
        calculator.turnDir = 0;
        Assert.Equal("Left corner ahead", Logged(calculator.CornerDecision).Trim());
        calculator.turnDir = 1;
        Assert.Equal("", Logged(calculator.CornerDecision));
        calculator.rightTotalDistance = 20;
        Assert.Equal("Right corner ahead", Logged(calculator.CornerDecision).Trim());
        calculator.turnDir = 2;
        Assert.Equal("", Logged(calculator.CornerDecision));
    }

    [Fact]
    public void The_calculator_loses_grip_only_past_driftAngle_inside_driftDistance()
    {
        pilot.canMove = false;
        Play(2);
        // Only 30° at 5 away, past driftAngle 10 and inside driftDistance 15, gives slip 2. A
        // small angle or a far wall leaves 1.
        foreach ((float angle, float distance, float slip) in new[] { (30f, 5f, 2f), (5f, 5f, 1f), (30f, 20f, 1f) })
        {
            calculator.angle = angle;
            calculator.distanceToWall = distance;
            Play(1);
            Assert.Equal(slip, driven.rearSlipAmount);
        }
    }

    [Fact]
    public void carAI2_reads_carComputers_corner_degree_a_physics_step_after_its_scan()
    {
        HoldCornerDegree(0);
        pilot.canMove = false;
        var second = scene.ai.GetComponent<carAI2>();
        Play(1);
        second.turnDir = 1;
        second.StartCoroutine(second.GetCornerDegree());
        // carComputer grades at once, but carAI2's copy stays 0 until the next Play.
        Assert.Equal(3, computer.cornerDegree);
        Assert.Equal(0, second.cornerDegree);
        Play(1);
        Assert.Equal(3, second.cornerDegree);
        second.turnDir = 0;
        // With turnDir 0 the scan reads the right side: 4.7 from the radar point at 100.8 to the
        // face at 105.5.
        second.StartCoroutine(second.GetCornerDegree());
        Assert.Equal(4.7f, computer.rightAverageDifference, 3);
    }
}
