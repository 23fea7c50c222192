/*
 * Every frame rewrites the forward and sideways friction curves of both front WheelColliders from
 * one shared set of values. forwardEqualsDivided picks which direction gets the values as entered,
 * and the other direction gets each value divided by divisor. Both tires always end up with
 * identical curves.
 */
using UnityEngine;

[System.Serializable]

public class simplifiedFrontTires : MonoBehaviour {
public GameObject frontRightTire;

private WheelCollider frontRightTirePhysics;

public GameObject frontLeftTire;

private WheelCollider frontLeftTirePhysics;

[Space]
public float divisor = 2;

[Space]
public float extremumSlip;

public float extremumValue;

public float asymptoteSlip;

public float asymptoteValue;

public float stiffness;

[Tooltip( "If this is true the tire's forward values will be it's sideways values divided by the divisor. If false the tire's sideways values will be it's forward values divided by the divisor.")]

public bool forwardEqualsDivided;

void Update ()
{
// Looked up every frame, so each assigned tire object must carry a WheelCollider.
WheelCollider frontLeftCollider = frontLeftTire.GetComponent<WheelCollider>();
WheelCollider frontRightCollider = frontRightTire.GetComponent<WheelCollider>();
// WheelFrictionCurve is a struct, so these are copies; edits reach the colliders only through the
// assignments at the end.
WheelFrictionCurve leftSideways = frontLeftCollider.sidewaysFriction;
WheelFrictionCurve leftForward = frontLeftCollider.forwardFriction;
WheelFrictionCurve rightSideways = frontRightCollider.sidewaysFriction;
WheelFrictionCurve rightForward = frontRightCollider.forwardFriction;
// When true, sideways gets the raw values and forward the divided ones; when false, the two are
// swapped.
if (forwardEqualsDivided == true)
	{
	leftSideways.extremumSlip = extremumSlip;
	leftSideways.extremumValue = extremumValue;
	leftSideways.asymptoteSlip = asymptoteSlip;
	leftSideways.asymptoteValue = asymptoteValue;
	leftSideways.stiffness = stiffness;
	leftForward.extremumSlip = extremumSlip/divisor;
	leftForward.extremumValue = extremumValue/divisor;
	leftForward.asymptoteSlip = asymptoteSlip/divisor;
	leftForward.asymptoteValue = asymptoteValue/divisor;
	leftForward.stiffness = stiffness/divisor;
	rightSideways.extremumSlip = extremumSlip;
	rightSideways.extremumValue = extremumValue;
	rightSideways.asymptoteSlip = asymptoteSlip;
	rightSideways.asymptoteValue = asymptoteValue;
	rightSideways.stiffness = stiffness;
	rightForward.extremumSlip = extremumSlip/divisor;
	rightForward.extremumValue = extremumValue/divisor;
	rightForward.asymptoteSlip = asymptoteSlip/divisor;
	rightForward.asymptoteValue = asymptoteValue/divisor;
	rightForward.stiffness = stiffness/divisor;
	}
else
	{
	leftSideways.extremumSlip = extremumSlip/divisor;
	leftSideways.extremumValue = extremumValue/divisor;
	leftSideways.asymptoteSlip = asymptoteSlip/divisor;
	leftSideways.asymptoteValue = asymptoteValue/divisor;
	leftSideways.stiffness = stiffness/divisor;
	leftForward.extremumSlip = extremumSlip;
	leftForward.extremumValue = extremumValue;
	leftForward.asymptoteSlip = asymptoteSlip;
	leftForward.asymptoteValue = asymptoteValue;
	leftForward.stiffness = stiffness;
	rightSideways.extremumSlip = extremumSlip/divisor;
	rightSideways.extremumValue = extremumValue/divisor;
	rightSideways.asymptoteSlip = asymptoteSlip/divisor;
	rightSideways.asymptoteValue = asymptoteValue/divisor;
	rightSideways.stiffness = stiffness/divisor;
	rightForward.extremumSlip = extremumSlip;
	rightForward.extremumValue = extremumValue;
	rightForward.asymptoteSlip = asymptoteSlip;
	rightForward.asymptoteValue = asymptoteValue;
	rightForward.stiffness = stiffness;
	}
// Writing the modified copies back is what applies the new curves to the physics.
frontLeftCollider.sidewaysFriction = leftSideways;
frontLeftCollider.forwardFriction = leftForward;
frontRightCollider.sidewaysFriction = rightSideways;
frontRightCollider.forwardFriction = rightForward;
}
}
