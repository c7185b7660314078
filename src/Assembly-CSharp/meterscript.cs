/*
 * Groups needles (meterstuff) and dials (szamlap) and switches their displays and the renderer
 * material on and off together. Each frame Update reads every dial's usablescript controls. A
 * turned control with usefix sets the dial to fix. Tune-up adds affect and tune-down subtracts it;
 * with useTunedFloat, either one adds affect times tunedFloat. Each consumed input is reset, the
 * value is clamped by that control's limits, and the dial is then redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class meterscript : MonoBehaviour
{
	[Serializable]
	public class meterstuff
	{
		public float value;

		public string tipus;

		public mutatoscript mutato;
	}

	[Serializable]
	public class szamlap
	{
		public forgoszamlap forgo;

		public string tipus;

		public float value;

		public usableforszamlap[] usables;

		/// <summary>
		/// Shifts the value by f and redraws at once, without the limits Update applies.
		/// </summary>
		public void ChangeValue(float f)
		{
			value += f;
			forgo.Upd(value);
		}
	}

	[Serializable]
	public class usableforszamlap
	{
		public usablescript usable;

		public bool useTuneUp;

		public bool useTuneDown;

		public bool useUpperLimit;

		public float UpperLimit;

		public bool useLowerLimit;

		public float LowerLimit;

		public float affect;

		public bool usefix;

		public bool useTunedFloat;

		public float fix;
	}

	public Material OffM;

	public Material OnM;

	public Renderer R;

	public List<meterstuff> mutatok;

	public List<szamlap> szamlapok;

	public ledkijelzoscript[] leds;

	public void TurnOn()
	{
		if (R != null)
		{
			R.material = OnM;
		}
		foreach (meterstuff mutato in mutatok)
		{
			mutato.mutato.TurnOn();
		}
		foreach (szamlap item in szamlapok)
		{
			item.forgo.TurnOn();
		}
	}

	/// <summary>
	/// Passing true also zeroes and refreshes every LED display; the parameterless overload does
	/// this.
	/// </summary>
	public void TurnOff(bool a)
	{
		if (R != null)
		{
			R.material = OffM;
		}
		foreach (meterstuff mutato in mutatok)
		{
			mutato.mutato.TurnOff();
		}
		foreach (szamlap item in szamlapok)
		{
			item.forgo.TurnOff();
		}
		if (!a)
		{
			return;
		}
		ledkijelzoscript[] array = leds;
		foreach (ledkijelzoscript ledkijelzoscript in array)
		{
			ledkijelzoscript.value = 0f;
			ledkijelzoscript.Upd();
		}
	}

	public void TurnOff()
	{
		TurnOff(true);
	}

	public void nullaz()
	{
		foreach (meterstuff mutato in mutatok)
		{
			// Each needle is parked at its own minimum before everything is switched off.
			mutato.value = mutato.mutato.minValue;
		}
		TurnOff();
	}

	private void Update()
	{
		for (int i = 0; i < szamlapok.Count; i++)
		{
			for (int j = 0; j < szamlapok[i].usables.Length; j++)
			{
				if (szamlapok[i].usables[j].usefix && szamlapok[i].usables[j].usable.turned)
				{
					szamlapok[i].value = szamlapok[i].usables[j].fix;
					// Clearing turned makes each press apply the fix value only once.
					szamlapok[i].usables[j].usable.turned = false;
				}
				if (szamlapok[i].usables[j].useTuneUp && szamlapok[i].usables[j].usable.tunedUp)
				{
					if (szamlapok[i].usables[j].useTunedFloat)
					{
						szamlapok[i].value += szamlapok[i].usables[j].affect * szamlapok[i].usables[j].usable.tunedFloat;
					}
					else
					{
						szamlapok[i].value += szamlapok[i].usables[j].affect;
					}
					szamlapok[i].usables[j].usable.TuneReset();
				}
				if (szamlapok[i].usables[j].useTuneDown && szamlapok[i].usables[j].usable.tunedDown)
				{
					if (szamlapok[i].usables[j].useTunedFloat)
					{
						szamlapok[i].value += szamlapok[i].usables[j].affect * szamlapok[i].usables[j].usable.tunedFloat;
					}
					else
					{
						szamlapok[i].value += 0f - szamlapok[i].usables[j].affect;
					}
					szamlapok[i].usables[j].usable.TuneReset();
				}
				// Limits are applied per control inside the loop, so with two controls the first
				// one's limits do not catch a change the second makes in the same frame.
				if (szamlapok[i].usables[j].useUpperLimit && szamlapok[i].value > szamlapok[i].usables[j].UpperLimit)
				{
					szamlapok[i].value = szamlapok[i].usables[j].UpperLimit;
				}
				if (szamlapok[i].usables[j].useLowerLimit && szamlapok[i].value < szamlapok[i].usables[j].LowerLimit)
				{
					szamlapok[i].value = szamlapok[i].usables[j].LowerLimit;
				}
			}
			// Redrawn every frame, whether or not any control changed the value.
			szamlapok[i].forgo.Upd(szamlapok[i].value);
		}
	}
}
