/*
 * Turns pedaling input into motor torque on driven WheelColliders and spins pedal transforms to
 * match. Each Update averages the driven wheels' rpm and scales it by 1/ratio; throttle sets gas,
 * which lasts pedalInputDebounce seconds after each press. Torque is produced only when the
 * pedaling rpm would exceed that wheel-derived rpm, and it is shared among the filled wheel slots.
 * multiGas lets another caller inject a gas value for one frame.
 */
using UnityEngine;

public class bikepedalscript : MonoBehaviour
{
	public float lastTorque;
	public WheelCollider[] WHDriven;
    public partslotscript[] DrivenWheelSlots;
    public bool disabled;
	public bool playerUse;
	public seatscript seat;
	public Transform[] pedals;
	public Transform[] pedalsInverse;
	public Transform[] pedalFeetHolder;
	public int[] pedalAxisIndex;
	public Transform[] Axis;

	public float ratio;

	public float pedalingSpeedModifier;
	public float pedalInputDebounce;

	public float gas_press;
	public float gas_tap;


	public float rratio;
	public float gas;
	public float rpm;
	public float wrpm;
	public float awgrpm;
	public float debounce;

	public float output;
	public float lerp;

	public float multiGas;

	void Update()
	{
		rratio = 1 / ratio;
		float w = 0f;
		foreach (WheelCollider W in WHDriven)
		{
			w += W.rpm;
		}
		// The average divides by the count of filled slots rather than WHDriven.Length;
		// DrivenWheelsNum floors it at 1, so no slot filled does not divide by zero.
		awgrpm = w / DrivenWheelsNum();
		wrpm = awgrpm * rratio;

		output = 0f;

		if (debounce > 0f)
		{
			debounce -= Time.deltaTime;
		}
		else
		{
			gas = 0f;
		}

		if (!disabled && playerUse)
		{
			if (seat.inUse)
			{
				if (inputscript.i.throttle > 0f)
				{
					gas = gas_tap * inputscript.i.throttle;
					debounce = pedalInputDebounce;
				}
			}
		}
		// multiGas is used once: when it beats the current gas it becomes gas for this frame and
		// is reset to zero.
		if (gas < multiGas)
		{
			gas = multiGas;
			multiGas = 0f;
		}

		rpm = Mathf.Lerp(0f, mainscript.s.player.PedalingRpm, gas);
		if (rpm > wrpm)
		{
			rpm = wrpm;
			// For example, PedalingNm 40, gas 1, ratio 2 and two filled slots give 40 × 1 × 0.5 /
			// 2 = 10 per wheel.
			output = mainscript.s.player.PedalingNm * gas * rratio / DrivenWheelsNum();
		}

		// lerp rises from 0 to 1 as debounce falls from pedalInputDebounce to 0, easing the pedal
		// rpm down between presses.
		lerp = Mathf.InverseLerp(pedalInputDebounce, 0f, debounce);

		if (debounce > 0f)
		{
			debounce -= Time.deltaTime;
			rpm = Mathf.Lerp(rpm, 0f, lerp);
		}
		else
		{
			rpm = 0f;
		}
		UpdPedals();
		if (!disabled)
		{
			foreach (WheelCollider W in WHDriven)
			{
				// Each wheel gets at least mainscript.minWheelMotorTorque, and output replaces it
				// only when larger.
				W.motorTorque = mainscript.minWheelMotorTorque;
				if (W.motorTorque < output)
				{
					W.motorTorque = output;
				}
				lastTorque = W.motorTorque;
			}
		}
	}
	public void UpdPedals()
	{
		if(rpm < 0f)
        {
			rpm = 0f;
        }
		// Every pedal turns once per Axis entry, so the visible spin rate scales with Axis.Length.
		for(int i = 0; i < Axis.Length; i++)
        {
			for(int j = 0; j < pedals.Length; j++)
            {
				pedals[j].Rotate(rpm*pedalingSpeedModifier*Time.deltaTime, 0f, 0f);
			}
			for (int k = 0; k < pedalsInverse.Length; k++)
			{
				pedalsInverse[k].Rotate(-rpm*pedalingSpeedModifier*Time.deltaTime, 0f, 0f);
			}
		}
		for(int i = 0; i< pedalFeetHolder.Length; i++)
        {
			// pedalAxisIndex[i] picks which Axis each feet holder follows, so it needs an entry
			// for every pedalFeetHolder.
			pedalFeetHolder[i].rotation = Quaternion.LookRotation(Axis[pedalAxisIndex[i]].forward, Axis[pedalAxisIndex[i]].up);
        }
	}
	public int DrivenWheelsNum()
	{
		int d = DrivenWheelsNum2();
		if(d < 1)
        {
			d = 1;
        }
		return d;
	}
	private int DrivenWheelsNum2()
    {
		int d = 0;
		foreach (partslotscript W in DrivenWheelSlots)
		{
			if(W.part != null)
            {
				d++;
            }
		}
		return d;
    }
}
