/*
 * Binds a slider and a text field to one clamped setting value and keeps both displays in step.
 * User edits go through Change, which stores the value and then notifies the settings object and
 * the event. Loads from settings go through SetValueFromSettings, which skips notification. FStart
 * runs lazily from every entry point, so limits are set before first use. With useHalf, the
 * slider's midpoint maps to sliderHalfValue, giving a two-segment linear scale, and valueMultipler
 * converts between the stored value and what settings reads and writes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class slidersettingscript : MonoBehaviour
{
	private void Start()
	{
		this.FStart();
	}

	private void FStart()
	{
		if (this.started)
		{
			return;
		}
		this.slider.minValue = this.sliderMinValue;
		this.slider.maxValue = this.sliderMaxValue;
		this.slider.wholeNumbers = this.sliderInt;
		// A multiplier of zero would make SetValueFromSettings divide by zero, so zero is treated
		// as 1.
		if (this.valueMultipler == 0f)
		{
			this.valueMultipler = 1f;
		}
		this.OnlyMain();
		this.started = true;
	}

	public void PressedReset()
	{
		this.Change(this.defValue);
	}

	public void ResetToDefault(bool _force)
	{
		if (!this.slider.interactable && !_force)
		{
			return;
		}
		this.ChangeWithoutNotify(this.defValue);
	}

	/// <summary>
	/// Unparseable text re-applies the current value, which also rewrites the field back to it.
	/// </summary>
	public void ChangedWithIF()
	{
		float num;
		if (float.TryParse(this.IF.text, out num))
		{
			this.Change(num);
			return;
		}
		this.Change(this.value);
	}

	public void ChangedWithSlider()
	{
		float num = this.slider.value;
		if (this.round)
		{
			// Example: with roundDigit 2, 0.12345 becomes 12.345, rounds to 12, then divides back
			// to 0.12.
			num = Mathf.Round(num * Mathf.Pow(10f, (float)this.roundDigit)) / Mathf.Pow(10f, (float)this.roundDigit);
		}
		if (this.useHalf)
		{
			// A slider position below the midpoint maps linearly from min to sliderHalfValue, and
			// one above it maps from sliderHalfValue to max. Example: slider 0..10 with half value
			// 2 gives 2 at position 5 and 6 at position 7.5.
			float num2 = (this.slider.minValue + this.slider.maxValue) * 0.5f;
			if (num < num2)
			{
				num = Mathf.Lerp(this.slider.minValue, this.sliderHalfValue, Mathf.InverseLerp(this.slider.minValue, num2, num));
			}
			else
			{
				num = Mathf.Lerp(this.sliderHalfValue, this.slider.maxValue, Mathf.InverseLerp(num2, this.slider.maxValue, num));
			}
		}
		this.Change(num);
	}

	public void Change(float _f)
	{
		// Until FStart has run, calls are ignored, so early slider or field callbacks don't notify
		// anyone.
		if (!this.started)
		{
			return;
		}
		this.ChangeWithoutNotify(_f);
		if (this.settings != null)
		{
			this.settings.OnChangedAnything();
		}
		this.ev.Invoke();
	}

	public void ChangeWithoutNotify(float _f)
	{
		this.FStart();
		// Clamping uses minValue and maxValue, which can differ from the slider's own range.
		this.value = Mathf.Clamp(_f, this.minValue, this.maxValue);
		if (this.roundWithIFToo)
		{
			this.value = Mathf.Round(this.value * Mathf.Pow(10f, (float)this.roundDigit)) / Mathf.Pow(10f, (float)this.roundDigit);
		}
		if (this.useHalf)
		{
			float num = this.value;
			float num2 = (this.slider.minValue + this.slider.maxValue) * 0.5f;
			// This inverts the mapping in ChangedWithSlider, placing the value back on the slider
			// so sliderHalfValue sits at its midpoint.
			if (num < this.sliderHalfValue)
			{
				num = Mathf.Lerp(this.slider.minValue, num2, Mathf.InverseLerp(this.slider.minValue, this.sliderHalfValue, num));
			}
			else
			{
				num = Mathf.Lerp(num2, this.slider.maxValue, Mathf.InverseLerp(this.sliderHalfValue, this.slider.maxValue, num));
			}
			this.slider.SetValueWithoutNotify(num);
		}
		else
		{
			this.slider.SetValueWithoutNotify(this.value);
		}
		this.IF.SetTextWithoutNotify(this.value.ToString());
		this.OnlyMain();
	}

	public void OnlyMain()
	{
		// Settings flagged onlyFromMainMenu are locked, with the notice shown, when menu data
		// exists and reports that this is not the main menu.
		if (DataFromMenuScript.s != null && !DataFromMenuScript.s.mainmenu && this.onlyFromMainMenu)
		{
			this.slider.interactable = false;
			this.IF.interactable = false;
			this.resetButton.interactable = false;
			this.onlyInMenu.SetActive(true);
			return;
		}
		this.slider.interactable = true;
		this.IF.interactable = true;
		this.resetButton.interactable = true;
		this.onlyInMenu.SetActive(false);
	}

	public void SetValueFromSettings(float _f)
	{
		this.FStart();
		// Settings hold value times valueMultipler, so this divides and GetValue multiplies.
		// Example: multiplier 100 and a setting of 50 store 0.5.
		this.ChangeWithoutNotify(_f / this.valueMultipler);
	}

	public float GetValue()
	{
		this.FStart();
		return this.value * this.valueMultipler;
	}

	public settingsscript settings;

	public Slider slider;

	public TMP_InputField IF;

	public Button resetButton;

	public GameObject onlyInMenu;

	public float defValue;

	public bool sliderInt;

	public float sliderMinValue;

	public float sliderMaxValue;

	public bool useHalf;

	public float sliderHalfValue;

	public float minValue;

	public float maxValue;

	public bool round;

	public bool roundWithIFToo;

	public int roundDigit;

	public float valueMultipler;

	public bool onlyFromMainMenu;

	public float value;

	public UnityEvent ev;

	private bool started;
}
