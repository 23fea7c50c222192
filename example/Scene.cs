/*
 * Builds every object the scripts need in one constructor and exposes the cars, camera rig,
 * cameras, trees and skid mark as read-only fields for the example and the tests. Small static
 * helpers stack on each other. Box makes a named, turned collider, and Body adds a Rigidbody to a
 * 2 by 1 by 4 box. Part parents an empty object at a local offset, and Wheel, Wheels and Effects
 * use Part to hang wheels and effect objects at the same offsets on every car. Each component is
 * added before its fields are set. Objects shared between scripts, such as the radar points, are
 * made once and handed to each.
 */
using UnityEngine;

/// <summary>
/// What a Unity scene would hold for the scripts in src/, built in code: the ground, a walled
/// track with the AI car, the RWD and 4WD cars, a drift car, a simple driven car, a camera rig,
/// trees and a skid mark. Values are the scripts' own defaults unless a job needs one set.
/// </summary>
public class Scene
{
    /// <summary>
    /// Every wall gets this tag and every AI script gets it as its detectableTag, so a wall added
    /// elsewhere needs the same tag to be seen.
    /// </summary>
    public const string wallTag = "Wall";

    public readonly GameObject rwd, awd, ai, drift, driver, cameraRig, skidMark;
    /// <summary>
    /// Four cameras match cameraAngles' camera0 to camera3; the tree loop takes its count from the
    /// array's length.
    /// </summary>
    public readonly GameObject[] cameras = new GameObject[4], trees = new GameObject[3];

    public Scene()
    {
        // A centre of -0.5 and a height of 1 put the ground's top at y = 0.
        Box("ground", new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000), 0);

        // The track runs north from x = 100: a straight between walls 12 apart whose outer wall
        // bends in from z = 120 into a right-hand corner.
        Box("left wall", new Vector3(94, 1, 55), new Vector3(1, 2, 130), 0).tag = wallTag;
        // A centre at z 64 and a length of 148 run the right wall from z -10 to 138, where the
        // inner wall starts. The left wall runs from -10 to 120.
        Box("right wall", new Vector3(106, 1, 64), new Vector3(1, 2, 148), 0).tag = wallTag;
        // Turned 18.43° about y, this 31.6-long wall runs from (94, 120), the left wall's end, to
        // (104, 150). That is 10 across for 30 along, since tan 18.43° is about 1/3 and 31.6 is
        // about √(10² + 30²).
        Box("outer bend", new Vector3(99, 1, 135), new Vector3(1, 2, 31.6f), 18.43f).tag = wallTag;
        // The end wall spans x 104 to 180 at z 150, and the inner wall x 106 to 180 at z 138.
        // Together they leave a 12-wide passage heading east after the bend.
        Box("end wall", new Vector3(142, 1, 150), new Vector3(76, 2, 1), 0).tag = wallTag;
        Box("inner wall", new Vector3(143, 1, 138), new Vector3(74, 2, 1), 0).tag = wallTag;

        // All cars sit at y 0.8, so the 1-high body's bottom is 0.3 above the ground.
        rwd = Body("RWD car", new Vector3(0, 0.8f, 0), 1000);
        car rear = Wheels(rwd.AddComponent<car>());
        rear.useLegacyAcceleration = false;
        // CarTests expects this value as the speed divisor of the adaptive push: at 10 m/s the
        // push comes to 5000 + 5000 × 10 / 20 = 7500.
        rear.accelerationSpeedCalculator = 20;
        rear.useLegacyBraking = false;
        rear.useLegacySteering = false;
        rear.useLegacyTransmission = false;
        rear.rearSlipCalculator = 10;
        rear.minRearSlipOffset = 0.5f;
        rwd.AddComponent<carControl>();
        Effects(rwd);
        var view = rwd.AddComponent<cameraEffects>();
        view.cam = Part("RWD camera", rwd, new Vector3(0, 1.5f, -6));
        view.cam.AddComponent<Camera>();
        // With FOVCalculator 40 and maxFOVAdditive 20, CameraTests expects a field of view of 60 +
        // 20 × v / 40. That gives 70 at 20 m/s and stays at 80 at 60 m/s.
        view.maxFOVAdditive = 20;
        view.FOVCalculator = 40;
        var tyres = rwd.AddComponent<simplifiedFrontTires>();
        // simplifiedFrontTires gets the same front wheel objects as car, so both scripts work on
        // the same two WheelColliders.
        tyres.frontLeftTire = rear.frontLeftTire;
        tyres.frontRightTire = rear.frontRightTire;
        tyres.extremumSlip = 0.2f;
        tyres.extremumValue = 1;
        tyres.asymptoteSlip = 0.5f;
        tyres.asymptoteValue = 0.75f;
        tyres.stiffness = 1;

