/*
 * Checks three scenery scripts: the skid mark shrinking each physics step down to a floor, trees
 * given one random uniform scale, and the RWD car's front wheel friction curves. The tree test
 * adds its own object with set bounds before Play, so the randomiser runs on it too.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The skid mark (braketrailLife), the trees (treeSizeRandomiser) and the RWD car's front tyres
/// (simplifiedFrontTires).
/// </summary>
public class SceneryTests : World
{
    [Fact]
    public void The_skid_mark_becomes_uniform_and_shrinks_each_physics_step()
    {
        var life = scene.skidMark.GetComponent<braketrailLife>();
        // The starting scale is the average of the three axes 1, 0.1 and 2, about 1.033.
        float start = (1 + 0.1f + 2) / 3;
        Play(1);
        // After one step all three axes equal that average less one shrinkSpeed.
        Assert.Equal(new Vector3(start - life.shrinkSpeed, start - life.shrinkSpeed, start - life.shrinkSpeed), scene.skidMark.transform.localScale);
        Play(9);
        Assert.Equal(start - 10 * life.shrinkSpeed, scene.skidMark.transform.localScale.y, 4);
    }

    [Fact]
    public void The_skid_mark_stops_shrinking_at_minScale()
    {
        var life = scene.skidMark.GetComponent<braketrailLife>();
        // At 0.3 a step, five steps from about 1.033 would fall below zero, so the scale must stop
        // at minScale.
        life.shrinkSpeed = 0.3f;
        Play(5);
        Assert.Equal(new Vector3(life.minScale, life.minScale, life.minScale), scene.skidMark.transform.localScale);
    }

    [Fact]
    public void Each_tree_gets_one_uniform_size_from_minSize_up_to_but_not_including_maxSize()
    {
        var sapling = new GameObject("sapling").AddComponent<treeSizeRandomiser>();
        // With bounds 5 and 6 the only allowed size is 5, since the maximum is excluded.
        sapling.minSize = 5;
        sapling.maxSize = 6;
        Play(1);
        foreach (GameObject tree in scene.trees)
        {
            Vector3 size = tree.transform.localScale;
            // Scene trees get one size between 40 and 59, the same on every axis.
            Assert.InRange(size.x, 40, 59);
            Assert.Equal(new Vector3(size.x, size.x, size.x), size);
        }
        Assert.Equal(new Vector3(5, 5, 5), sapling.transform.localScale);
    }

    [Fact]
    public void Both_front_wheels_get_the_set_curve_with_the_other_axis_divided()
    {
        var tyres = scene.rwd.GetComponent<simplifiedFrontTires>();
        var whole = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1 };
        // The divided curve is the set curve with every field halved, stiffness included.
        var divided = new WheelFrictionCurve { extremumSlip = 0.1f, extremumValue = 0.5f, asymptoteSlip = 0.25f, asymptoteValue = 0.375f, stiffness = 0.5f };
        Play(1);
        foreach (GameObject tire in new[] { tyres.frontLeftTire, tyres.frontRightTire })
        {
            Assert.Equal(whole, Wheel(tire).forwardFriction);
            Assert.Equal(divided, Wheel(tire).sidewaysFriction);
        }
        // forwardEqualsDivided swaps which axis gets the divided curve.
        tyres.forwardEqualsDivided = true;
        Play(1);
        foreach (GameObject tire in new[] { tyres.frontLeftTire, tyres.frontRightTire })
        {
            Assert.Equal(divided, Wheel(tire).forwardFriction);
            Assert.Equal(whole, Wheel(tire).sidewaysFriction);
        }
    }
}
