/*
 * Checks how carEffects turns the RWD car's speed and key input into tyre spin, engine sound, turn
 * tyres, signals, rear lights and smoke. The first test builds speed with W and then holds one key
 * per frame, so each check relies on the car still moving from earlier frames.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// carEffects, started by carControl and the player loop.
/// </summary>
public class EffectsTests : World
{
    [Fact]
    public void Car_effects_spin_the_tyres_and_show_turns_lights_smoke_and_engine_from_speed()
    {
        var effects = scene.rwd.GetComponent<carEffects>();
        Play(100, KeyCode.W);
        Vector3 before = effects.rearLeftTire.transform.up;
        Play(1, KeyCode.W);
        Vector3 after = effects.rearLeftTire.transform.up;
        // The angle between the tyre's up vector before and after one frame, in degrees; Min
        // clamps the dot to 1 so rounding cannot make Acos return NaN.
        double spun = Math.Acos(Math.Min(1, Vector3.Dot(before, after))) * 180 / Math.PI;
        // One frame spins the tyre by speedInKPH degrees, so 50 km/h turns it 50 degrees.
        Assert.Equal(effects.speedInKPH, spun, 1);
        // Volume rises 0.01 per km/h, reaching 1 at 100 km/h.
        Assert.Equal(0.01f * effects.speedInKPH, effects.engine.volume, 4);
        float speed = scene.rwd.GetComponent<Rigidbody>().velocity.magnitude;
        // Pitch starts at 0.9 and adds 0.6 per 70 m/s, so 35 m/s gives 1.2.
        Assert.Equal(0.9f + 0.6f * speed / 70, effects.engine.pitch, 2);

        // Each turn key shows only its own side's tyres and signal and clears the other side's.
        Play(1, KeyCode.A);
        Assert.True(effects.leftTurnTires.active && effects.leftSignal.active);
        Assert.False(effects.straightTires.active || effects.rightTurnTires.active || effects.rightSignal.active);
        Play(1, KeyCode.D);
        Assert.True(effects.rightTurnTires.active && effects.rightSignal.active);
        Assert.False(effects.straightTires.active || effects.leftTurnTires.active || effects.leftSignal.active);
        // LeftShift shows the straight tyres and rear lights and clears the right turn state.
        Play(1, KeyCode.LeftShift);
        Assert.True(effects.straightTires.active && effects.rearLights.active);
        Assert.False(effects.rightTurnTires.active || effects.rightSignal.active);
        Play(1, KeyCode.LeftControl);
        Assert.True(effects.rearLights.active);
        Play(1, KeyCode.Space);
        Assert.True(effects.tireSmoke.active);
        // A frame with no keys clears both smoke and rear lights.
        Play(1);
        Assert.False(effects.tireSmoke.active || effects.rearLights.active);
    }

    [Fact]
    public void Below_30_kmh_the_rear_slides_without_smoke_and_the_engine_sound_holds()
    {
        var effects = scene.rwd.GetComponent<carEffects>();
        // Thirty frames of W with Space keep speed between 1 and 30 km/h, where sliding makes no
        // smoke and engine volume stays zero.
        Play(30, KeyCode.W, KeyCode.Space);
        Assert.InRange(effects.speedInKPH, 1, 30);
        Assert.False(effects.tireSmoke.active);
        Assert.Equal(0f, effects.engine.volume);
    }
}
