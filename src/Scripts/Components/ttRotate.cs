/*
 * Spins this object's local rotation about a fixed axis, relative to the rotation it had at Start.
 * It can stop at totalAngle and report that through OnEnd.
 */
using UnityEngine;

internal class ttRotate : MonoBehaviour
{
    public enum Axis
	{
		axisX,
		axisY,
		axisZ
	}

	public float		speed			= 1f;
	public Axis			axis			= Axis.axisZ;
	public bool			autostart		= true;

	float				_speed;
	float				_angle;
	Vector3				_axis			= Vector3.forward;
	Quaternion			_startRotation;

	public bool			updateWhilePaused;
	public float		totalAngle;
	public System.Action<ttRotate>	OnEnd;

	void Start ()
	{
		switch(axis)
		{
		case Axis.axisX:
			// The X choice turns about -X, not +X.
			_axis = Vector3.left;
			break;
		case Axis.axisY:
			_axis = Vector3.up;
			break;
		case Axis.axisZ:
			_axis = Vector3.forward;
			break;
		}

		_startRotation = transform.localRotation;
		if (autostart) {
			play ();
		}
	}

	public void play()
	{
		// Only starts from a stopped state and restarts from angle 0, so a changed speed takes
		// effect on the next play after stop.
		if (_speed == 0)
		{
			_speed = speed;
			_angle = 0;
		}
	}

	public void stop()
	{
		_speed = 0;
	}

	void Update()
	{
		if (_speed == 0)
			return;

		float dt = updateWhilePaused ? Time.unscaledDeltaTime : Time.deltaTime;

		// Angle grows by speed × 2π per second and is passed to AngleAxis as degrees, so speed 1
		// turns about 6.28 degrees a second.
		_angle += _speed * 2.0f * Mathf.PI * dt;

		// Zero means endless rotation; otherwise the rotation snaps exactly to totalAngle once the
		// angle passes it in the direction of speed.
		if (totalAngle != 0)
		{
			if (_speed > 0) 
			{
				if (_angle >= totalAngle)
				{
					_speed = 0;
					transform.localRotation = _startRotation * Quaternion.AngleAxis(totalAngle, _axis);
					if (OnEnd != null)
						OnEnd(this);
					return;
				}
			}
			else
			{
				if (_angle <= totalAngle)
				{
					_speed = 0;
					transform.localRotation = _startRotation * Quaternion.AngleAxis(totalAngle, _axis);
					if (OnEnd != null)
						OnEnd(this);
					return;
				}
			}
		}
		transform.localRotation = _startRotation * Quaternion.AngleAxis(_angle, _axis);
	}

}
