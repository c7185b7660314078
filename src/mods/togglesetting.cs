/*
 * Links a settings toggle to its dependent controls. Turning it off disables and clears child
 * toggles and disables the dropdown and button; turning it on re-enables them and, with
 * resetChildOnEnable, restores their defaults. Changed is the path that also notifies settings and
 * fires ev, while both ChangeWithoutNotify overloads only update state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class togglesetting : MonoBehaviour
{
    public settingsscript settings;
    public Toggle toggle;

    public togglesetting[] childToggles;

    public dropdownsetting dropdown;

    public Button button;

    public bool resetChildOnEnable;

    public bool def;

    public UnityEvent ev;

    public void Changed()
    {
        ChangeWithoutNotify();

        if (settings != null)
        {
            settings.OnChangedAnything();
        }

        ev.Invoke();
    }

    public void ChangeWithoutNotify(bool _on)
    {
        // Sets the value without raising the Toggle's onValueChanged, then applies the dependent
        // state.
        toggle.SetIsOnWithoutNotify(_on);

        ChangeWithoutNotify();
    }

    public void ChangeWithoutNotify()
    {
        if (toggle.isOn)
        {
            for (int i = 0; i < childToggles.Length; i++)
            {
                childToggles[i].toggle.interactable = true;
            }

            if (dropdown != null)
            {
                dropdown.dropdown.interactable = true;
            }

            if (button != null)
            {
                button.interactable = true;
            }

            if (resetChildOnEnable)
            {
                for (int i = 0; i < childToggles.Length; i++)
                {
                    childToggles[i].ResetToDefault();
                }

                if (dropdown != null)
                {
                    dropdown.ResetToDefault();
                }
            }
        }
        else
        {
            for (int i = 0; i < childToggles.Length; i++)
            {
                childToggles[i].toggle.interactable = false;
                // Children are cleared silently, so their own ChangeWithoutNotify is not run from
                // here.
                childToggles[i].toggle.SetIsOnWithoutNotify(false);
            }

            if (dropdown != null)
            {
                dropdown.dropdown.interactable = false;
            }

            if (button != null)
            {
                button.interactable = false;
            }
        }
    }

    /// <summary>
    /// Restores def silently; a non-interactable toggle becomes interactable again only when its
    /// default is on.
    /// </summary>
    public void ResetToDefault()
    {
        toggle.SetIsOnWithoutNotify(def);

        if (!toggle.interactable)
        {
            if (toggle.isOn)
            {
                toggle.interactable = true;
            }
        }
    }
}
