/*
 * Switches a light fixture between a list of states, each grouping lights, renderers, an emissive
 * material and a sound, and fades through an energy value between 0 and 1. A state change ramps
 * energy down, swaps currentState at zero, then ramps it up and disables the component at one.
 * RefreshLights applies the current energy, scaled by an optional electronics output and tinted by
 * an optional paint colour, and turns off every other state's lights and sound.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class headlightscript : MonoBehaviour
{
    public partconditionscript paint;
    public Material MOFF;
    public Color defMColor;
    public float energy;
    public float energyMove;

    [System.Serializable]
    public class lightState
    {
        public float intensity;
        public Light L;
        public List<Light> Ls;

        public Renderer R;
        public List<Renderer> Rs;

        public Material M;

        public float audioVolume;
        public AudioSource audioSource;

        public Color defLColor;
        public List<Color> defLColors;

        public Color defMColor;
        public float defMIntensity;
    }
    public List<lightState> states;

    public int currentState;
    public int switchToState;

    public bool started;

    public electronicsscript electronics;

    private float localEnergy;

    /// <summary>
    /// The tint is a per-channel multiply, so white paint leaves the light colour unchanged.
    /// </summary>
    public Color PaintedLightColor(Color _light, Color _paint)
    {
        return _light * _paint;
    }
    /// <summary>
    /// Cycles the target state, wrapping to 0 after the last one, and wakes Update to run the fade.
    /// </summary>
    public void SwitchState()
    {
        switchToState ++;
        if(switchToState >= states.Count)
        {
            switchToState = 0;
        }
        enabled = true;
    }
    public void SwitchState(int i)
    {
        // If the component is already enabled, this only stores the new target and returns,
        // leaving the running fade to pick it up; otherwise the indices are clamped before Update
        // starts.
        switchToState = i;
        if(i == switchToState || i == currentState)
        {
            if(enabled)
            {
                return;
            }
        }
        ClampState();
        enabled = true;
    }
    void Start()
    {
        FStart();
    }
    public void FStart()
    {
        if(started)
        {
            return;
        }
        started = true;

        if (electronics != null)
        {
            electronics.headlight = this;
        }
        if (MOFF != null)
        {
            defMColor = MOFF.color;
        }

        for (int i = 0; i < states.Count; i ++)
        {
            if(states[i].L != null)
            {
                states[i].defLColor = states[i].L.color;
            }
            if(states[i].Ls != null)
            {
                if (states[i].Ls.Count > 0)
                {
                    states[i].defLColors = new List<Color>();
                    for (int ii = 0; ii < states[i].Ls.Count; ii ++)
                    {
                        states[i].defLColors.Add(states[i].Ls[ii].color);
                    }
                }
            }
            if(states[i].M != null)
            {
                // The emission colour is normalised so its brightest channel is 1, e.g. (2, 1, 0)
                // becomes (1, 0.5, 0); a black colour is left unchanged to avoid dividing by zero.
                states[i].defMColor = states[i].M.GetColor("_EmissionColor");


                float maxV = states[i].defMColor.maxColorComponent;
                if (maxV != 0)
                {
                    states[i].defMColor /= maxV;
                }
            }
        }
        if (paint != null)
        {
            if(MOFF != null)
            {
                // Materials are copied before tinting so that painting this fixture does not
                // recolour other objects sharing the asset.
                MOFF = new Material(MOFF);
            }
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].M != null)
                {
                    states[i].M = new Material(states[i].M);
                    Color newC = states[i].M.GetColor("_EmissionColor");
                    // The copy still holds the unnormalised emission, so defMIntensity is its
                    // brightest channel (2 in the example above), and RefreshLights multiplies it
                    // back in.
                    states[i].defMIntensity = newC.maxColorComponent;
                }
            }
        }
        RefreshLights();
    }

    void Update()
    {
        // Target reached: ramp energy up by energyMove per second, then refresh once more at full
        // energy and stop updating.
        if (switchToState == currentState)
        {
            if (energy < 1)
            {
                energy = Mathf.Clamp(energy + Time.deltaTime * energyMove, 0, 1);
                RefreshLights();
            }
            else
            {
                RefreshLights();
                enabled = false;
            }
        }
        else
        {
            // Target differs: fade the current state out first and change currentState only at
            // zero energy, so the following frames fade the new state in.
            if (energy > 0)
            {
                energy = Mathf.Clamp(energy - Time.deltaTime * energyMove, 0, 1);
                RefreshLights();
            }
            else
            {
                RefreshLights();
                currentState = switchToState;
            }
        }
    }

    public void RefreshLights()
    {
        FStart();
        // The clamp guards the indexing into states below. localEnergy is the fade energy times
        // the electronics output, so both must be above zero for any light.
        currentState = Mathf.Clamp(currentState, 0, states.Count - 1);
        localEnergy = energy;
        if (electronics != null)
        {
            localEnergy *= electronics.output;
        }
        if (paint != null)
        {
            if (MOFF != null)
            {
                MOFF.color = PaintedLightColor(defMColor, paint.color);
            }
            if (states[currentState].M != null)
            {
                states[currentState].M.color = PaintedLightColor(states[currentState].defMColor, paint.color);
            }
            if (states[currentState].M != null)
            {
                // Emission is the normalised colour times paint times the stored intensity, which
                // restores the original emission under white paint: (1, 0.5, 0) × 2 = (2, 1, 0).
                states[currentState].M.SetColor("_EmissionColor", PaintedLightColor(states[currentState].defMColor, paint.color * states[currentState].defMIntensity));
            }
        }
        // Every other state is switched off, given the off material and silenced, so only
        // currentState can show.
        for (int i = 0; i < states.Count; i++)
        {
            if(i != currentState)
            {
                if(states[i].L != null)
                {
                    states[i].L.enabled = false;
                }
                if(states[i].R != null)
                {
                    states[i].R.material = MOFF;
                }
                if(states[i].Ls != null)
                {
                    for (int ii = 0; ii < states[i].Ls.Count; ii ++)
                    {
                        states[i].Ls[ii].enabled = false;
                    }
                }
                if(states[i].Rs != null)
                {
                    for (int ii = 0; ii < states[i].Rs.Count; ii ++)
                    {
                        states[i].Rs[ii].material = MOFF;
                    }
                }
                if(states[i].audioSource != null)
                {
                    if (states[i].audioSource.isPlaying)
                    {
                        states[i].audioSource.Stop();
                    }
                    states[i].audioSource.volume = 0;
                }
            }
        }

        if(states[currentState].L != null)
        {
            states[currentState].L.enabled = true;
            states[currentState].L.intensity = states[currentState].intensity * localEnergy;
            if (paint != null)
            {
                states[currentState].L.color = PaintedLightColor(states[currentState].defLColor, paint.color);
            }
        }
        if(states[currentState].R != null)
        {
            // Renderers show the state's material only while localEnergy is above zero; otherwise,
            // or when the state has no material, they fall back to MOFF.
            states[currentState].R.material = localEnergy > 0 ? states[currentState].M != null ? states[currentState].M : MOFF : MOFF;
        }
        if (states[currentState].Ls != null)
        {
            for (int i = 0; i < states[currentState].Ls.Count; i++)
            {
                states[currentState].Ls[i].enabled = true;
                states[currentState].Ls[i].intensity = states[currentState].intensity * localEnergy;
                if (paint != null)
                {
                    // FStart builds defLColors only when Ls had entries, so it lines up index by
                    // index with Ls.
                    states[currentState].Ls[i].color = PaintedLightColor(states[currentState].defLColors[i], paint.color);
                }
            }
        }
        if (states[currentState].Rs != null)
        {
            for (int i = 0; i < states[currentState].Rs.Count; i++)
            {
                states[currentState].Rs[i].material = localEnergy > 0 ? states[currentState].M != null ? states[currentState].M : MOFF : MOFF;
            }
        }
        if (states[currentState].audioSource != null)
        {
            if(!states[currentState].audioSource.isPlaying)
            {
                states[currentState].audioSource.Play();
            }
            // The sound keeps playing through the fade, with its volume following localEnergy.
            states[currentState].audioSource.volume = localEnergy * states[currentState].audioVolume;
        }
    }

    private void ClampState()
    {
        // Keeps both indices between 0 and states.Count - 1.
        if (switchToState < 0)
        {
            switchToState = 0;
        }
        if (switchToState >= states.Count)
        {
            switchToState = states.Count - 1;
        }
        if (currentState < 0)
        {
            currentState = 0;
        }
        if (currentState >= states.Count)
        {
            currentState = states.Count - 1;
        }
    }
}