        // car4WD is not a car, so its wheels are hung with Wheel one by one instead of through
        // Wheels.
        awd = Body("4WD car", new Vector3(-20, 0.8f, 0), 1500);
        var all = awd.AddComponent<car4WD>();
        all.frontLeftTire = Wheel(awd, "front left wheel", -0.9f, 1.3f);
        all.frontRightTire = Wheel(awd, "front right wheel", 0.9f, 1.3f);
        all.rearLeftTire = Wheel(awd, "rear left wheel", -0.9f, -1.3f);
        all.rearRightTire = Wheel(awd, "rear right wheel", 0.9f, -1.3f);
        all.accelerationSpeed = 4000;
        all.percentageOfPowerToRearWheels = 60;
        all.brakePower = 5000;
        all.maxFrontSlip = 0.5f;
        all.maxRearSlip = 0.5f;
        // The RWD car's carControl keeps its default driveTrain; this one is set to 1.
        awd.AddComponent<carControl>().driveTrain = 1;
        carEffects shown = Effects(awd);
        // car4WD gets the very objects carEffects made, so both scripts switch the same smoke,
        // lights and signals.
        all.tireSmoke = shown.tireSmoke;
        all.rearLights = shown.rearLights;
        all.leftSignal = shown.leftSignal;
        all.rightSignal = shown.rightSignal;

        // x 100 is the middle of the passage between the wall faces at 94.5 and 105.5, and the car
        // faces north along +z.
        ai = Body("AI car", new Vector3(100, 0.8f, 0), 1000);
        car driven = Wheels(ai.AddComponent<car>());
        driven.useLegacyBraking = false;
        driven.rearSlipCalculator = 10;
        driven.minRearSlipOffset = 0.5f;
        // Radar points sit 1.9 ahead of the centre, just inside the body's front at 2, and 0.8 to
        // each side. The same two objects go to all four AI scripts, so all of them measure from
        // the same points. From x 100 each side point is 4.7 from its wall face.
        GameObject left = Part("left radar", ai, new Vector3(-0.8f, 0, 1.9f));
        GameObject right = Part("right radar", ai, new Vector3(0.8f, 0, 1.9f));
        var pilot = ai.AddComponent<carAI>();
        pilot.detectableTag = wallTag;
        pilot.canMove = true;
        pilot.useSidePrevention = true;
        pilot.foreSight = 60;
        pilot.leftRadarPoint = left;
        pilot.rightRadarPoint = right;
        // The hit markers have no parent, so their positions are world points; AITests reads them
        // as wall faces.
        pilot.leftRadarHitPointVisual = new GameObject("left hit");
        pilot.rightRadarHitPointVisual = new GameObject("right hit");
        pilot.leftSidewaysRadarHitPointVisual = new GameObject("left sideways hit");
        pilot.rightSidewaysRadarHitPointVisual = new GameObject("right sideways hit");
        pilot.leftDiagonalRadarHitPointVisual = new GameObject("left diagonal hit");
        pilot.rightDiagonalRadarHitPointVisual = new GameObject("right diagonal hit");
        // Corner speeds fall by 10 a degree, from 70 on degree 0 to 20 on degree 5.
        pilot.cornerDegreeZeroSpeed = 70;
        pilot.cornerDegreeOneSpeed = 60;
        pilot.cornerDegreeTwoSpeed = 50;
        pilot.cornerDegreeThreeSpeed = 40;
        pilot.cornerDegreeFourSpeed = 30;
        pilot.cornerDegreeFiveSpeed = 20;
        // AITests expects min + (max - min) × speed / calculator. At 15 m/s the turn distance is
        // 15 + 30 × 15 / 30 = 30, and the drift distance is 10 + 10 × 0.5 = 15.
        pilot.turnDistanceCalculator = 30;
        pilot.minTurnDistance = 15;
        pilot.maxTurnDistance = 45;
        pilot.driftDistanceCalculator = 30;
        pilot.minDriftDistance = 10;
        pilot.maxDriftDistance = 20;
        var computer = ai.AddComponent<carComputer>();
        computer.leftRadarPoint = left;
        computer.rightRadarPoint = right;
        // This unparented object is the one AITests leaves out when it counts objects named course
        // point.
        computer.visualPoint = new GameObject("course point");
        var calculator = ai.AddComponent<carCalculator>();
        calculator.detectableTag = wallTag;
        calculator.canMove = true;
        calculator.leftRadarPoint = left;
        calculator.rightRadarPoint = right;
        calculator.leftRadarHitPointVisual = new GameObject("calculator left hit");
        calculator.rightRadarHitPointVisual = new GameObject("calculator right hit");
        calculator.foreSight = 60;
        calculator.limiter = 30;
        calculator.driftAngle = 10;
        calculator.driftDistance = 15;
        // carAI2 gets only the tag and the radar points; its other fields keep their defaults.
        var second = ai.AddComponent<carAI2>();
        second.detectableTag = wallTag;
        second.leftRadarPoint = left;
        second.rightRadarPoint = right;

