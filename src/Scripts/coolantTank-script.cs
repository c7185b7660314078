/*
 * Cools an engine each time Cool is called. It refreshes condition-scaled ratings, switches the
 * fan, and works out a cooling strength from thermostat opening, coolant level and water or blood
 * share. It then adds mainscript's temperature change to the engine. On the host or in single
 * player it also drains coolant while the thermostat is open.
 */
using UnityEngine;

public class coolantTankscript : MonoBehaviour {
    public bool fanOnWhenEngineRuns;

    public float maxValue;
    public float maxFanValue;
    public float maxFanSpeed;
    public float maxFluidLoss;

    public float selectedValue;
    public float selectedFanSpeed;
    public float selectedFanValue;
    public float selectedFluidLoss;

    public Transform Fan;
    public partconditionscript condition;
    public tankscript coolant;
    public float minThermostatTemp;
    public float maxThermostatTemp;
    /// <summary>
    /// Above fanOnTemp the fan switches on and below fanOffTemp it switches off; in between it
    /// keeps its state.
    /// </summary>
    public float fanOnTemp;
    public float fanOffTemp;

    public bool fanOn;
    public float ThermostatValue;

    public float value;

    public void Cool(float speed, enginescript engine) {
        ConditionRefresh();
        // With the fan on, the effective airflow speed is raised by selectedFanValue, never below
        // it and never above the maximum car velocity.
        if (engine.temp > fanOnTemp || fanOnWhenEngineRuns) {
            fanOn = true;
            speed = Mathf.Clamp(speed + selectedFanValue, selectedFanValue, mainscript.s.maxCarVelocity);
        } else if(engine.temp < fanOffTemp) {
            fanOn = false;
        }
        // Thermostat opening from 0 to 1: with limits 80 and 100, a temperature of 90 gives 0.5.
        ThermostatValue = Mathf.InverseLerp(minThermostatTemp, maxThermostatTemp, engine.temp);
        float t = Mathf.Max(coolant.F.GetPercent(mainscript.fluidenum.water), coolant.F.GetPercent(mainscript.fluidenum.blood));
        // Full strength needs at least half the tank's capacity and an all water or blood fill.
        // Below half, strength falls linearly with the amount, and any other fluid mix still gives
        // at least half strength.
        value = (selectedValue * ThermostatValue) * Mathf.InverseLerp(0, coolant.F.maxC * 0.5f, coolant.F.GetAmount()) * Mathf.Clamp(t, 0.5f, 1);
        engine.temp += mainscript.s.calcTempChange(engine.temp, speed, value);
        if(fanOn && Fan != null) {
            Fan.Rotate(0, 0, selectedFanSpeed * Time.deltaTime);
        }
        if (syncScript.IsHostOrSingle())
            coolant.F.ChangeWithoutMix(-((selectedFluidLoss / 60) * Time.deltaTime) * ThermostatValue);
    }

    /// <summary>
    /// Condition states 0 to 4 step down cooling, fan speed and fan airflow while raising fluid
    /// loss; any other state keeps the previous values.
    /// </summary>
    public void ConditionRefresh() {
        switch (condition.state) {
            case 0:
                selectedValue = maxValue;
                selectedFanSpeed = maxFanSpeed;
                selectedFluidLoss = 0;
                selectedFanValue = maxFanValue;
                break;
            case 1:
                selectedValue = maxValue * 0.75f;
                selectedFanSpeed = maxFanSpeed * 0.8f;
                selectedFluidLoss = maxFluidLoss * 0.125f;
                selectedFanValue = maxFanValue * 0.9f;
                break;
            case 2:
                selectedValue = maxValue * 0.5f;
                selectedFanSpeed = maxFanSpeed * 0.6f;
                selectedFluidLoss = maxFluidLoss * 0.25f;
                selectedFanValue = maxFanValue * 0.8f;
                break;
            case 3:
                selectedValue = maxValue * 0.25f;
                selectedFanSpeed = maxFanSpeed * 0.4f;
                selectedFluidLoss = maxFluidLoss * 0.5f;
                selectedFanValue = maxFanValue * 0.7f;
                break;
            case 4:
                selectedValue = maxValue * 0.125f;
                selectedFanSpeed = maxFanSpeed * 0.2f;
                selectedFluidLoss = maxFluidLoss * 1f;
                selectedFanValue = maxFanValue * 0.6f;
                break;
            default:
                break;
        }
    }
}
