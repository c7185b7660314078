/*
 * Plays button sounds for a UI element on pointer press, release, enter and exit by calling
 * buttonSoundMain with this element's buttonType. Start caches whichever Toggle, Button, Slider or
 * TMP_Dropdown is on the same object, and every handler stays silent while any of them is
 * non-interactable. Plain buttons play the down sound on press and the up sound on release.
 * Toggles play nothing on press and choose down or up on release from whether toggleObj is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class buttonSoundScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public buttonSoundMain.buttonTypes buttonType;
	public bool toggle;
	public bool invertToggle;
	public GameObject toggleObj;
	Toggle Utoggle;
	Button UButton;
	Slider USlider;
	TMP_Dropdown UDropdown;
	void Start()
    {
		Utoggle = GetComponent<Toggle>();
		UButton = GetComponent<Button>();
		USlider = GetComponent<Slider>();
		UDropdown = GetComponent<TMP_Dropdown>();
	}

	public void OnPointerUp(PointerEventData eventData)
    {
		// This interactable check repeats in all four handlers, so a disabled control makes no
		// sound of any kind.
		if(Utoggle != null && !Utoggle.interactable)
        {
			return;
        }
		if(UButton != null && !UButton.interactable)
        {
			return;
        }
		if (USlider != null && !USlider.interactable)
		{
			return;
		}
		if (UDropdown != null && !UDropdown.interactable)
		{
			return;
		}
		if (toggle)
        {
			// invertToggle swaps which sound each state gives: normally an active toggleObj plays
			// the down sound, and inverted it plays the up sound.
			if(invertToggle)
            {
				if(toggleObj.activeSelf)
				{
					buttonSoundMain.SoundUp(buttonType);
				}
				else
				{
					buttonSoundMain.SoundDown(buttonType);
				}
			}
			else
			{
				if (toggleObj.activeSelf)
				{
					buttonSoundMain.SoundDown(buttonType);
				}
				else
				{
					buttonSoundMain.SoundUp(buttonType);
				}
			}
		}
		else
		{
			buttonSoundMain.SoundUp(buttonType);
		}

	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Utoggle != null && !Utoggle.interactable)
		{
			return;
		}
		if (UButton != null && !UButton.interactable)
		{
			return;
		}
		if (USlider != null && !USlider.interactable)
		{
			return;
		}
		if (UDropdown != null && !UDropdown.interactable)
		{
			return;
		}
		// Toggles stay silent on press because their sound is chosen on release.
		if (!toggle)
		{
			buttonSoundMain.SoundDown(buttonType);
		}
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(Utoggle != null && !Utoggle.interactable)
        {
			return;
        }
		if (UButton != null && !UButton.interactable)
		{
			return;
		}
		if (USlider != null && !USlider.interactable)
		{
			return;
		}
		if (UDropdown != null && !UDropdown.interactable)
		{
			return;
		}
		// Hovering in and out plays the touch sounds, which use volumeT.
		buttonSoundMain.SoundTDown(buttonType);
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		if (Utoggle != null && !Utoggle.interactable)
		{
			return;
		}
		if (UButton != null && !UButton.interactable)
		{
			return;
		}
		if (USlider != null && !USlider.interactable)
		{
			return;
		}
		if (UDropdown != null && !UDropdown.interactable)
		{
			return;
		}
		buttonSoundMain.SoundTUp(buttonType);
	}
}