        // Mass 10 and drag 1 instead of Body's default of 0.1.
        drift = Body("drift car", new Vector3(-40, 0.8f, 0), 10, 1);
        var slider = drift.AddComponent<DriftCarController>();
        slider.frontTires = Part("front tyres", drift, new Vector3(0, -0.3f, 1.3f));
        slider.rearTires = Part("rear tyres", drift, new Vector3(0, -0.3f, -1.3f));

        driver = Body("driven car", new Vector3(-60, 0.8f, 0), 10, 1);
        driver.AddComponent<CarDriver>();

        cameraRig = new GameObject("camera rig");
        var angles = cameraRig.AddComponent<cameraAngles>();
        for (int i = 0; i < 4; i++)
        {
            // Cameras stand 5 apart behind the rig, at z 0, -5, -10 and -15, and only camera 0
            // starts active.
            cameras[i] = Part("camera " + i, cameraRig, new Vector3(0, 2, -5 * i));
            cameras[i].AddComponent<Camera>();
            cameras[i].active = i == 0;
        }
        angles.camera0 = cameras[0];
        angles.camera1 = cameras[1];
        angles.camera2 = cameras[2];
        angles.camera3 = cameras[3];

        for (int i = 0; i < trees.Length; i++)
        {
            trees[i] = new GameObject("tree " + i);
            // Trees stand at x -10, -20 and -30 on z 40.
            trees[i].transform.position = new Vector3(-10 - 10 * i, 0, 40);
            trees[i].AddComponent<treeSizeRandomiser>();
        }

