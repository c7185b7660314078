/*
 * Runs groups of bus doors from usable controls, but only while the electronics output is high
 * enough or no electronics is set. Each frame it consumes the turned flags of each door's sign,
 * toggle, open and close controls in that order and updates the door's opened and signed state. It
 * then lets Refresh move the door parts and swap the indicator materials. If anything changed and
 * a session is connected, the state is sent through syncScript.s, unless noMultiSync was set for
 * that frame.
 */
using UnityEngine;

public class busdoorscripts : MonoBehaviour
{
    public tosaveitemscript tosave;
    public electronicsscript electronics;

    [System.Serializable]
    public class busdoor
    {
        public bool Bopened;
        public bool Bsigned;
        public usablescript[] Usign;
        public usablescript[] Uopen;
        public usablescript[] Uclose;
        public usablescript[] UBoth;
        public Renderer[] Rbs;
        public Renderer[] Rbc;
        /// <summary>
        /// These are moved by Refresh only when the open state changes.
        /// </summary>
        public busdooropenscript[] doors;
        /// <summary>
        /// Detached and then forgotten the first time the door is opened. After that, opening no
        /// longer affects it.
        /// </summary>
        public attachablescript detachIfOpen;

    }
    public busdoor[] doors;

    public Material redON;
    public Material redOFF;
    public Material greenON;
    public Material greenOFF;

    public bool Electronics()
    {
        // If no electronics is set, the doors always count as powered.
        return (electronics == null || (electronics != null && electronics.output > mainscript.lightTurnOffValue));
    }
    /// <summary>
    /// These are shared per-door flags, reset for each door before its controls are read, so
    /// Refresh sees only the current door's changes. changed means the lights need updating, and
    /// changed2 means the open state was touched.
    /// </summary>
    public bool changed;
    public bool changed2;

    public bool noMultiSync;

    /// <summary>
    /// Accumulated across all doors in a frame. It decides whether a multiplayer send happens.
    /// </summary>
    public bool somethingChanged;

    void Update()
    {
        // Without power, the turned flags are not consumed, so presses stay pending until power
        // returns.
        if (Electronics())
        {
            somethingChanged = false;

            foreach (busdoor d in doors)
            {
                changed = false;
                changed2 = false;
                // The order here decides the outcome of several presses in one frame. Sign runs
                // first, so a later toggle, open or close clears the signed state. Close runs
                // last, so pressing open and close together leaves the door closed.
                foreach (usablescript u in d.Usign)
                {
                    if (u.turned)
                    {
                        somethingChanged = true;
                        // Clearing the flag makes each press count once.
                        u.turned = false;
                        d.Bsigned = true;
                        changed = true;
                    }
                }
                foreach (usablescript u in d.UBoth)
                {
                    if (u.turned)
                    {
                        somethingChanged = true;
                        u.turned = false;
                        if (d.Bopened)
                        {
                            d.Bopened = false;
                        }
                        else
                        {
                            d.Bopened = true;
                        }
                        d.Bsigned = false;
                        changed = true;
                        changed2 = true;
                        if (d.detachIfOpen != null)
                        {
                            if (d.detachIfOpen.attached)
                            {
                                d.detachIfOpen.Detach();
                            }
                            d.detachIfOpen = null;
                        }
                    }
                }
                foreach (usablescript u in d.Uopen)
                {
                    if (u.turned)
                    {
                        somethingChanged = true;
                        u.turned = false;
                        changed2 = true;
                        d.Bopened = true;
                        d.Bsigned = false;
                        changed = true;
                        if (d.detachIfOpen != null)
                        {
                            if (d.detachIfOpen.attached)
                            {
                                d.detachIfOpen.Detach();
                            }
                            d.detachIfOpen = null;
                        }
                    }
                }
                foreach (usablescript u in d.Uclose)
                {
                    if (u.turned)
                    {
                        somethingChanged = true;
                        u.turned = false;
                        changed2 = true;
                        d.Bopened = false;
                        d.Bsigned = false;
                        changed = true;
                    }
                }


                Refresh(d);

            }
            if (DorbeTix.SteamP2PNetworkingUnderTheHoodScript.IsConnected() && !noMultiSync && somethingChanged)
            {
                SendMulti();
            }
        }
        // Cleared every frame, whether or not the doors are powered, so setting noMultiSync
        // suppresses the send for that frame's Update only.
        noMultiSync = false;

    }



    /// <summary>
    /// A changed2 change moves the door parts. The indicators then show one of three states: opened
    /// lights red only, signed lights green only, and otherwise both are off. When nothing changed,
    /// nothing is touched.
    /// </summary>
    public void Refresh(busdoor _d)
    {
        if (changed)
        {
            if (changed2)
            {
                if (_d.Bopened)
                {
                    foreach (busdooropenscript _do in _d.doors)
                    {
                        _do.Open();
                    }
                }
                else
                {
                    foreach (busdooropenscript _do in _d.doors)
                    {
                        _do.Close();
                    }
                }
            }

            if (_d.Bopened)
            {
                foreach (Renderer r in _d.Rbs)
                {
                    r.material = greenOFF;
                }
                foreach (Renderer r in _d.Rbc)
                {
                    r.material = redON;
                }
            }
            else if (_d.Bsigned)
            {
                foreach (Renderer r in _d.Rbs)
                {
                    r.material = greenON;
                }
                foreach (Renderer r in _d.Rbc)
                {
                    r.material = redOFF;
                }
            }
            else
            {
                foreach (Renderer r in _d.Rbs)
                {
                    r.material = greenOFF;
                }
                foreach (Renderer r in _d.Rbc)
                {
                    r.material = redOFF;
                }
            }
        }
    }

    public void SendMulti()
    {
        syncScript.s.SendBusDoors(this);

    }
}
