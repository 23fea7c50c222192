// The example plays Unity's part for the scripts in src/: it builds the scene (Scene.cs), holds the
// keys that each line of standard input names, runs the frames and prints what is shown.
// A line is "KEYS FRAMES": KeyCode names joined by '+', or '-' for none, held for FRAMES frames (1
// when left out).
using System;
using System.Collections.Generic;
using UnityEngine;

// One scene serves the whole run, so every car keeps its position and speed from one input line to
// the next.
var scene = new Scene();
int frames = 0;
string line;
// The loop ends only when standard input runs out and ReadLine returns null.
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank or all-space line is skipped without any output and adds no frames.
    if (words.Length == 0) continue;
    var keys = new List<KeyCode>();
    string unknown = null;
    // A name counts only when it parses and reads back as the same text. Forms that Enum.TryParse
    // would also take, such as a comma list, are refused. When several names are bad, the last one
    // is reported.
    foreach (string name in words[0] == "-" ? new string[0] : words[0].Split('+'))
        if (Enum.TryParse(name, out KeyCode key) && key.ToString() == name) keys.Add(key);
        else unknown = name;
    // The frame count stays 1 when the line has one word; words after the second are ignored.
    int count = 1;
    // && binds tighter than ||, so the count is parsed only when every key name was known. A
    // failed parse zeroes count, but the line is then skipped.
    if (unknown != null || words.Length > 1 && !int.TryParse(words[1], out count))
    {
        Console.WriteLine("skipped \"" + line + "\": " + (unknown != null ? "unknown key " + unknown : "the frame count is not a number"));
        continue;
    }
    // The key set is handed over once, before the frames, so every Frame call for this line sees
    // the same keys.
    Host.Hold(keys.ToArray());
    for (int i = 0; i < count; i++) Host.Frame();
    // The total counts only frames of accepted lines.
    frames += count;
    Show();
}

void Show()
{
    // The header lists what Input.GetKey reports after the frames, not the text of the line.
    Console.WriteLine("frame " + frames + " (" + string.Join("+", Held()) + ")");

    var rear = scene.rwd.GetComponent<car>();
    Console.WriteLine(Place(scene.rwd) + " km/h " + rear.speedInKPH + " gear " + rear.gear + " push " + rear.accelerationSpeed + " brake " + rear.brakePower
        + " steer " + F(rear.steerAngle) + " slip " + F(rear.rearSlipAmount) + " rear grip " + F(rear.rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness)
        + " front grip " + F(rear.frontLeftTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness) + "/" + F(rear.frontLeftTire.GetComponent<WheelCollider>().forwardFriction.stiffness)
        + Effects(scene.rwd) + " fov " + F(scene.rwd.GetComponent<cameraEffects>().cam.GetComponent<Camera>().fov));

    var all = scene.awd.GetComponent<car4WD>();
    Console.WriteLine(Place(scene.awd) + " km/h " + all.speedInKPH + " torque " + all.frontTireTorque + "/" + all.rearTireTorque
        + " steer " + F(all.frontLeftTire.GetComponent<WheelCollider>().steerAngle) + "/" + F(all.frontRightTire.GetComponent<WheelCollider>().steerAngle)
        + " grip " + F(all.frontSlipAmount) + "/" + F(all.rearSlipAmount) + Effects(scene.awd));

    var pilot = scene.ai.GetComponent<carAI>();
    Console.WriteLine(Place(scene.ai) + " km/h " + pilot.speedInKPH + " desired " + pilot.desiredSpeed + " wall " + F(pilot.distanceToWall)
        + " angle " + F(pilot.angle) + " corner " + pilot.cornerDegree + " slip " + F(scene.ai.GetComponent<car>().rearSlipAmount));

    // The drift car and the driven car carry no car script, so their speed comes from the
    // Rigidbody.
    Console.WriteLine(Place(scene.drift) + " km/h " + Kph(scene.drift) + " drag " + F(scene.drift.GetComponent<Rigidbody>().drag));
    Console.WriteLine(Place(scene.driver) + " km/h " + Kph(scene.driver));
    // FindIndex gives -1 when no camera is active, and the first index when several are.
    Console.WriteLine("camera rig: camera " + Array.FindIndex(scene.cameras, c => c.active) + " active");
    Console.WriteLine("trees: " + string.Join(", ", Array.ConvertAll(scene.trees, t => F(t.transform.localScale.y))) + "; skid mark " + F(scene.skidMark.transform.localScale.x));
}

IEnumerable<string> Held()
{
    // Every KeyCode value is tested, so held keys come out in enum order rather than input order.
    foreach (KeyCode key in Enum.GetValues<KeyCode>())
        if (Input.GetKey(key)) yield return key.ToString();
}

string Place(GameObject body)
{
    Vector3 p = body.transform.position, forward = body.transform.forward;
    // Heading is atan2(x, z) in degrees: 0 faces +z, 90 faces +x and -90 faces -x. For example,
    // forward (1, 0, 0) prints 90.
    return body.name + ": at " + F(p.x) + ", " + F(p.z) + " heading " + F((float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI));
}

string Effects(GameObject body)
{
    var effects = body.GetComponent<carEffects>();
    // Left is reported when both turn sets are active.
    string tyres = effects.leftTurnTires.active ? "left" : effects.rightTurnTires.active ? "right" : "straight";
    return " tyres " + tyres + " lights " + On(effects.rearLights) + " signals " + On(effects.leftSignal) + "/" + On(effects.rightSignal)
        + " smoke " + On(effects.tireSmoke) + " engine " + F(effects.engine.volume) + "/" + F(effects.engine.pitch);
}

// Metres per second times 3.6, truncated: 10 m/s gives 36 and 9.99 m/s gives 35.
int Kph(GameObject body) => (int)(body.GetComponent<Rigidbody>().velocity.magnitude * 3.6f);

string On(GameObject part) => part.active ? "on" : "off";

// At most two decimals, with '.' as separator in any culture: 2.5 prints 2.5 and 3.0 prints 3.
string F(float value) => value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