        skidMark = new GameObject("skid mark");
        // The skid mark lies 0.01 above the ground, 5 behind the RWD car's start.
        skidMark.transform.position = new Vector3(0, 0.01f, -5);
        skidMark.transform.localScale = new Vector3(1, 0.1f, 2);
        skidMark.AddComponent<braketrailLife>();
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, float heading)
    {
        var box = new GameObject(name);
        box.transform.position = position;
        box.transform.rotation = Quaternion.Euler(new Vector3(0, heading, 0));
        // The size goes to the collider; the transform's scale stays as it was.
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    static GameObject Body(string name, Vector3 position, float mass, float drag = 0.1f)
    {
        // Every car body is a 2 wide, 1 high, 4 long box with no turn.
        GameObject body = Box(name, position, new Vector3(2, 1, 4), 0);
        var physics = body.AddComponent<Rigidbody>();
        physics.mass = mass;
        physics.drag = drag;
        return body;
    }

    static GameObject Part(string name, GameObject parent, Vector3 localPosition)
    {
        var part = new GameObject(name);
        // The parent is set first so that the local position is taken relative to it.
        part.transform.parent = parent.transform;
        part.transform.localPosition = localPosition;
        return part;
    }

    static GameObject Wheel(GameObject body, string name, float x, float z)
    {
        // Wheels hang 0.3 below the body's centre, 0.9 to each side and 1.3 fore and aft.
        GameObject wheel = Part(name, body, new Vector3(x, -0.3f, z));
        wheel.AddComponent<WheelCollider>();
        return wheel;
    }

    /// <summary>
    /// Returns the script it was given, so a car's setup reads as one expression.
    /// </summary>
    static car Wheels(car script)
    {
        GameObject body = script.gameObject;
        script.frontLeftTire = Wheel(body, "front left wheel", -0.9f, 1.3f);
        script.frontRightTire = Wheel(body, "front right wheel", 0.9f, 1.3f);
        script.rearLeftTire = Wheel(body, "rear left wheel", -0.9f, -1.3f);
        script.rearRightTire = Wheel(body, "rear right wheel", 0.9f, -1.3f);
        return script;
    }

    /// <summary>
    /// carEffects with its tyre sets (straight shown, the turn sets hidden), rear tyres, lights,
    /// signals, smoke and the engine sound.
    /// </summary>
    static carEffects Effects(GameObject body)
    {
        var effects = body.AddComponent<carEffects>();
        // The three tyre sets sit at the body's origin and only their tyres are offset, so
        // switching a set on or off shows or hides all its tyres at once.
        effects.straightTires = Part("straight tyres", body, Vector3.zero);
        effects.frontLeftStraightTire = Part("front left tyre", effects.straightTires, new Vector3(-0.9f, -0.3f, 1.3f));
        effects.frontRightStraightTire = Part("front right tyre", effects.straightTires, new Vector3(0.9f, -0.3f, 1.3f));
        effects.leftTurnTires = Off(Part("left turn tyres", body, Vector3.zero));
        effects.frontLeftLeftTurnTire = Part("front left tyre", effects.leftTurnTires, new Vector3(-0.9f, -0.3f, 1.3f));
        effects.frontRightLeftTurnTire = Part("front right tyre", effects.leftTurnTires, new Vector3(0.9f, -0.3f, 1.3f));
        effects.rightTurnTires = Off(Part("right turn tyres", body, Vector3.zero));
        effects.frontLeftRightTurnTire = Part("front left tyre", effects.rightTurnTires, new Vector3(-0.9f, -0.3f, 1.3f));
        effects.frontRightRightTurnTire = Part("front right tyre", effects.rightTurnTires, new Vector3(0.9f, -0.3f, 1.3f));
        effects.rearLeftTire = Part("rear left tyre", body, new Vector3(-0.9f, -0.3f, -1.3f));
        effects.rearRightTire = Part("rear right tyre", body, new Vector3(0.9f, -0.3f, -1.3f));
        // Smoke, lights and signals all start switched off.
        effects.tireSmoke = Off(Part("tyre smoke", body, new Vector3(0, -0.5f, -2)));
        effects.rearLights = Off(Part("rear lights", body, new Vector3(0, 0, -2)));
        effects.leftSignal = Off(Part("left signal", body, new Vector3(-1, 0, 2)));
        effects.rightSignal = Off(Part("right signal", body, new Vector3(1, 0, 2)));
        // The AudioSource goes on the body itself; the example prints its volume and pitch.
        effects.engine = body.AddComponent<AudioSource>();
        return effects;
    }

    static GameObject Off(GameObject part)
    {
        part.active = false;
        return part;
    }
}
