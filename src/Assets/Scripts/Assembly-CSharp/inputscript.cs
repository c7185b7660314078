/*
 * Gathers each frame's player input into public fields that other scripts read. Update first
 * clears all per-frame values. Then, depending on menu, text-input, computer-use and VR state, it
 * refreshes them through GetKey, GetKeyUp, GetKeyDown and GetAxis, which look up the rebindable
 * binding for an IN action in the settings. DriveStuff turns wheel and pedal axes, digital
 * steering keys and optional mouse driving into steer, throttle, brake, clutch, handbrake and gear
 * requests, and DriveStuff2 reads camera, ignition, horn and lights. The nested oneKey and
 * oneInput classes hold the bindings and use a 0.25 threshold to turn axes into presses and
 * releases, and the static Copy methods deep-copy binding arrays.
 */
using System;
using UnityEngine;

/// <summary>
/// Awake stores the instance in the static i. oneKey.GetH and GetF read mouseDrive through it.
/// </summary>
public class inputscript : MonoBehaviour
{
    /// <summary>
    /// While true, Update reads nothing except a left-mouse press, which clears this flag. All
    /// reset fields stay at their defaults meanwhile.
    /// </summary>
    public bool usingComputer;

    /// <summary>
    /// Set by PressedContinue. The next Update clears it and leaves every reset field at its
    /// default for that one frame.
    /// </summary>
    public bool disableOneFrame;

    /// <summary>
    /// Instance registered by Awake. GetH and GetF on an axis binding dereference it, so Awake must
    /// have run before bindings are polled.
    /// </summary>
    public static inputscript i;

    /// <summary>
    /// Accumulated mouse-drive steering in -1..1. It grows with horizontal mouse motion while the
    /// cursor is locked and is zeroed only when the toggle is off.
    /// </summary>
    public float currentMouseSteer;

    /// <summary>
    /// Accumulated mouse-drive pedal in -1..1. Positive values add throttle and negative values add
    /// brake.
    /// </summary>
    public float currentMouseGas;

    /// <summary>
    /// Flipped by the togglemousedrive binding; it only requests mouse driving, and mouseDrive
    /// decides whether it applies.
    /// </summary>
    public bool mouseDriveToggle;

    /// <summary>
    /// Effective mouse-drive state, recomputed each Update. It is true only when the toggle is on
    /// and the player is in a car and not Bleaning; with no player it follows the toggle directly.
    /// While true, bindings on Mouse X and Mouse Y report nothing.
    /// </summary>
    public bool mouseDrive;

    /// <summary>
    /// Look axes are positive-minus-negative binding values, so opposite bindings cancel. In VR
    /// they come from the thumbsticks.
    /// </summary>
    public float lookX;
    public float lookY;
    public bool keylook;
    public bool keylookUp;
    public bool keylookDown;
    /// <summary>
    /// Movement amounts are one-sided, each in 0..1, rather than signed.
    /// </summary>
    public float forward;
    public float backward;
    public float left;
    public float right;
    /// <summary>
    /// Scaled wheel delta, read only when no menu is open.
    /// </summary>
    public float scroll;
    /// <summary>
    /// Scroll value read before the menu checks, with forward minus back added to it.
    /// </summary>
    public float scrollOutside;
    /// <summary>
    /// Each action has a held flag plus Up and Down flags that are true on the frame its binding
    /// was released or pressed. For axis bindings the edges come from oneKey.GetD and GetU.
    /// </summary>
    public bool vrRecenter;
    public bool vrRecenterUp;
    public bool vrRecenterDown;
    public bool voiceChat;
    public bool voiceChatUp;
    public bool voiceChatDown;
    public bool lmb;
    public bool lmbUp;
    public bool lmbDown;
    public bool rmb;
    public bool rmbUp;
    public bool rmbDown;
    public bool mmb;
    public bool mmbUp;
    public bool mmbDown;
    public bool target;
    public bool targetUp;
    public bool targetDown;
    public bool map;
    public bool mapUp;
    public bool mapDown;
    public bool run;
    public bool runUp;
    public bool runDown;
    public bool duck;
    public bool duckUp;
    public bool duckDown;
    public bool jump;
    public bool jumpUp;
    public bool jumpDown;
    public bool lean;
    public bool leanUp;
    public bool leanDown;
    public bool push;
    public bool pushUp;
    public bool pushDown;
    public bool use;
    public bool useUp;
    public bool useDown;
    public bool pickup;
    public bool pickupUp;
    public bool pickupDown;
    public bool mount;
    public bool mountUp;
    public bool mountDown;
    public bool glue;
    public bool glueUp;
    public bool glueDown;
    public bool recenter;
    public bool recenterUp;
    public bool recenterDown;
    public bool cam;
    public bool camUp;
    public bool camDown;
    public bool burp;
    public bool burpUp;
    public bool burpDown;
    public bool piss;
    public bool pissUp;
    public bool pissDown;
    public bool reload;
    public bool reloadUp;
    public bool reloadDown;
    public bool sleep;
    public bool sleepUp;
    public bool sleepDown;
    public bool zoom;
    public bool zoomUp;
    public bool zoomDown;
    public bool i1;
    public bool i1Up;
    public bool i1Down;
    public bool i2;
    public bool i2Up;
    public bool i2Down;
    public bool i3;
    public bool i3Up;
    public bool i3Down;
    public bool i4;
    public bool i4Up;
    public bool i4Down;
    public bool ignition;
    public bool ignitionUp;
    public bool ignitionDown;
    public bool hum;
    public bool humUp;
    public bool humDown;
    public bool smoke;
    public bool smokeUp;
    public bool smokeDown;
    /// <summary>
    /// Horn has no edge flags; only the held state is read.
    /// </summary>
    public bool horn;
    public bool lights;
    public bool lightsUp;
    public bool lightsDown;
    /// <summary>
    /// Arrow flags read Unity input-manager button names directly, bypassing the rebindable
    /// bindings.
    /// </summary>
    public bool keyup;
    public bool keyupUp;
    public bool keyupDown;
    public bool keydown;
    public bool keydownUp;
    public bool keydownDown;
    public bool keyleft;
    public bool keyleftUp;
    public bool keyleftDown;
    public bool keyright;
    public bool keyrightUp;
    public bool keyrightDown;
    public bool point;
    public bool pointUp;
    public bool pointDown;
    public bool removesunglasses;
    public bool removesunglassesUp;
    public bool removesunglassesDown;
    /// <summary>
    /// Only the press edge is read for hidehud.
    /// </summary>
    public bool hidehudDown;
    /// <summary>
    /// Mirrors keylook but is not cleared by ResetStuff, so it keeps its last value on frames where
    /// Update returns before reading it.
    /// </summary>
    public bool keyLooking;
    /// <summary>
    /// Persistent VR crouch state, flipped by each left-stick click.
    /// </summary>
    public bool vrDuckToggle;
    /// <summary>
    /// Final driving outputs built by DriveStuff: steer in -1..1 and the pedals in 0..1.
    /// ResetDriveStuff zeroes them every frame before they are rebuilt.
    /// </summary>
    public float steer;
    public float throttle;
    public float clutch;
    public float brake;
    /// <summary>
    /// Handbrake button press edge; in VR it is the right-stick click.
    /// </summary>
    public bool handbrakeBDown;
    public float handbrake;
    /// <summary>
    /// Gear requests. With an H shifter they are held states, otherwise press edges; all are false
    /// with automatic shifting.
    /// </summary>
    public bool grDown;
    public bool gnDown;
    public bool g1Down;
    public bool g2Down;
    public bool g3Down;
    public bool g4Down;
    public bool g5Down;
    public bool g6Down;
    public bool upshiftDown;
    public bool downshiftDown;
    /// <summary>
    /// Smoothed binding-driven steer and pedals. Unlike the outputs they persist between frames,
    /// because MoveTowards eases them toward the BT targets.
    /// </summary>
    public float BSteer;
    public float BGas;
    public float BBrake;
    public float BClutch;
    /// <summary>
    /// Per-frame targets read from the steer, gas, brake and clutch bindings.
    /// </summary>
    public float BTSteer;
    public float BTGas;
    public float BTBrake;
    public float BTClutch;
    /// <summary>
    /// Clutch binding held state, read at the start of DriveStuff.
    /// </summary>
    public bool bclutch;

    /// <summary>
    /// Counts the IN members. The getters below index settingsscript.s.S.inputs with the enum
    /// value, so that array must hold one entry per member in declaration order. Inserting or
    /// reordering members shifts which binding each action reads.
    /// </summary>
    public static int inputLength()
    {
        return Enum.GetNames(typeof(inputscript.IN)).Length;
    }

    /// <summary>
    /// Replaces _to with a new array of fresh copies, so editing one array's bindings leaves the
    /// other untouched. Each element is deep-copied by CopyOneInputFromTo.
    /// </summary>
    public static void CopyInputFromTo(ref inputscript.oneInput[] _from, ref inputscript.oneInput[] _to)
    {
        _to = new inputscript.oneInput[_from.Length];
        for (int i = 0; i < _to.Length; i++)
        {
            inputscript.CopyOneInputFromTo(ref _from[i], ref _to[i]);
        }
    }

    /// <summary>
    /// Allocates a new oneInput and a key array of the same length, then copies each key into it.
    /// </summary>
    public static void CopyOneInputFromTo(ref inputscript.oneInput _from, ref inputscript.oneInput _to)
    {
        _to = new inputscript.oneInput();
        _to.keys = new inputscript.oneKey[_from.keys.Length];
        for (int i = 0; i < _to.keys.Length; i++)
        {
            inputscript.CopyOneKeyFromTo(ref _from.keys[i], ref _to.keys[i]);
        }
    }

    /// <summary>
    /// Copies only the public binding fields. The new key's private edge-tracking values and cached
    /// name start at defaults, so its first GetD or GetU compares against 0.
    /// </summary>
    public static void CopyOneKeyFromTo(ref inputscript.oneKey _from, ref inputscript.oneKey _to)
    {
        _to = new inputscript.oneKey();
        _to.actionName = _from.actionName;
        _to.axis = _from.axis;
        _to.inputAxis = _from.inputAxis;
        _to.invertAxis = _from.invertAxis;
        _to.joy = _from.joy;
        _to.joyaxis = _from.joyaxis;
        _to.key = _from.key;
    }

    /// <summary>
    /// Press edge for an action: true if any key bound to it reports a press on this call.
    /// </summary>
    public bool GetKeyDown(inputscript.IN _input)
    {
        return settingsscript.s.S.inputs[(int)_input].GetD();
    }

    public bool GetKeyUp(inputscript.IN _input)
    {
        // Release edge for an action, true if any bound key reports a release.
        return settingsscript.s.S.inputs[(int)_input].GetU();
    }

    public bool GetKey(inputscript.IN _input)
    {
        // Held state for an action, true if any bound key is held.
        return settingsscript.s.S.inputs[(int)_input].GetH();
    }

    /// <summary>
    /// Analog value for an action: the largest value among its bound keys, never below 0.
    /// </summary>
    public float GetAxis(inputscript.IN _input)
    {
        return settingsscript.s.S.inputs[(int)_input].GetF();
    }

    private void Awake()
    {
        // With several instances, the last one to wake becomes i.
        inputscript.i = this;
    }

    /// <summary>
    /// Clears all per-frame and driving state at once and makes the next Update skip reading, so
    /// that frame reports no input.
    /// </summary>
    public void PressedContinue()
    {
        ResetStuff();
        ResetDriveStuff();
        ResetDriveStuff2();
        disableOneFrame = true;
    }

    private void Update()
    {
        // Nothing is read or reset until the menu handler reports a start, so fields keep whatever
        // values they had.
        if (!menuhandler.isStarted())
        {
            return;
        }
        // The mouse-drive toggle is ignored while mainscript reports some input selected.
        if (!(mainscript.s.SomeInputSelected()))
        {
            if (GetKeyDown(IN.togglemousedrive))
            {
                mouseDriveToggle = !mouseDriveToggle;
            }
        }
        // mouseDrive is recomputed every frame, so leaving the car or Bleaning stops mouse driving
        // while the toggle itself stays on.
        if ((mainscript.s != null) && (mainscript.s.player != null))
        {
            mouseDrive = ((mouseDriveToggle && ((mainscript.s.player.Car != null) && !mainscript.s.player.Bleaning)));
        }
        else
        {
            mouseDrive = mouseDriveToggle;
        }

        // Everything is cleared before any reading. Each early return below therefore leaves the
        // remaining fields at zero or false rather than at last frame's values.
        ResetStuff();
        ResetDriveStuff();
        ResetDriveStuff2();
        // Skipped frame requested by PressedContinue: all reset fields stay cleared.
        if (disableOneFrame)
        {
            disableOneFrame = false;
        }
        else if (usingComputer)
        {
            // While usingComputer, only a left-click press is watched, and it ends computer use.
            // That click is not passed on as lmbDown this frame.
            if (GetKeyDown(IN.lmb))
            {
                usingComputer = false;
            }
        }
        else
        {
            // Read before any menu check. Example: with scrollSens 2, a scrollup value of 0.5 and
            // forward held, the result is 0.5*2+1 = 2.
            scrollOutside = (GetAxis(IN.scrollup) - GetAxis(IN.scrolldown)) * mainscript.s.scrollSens + GetAxis(IN.forward) - GetAxis(IN.back);

            // Read before the input and menu checks. In VR, when the full read is reached, the
            // right-hand button 2 overwrites these values.
            vrRecenter = GetKey(IN.vrrecenter);
            vrRecenterUp = GetKeyUp(IN.vrrecenter);
            vrRecenterDown = GetKeyDown(IN.vrrecenter);
            // With some input selected, voice chat is forced off and nothing else is read.
            if (mainscript.s.SomeInputSelected())
            {
                voiceChat = false;
                voiceChatUp = false;
                voiceChatDown = false;
                return;
            }
            voiceChat = GetKey(IN.voicechat);
            voiceChatUp = GetKeyUp(IN.voicechat);
            voiceChatDown = GetKeyDown(IN.voicechat);
            // With the networking menu focused, voice chat stays live, but look, movement and
            // every later input stay cleared.
            if (DorbeTix.networkingScript.MenuFocused())
            {
                return;
            }
            lookX = GetAxis(IN.lookright) - GetAxis(IN.lookleft);
            lookY = GetAxis(IN.lookup) - GetAxis(IN.lookdown);
            keylook = GetKey(IN.keylook);
            keylookUp = GetKeyUp(IN.keylook);
            keylookDown = GetKeyDown(IN.keylook);
            keyLooking = keylook;
            zoom = GetKey(IN.zoom);
            zoomUp = GetKeyUp(IN.zoom);
            zoomDown = GetKeyDown(IN.zoom);
            rmb = GetKey(IN.rmb);
            rmbUp = GetKeyUp(IN.rmb);
            rmbDown = GetKeyDown(IN.rmb);
            // These arrow flags use fixed input-manager names rather than rebindable actions.
            keyup = Input.GetButton("ArrowUp");
            keyupUp = Input.GetButtonUp("ArrowUp");
            keyupDown = Input.GetButtonDown("ArrowUp");
            keydown = Input.GetButton("ArrowDown");
            keydownUp = Input.GetButtonUp("ArrowDown");
            keydownDown = Input.GetButtonDown("ArrowDown");
            keyleft = Input.GetButton("ArrowLeft");
            keyleftUp = Input.GetButtonUp("ArrowLeft");
            keyleftDown = Input.GetButtonDown("ArrowLeft");
            keyright = Input.GetButton("ArrowRight");
            keyrightUp = Input.GetButtonUp("ArrowRight");
            keyrightDown = Input.GetButtonDown("ArrowRight");
            forward = GetAxis(IN.forward);
            backward = GetAxis(IN.back);
            left = GetAxis(IN.left);
            right = GetAxis(IN.right);
            run = GetKey(IN.run);
            runUp = GetKeyUp(IN.run);
            runDown = GetKeyDown(IN.run);
            duck = GetKey(IN.duck);
            duckUp = GetKeyUp(IN.duck);
            duckDown = GetKeyDown(IN.duck);
            jump = GetKey(IN.jump);
            jumpUp = GetKeyUp(IN.jump);
            jumpDown = GetKeyDown(IN.jump);
            // From here on, inputs are read only when no menu is open. Look, movement, run, duck,
            // jump, zoom and right mouse above still work while a menu is open.
            if (mainscript.s.SomeMenuOpen())
            {
                return;
            }
            // Unlike scrollOutside, this value excludes the movement keys.
            scroll = (GetAxis(IN.scrollup) - GetAxis(IN.scrolldown)) * mainscript.s.scrollSens;
            lmb = GetKey(IN.lmb);
            lmbUp = GetKeyUp(IN.lmb);
            lmbDown = GetKeyDown(IN.lmb);
            mmb = GetKey(IN.mmb);
            mmbUp = GetKeyUp(IN.mmb);
            mmbDown = GetKeyDown(IN.mmb);
            target = GetKey(IN.target);
            targetUp = GetKeyUp(IN.target);
            targetDown = GetKeyDown(IN.target);
            map = GetKey(IN.map);
            mapUp = GetKeyUp(IN.map);
            mapDown = GetKeyDown(IN.map);
            lean = GetKey(IN.looklean);
            leanUp = GetKeyUp(IN.looklean);
            leanDown = GetKeyDown(IN.looklean);
            push = GetKey(IN.push);
            pushUp = GetKeyUp(IN.push);
            pushDown = GetKeyDown(IN.push);
            use = GetKey(IN.use);
            useUp = GetKeyUp(IN.use);
            useDown = GetKeyDown(IN.use);
            pickup = GetKey(IN.pickup);
            pickupUp = GetKeyUp(IN.pickup);
            pickupDown = GetKeyDown(IN.pickup);
            mount = GetKey(IN.mountdismount);
            mountUp = GetKeyUp(IN.mountdismount);
            mountDown = GetKeyDown(IN.mountdismount);
            glue = GetKey(IN.glue);
            glueUp = GetKeyUp(IN.glue);
            glueDown = GetKeyDown(IN.glue);
            recenter = GetKey(IN.equiprecenter);
            recenterUp = GetKeyUp(IN.equiprecenter);
            recenterDown = GetKeyDown(IN.equiprecenter);
            burp = GetKey(IN.burpfart);
            burpUp = GetKeyUp(IN.burpfart);
            burpDown = GetKeyDown(IN.burpfart);
            piss = GetKey(IN.piss);
            pissUp = GetKeyUp(IN.piss);
            pissDown = GetKeyDown(IN.piss);
            reload = GetKey(IN.reload);
            reloadUp = GetKeyUp(IN.reload);
            reloadDown = GetKeyDown(IN.reload);

            sleep = GetKey(IN.sleep);
            sleepUp = GetKeyUp(IN.sleep);
            sleepDown = GetKeyDown(IN.sleep);
            i1 = GetKey(IN.inventory1);
            i1Up = GetKeyUp(IN.inventory1);
            i1Down = GetKeyDown(IN.inventory1);
            i2 = GetKey(IN.inventory2);
            i2Up = GetKeyUp(IN.inventory2);
            i2Down = GetKeyDown(IN.inventory2);
            i3 = GetKey(IN.inventory3);
            i3Up = GetKeyUp(IN.inventory3);
            i3Down = GetKeyDown(IN.inventory3);
            i4 = GetKey(IN.inventory4);
            i4Up = GetKeyUp(IN.inventory4);
            i4Down = GetKeyDown(IN.inventory4);
            point = GetKey(IN.pointrubwave);
            pointUp = GetKeyUp(IN.pointrubwave);
            pointDown = GetKeyDown(IN.pointrubwave);
            hum = GetKey(IN.hum);
            humUp = GetKeyUp(IN.hum);
            humDown = GetKeyDown(IN.hum);
            smoke = GetKey(IN.smoke);
            smokeUp = GetKeyUp(IN.smoke);
            smokeDown = GetKeyDown(IN.smoke);
            removesunglasses = GetKey(IN.removeSunglasses);
            removesunglassesUp = GetKeyUp(IN.removeSunglasses);
            removesunglassesDown = GetKeyDown(IN.removeSunglasses);
            hidehudDown = GetKeyDown(IN.hidehud);
            // Driving inputs are read only on this full path. When any menu is open, the outputs
            // stay cleared by ResetDriveStuff and ResetDriveStuff2.
            DriveStuff();
            DriveStuff2();
            // In VR, the controllers override several of the values read above.
            if (mainscript.IsVR())
            {
                // Use counts as held if button 1 on either hand is held.
                use = (vrHandsScript.s.RH.button1Hold || vrHandsScript.s.LH.button1Hold);
                useUp = (vrHandsScript.s.RH.button1Up || vrHandsScript.s.LH.button1Up);
                useDown = (vrHandsScript.s.RH.button1Down || vrHandsScript.s.LH.button1Down);
                // Holding use outside a car, or in a car where BCanLook is false, turns both
                // sticks into look input. The sticks are summed so either hand can look. Otherwise
                // the sticks move and drive.
                if ((mainscript.s.player != null) && (use && !((mainscript.s.player.Car != null) && mainscript.s.player.BCanLook)))
                {
                    lookX = vrHandsScript.s.RH.stick.x + vrHandsScript.s.LH.stick.x;
                    lookY = vrHandsScript.s.RH.stick.y + vrHandsScript.s.LH.stick.y;
                }
                else
                {
                    // Stick axes are split into one-sided amounts; for example, y = -0.6 gives
                    // forward 0 and backward 0.6.
                    this.forward = Mathf.Clamp(vrHandsScript.s.LH.stick.y, 0f, 1f);
                    this.backward = Mathf.Clamp(-vrHandsScript.s.LH.stick.y, 0f, 1f);
                    this.right = Mathf.Clamp(vrHandsScript.s.LH.stick.x, 0f, 1f);
                    this.left = Mathf.Clamp(-vrHandsScript.s.LH.stick.x, 0f, 1f);
                    // Right-stick look applies only outside a car; in a car the right stick steers
                    // instead.
                    if ((mainscript.s.player == null) || ((mainscript.s.player != null) && (mainscript.s.player.Car == null)))
                    {
                        lookX = vrHandsScript.s.RH.stick.x;
                        lookY = vrHandsScript.s.RH.stick.y;
                    }

                    // These overwrite the B values after DriveStuff has already combined them into
                    // steer, throttle and brake. They therefore reach the outputs through the next
                    // frame's DriveStuff, whose MoveTowards starts from them.
                    BGas = Mathf.Clamp(vrHandsScript.s.LH.stick.y, 0f, 1f);
                    BBrake = Mathf.Clamp(-vrHandsScript.s.LH.stick.y, 0f, 1f);
                    BSteer = vrHandsScript.s.RH.stick.x;
                }
                // Pushing the left stick past 0.9 of full deflection also sets run.
                if (vrHandsScript.s.LH.stick.magnitude > 0.9f)
                {
                    run = true;
                }
                // The right-stick click drives both the handbrake press and jump. The left-stick
                // click drives both ignition and the duck toggle.
                handbrakeBDown = vrHandsScript.s.RH.stickButtonDown;
                ignition = vrHandsScript.s.LH.stickButtonHold;
                ignitionDown = vrHandsScript.s.LH.stickButtonDown;
                ignitionUp = vrHandsScript.s.LH.stickButtonUp;
                vrRecenter = vrHandsScript.s.RH.button2Hold;
                vrRecenterUp = vrHandsScript.s.RH.button2Up;
                vrRecenterDown = vrHandsScript.s.RH.button2Down;
                // Duck edges are rebuilt from the toggle and fire only on the frame it changes.
                // The first click sets duckDown and duck; the second sets duckUp and clears duck.
                duckUp = false;
                duckDown = false;
                if (vrHandsScript.s.LH.stickButtonDown)
                {
                    vrDuckToggle = !vrDuckToggle;
                    if (vrDuckToggle)
                    {
                        duckDown = true;
                    }
                    else
                    {
                        duckUp = true;
                    }
                }
                duck = vrDuckToggle;
                jump = vrHandsScript.s.RH.stickButtonHold;
                jumpUp = vrHandsScript.s.RH.stickButtonUp;
                jumpDown = vrHandsScript.s.RH.stickButtonDown;
            }
        }
    }

    /// <summary>
    /// Clears the per-frame on-foot flags and axes. Fields not listed here, such as scrollOutside
    /// and the VR-recenter, voice-chat, arrow-key, mount, glue, hum, smoke and hidehud flags, keep
    /// their previous values until Update assigns them again.
    /// </summary>
    public void ResetStuff()
    {
        lookX = 0f;
        lookY = 0f;
        keylook = false;
        keylookUp = false;
        keylookDown = false;
        forward = 0f;
        backward = 0f;
        left = 0f;
        right = 0f;
        scroll = 0f;
        lmb = false;
        lmbUp = false;
        lmbDown = false;
        rmb = false;
        rmbUp = false;
        rmbDown = false;
        mmb = false;
        mmbUp = false;
        mmbDown = false;
        target = false;
        targetUp = false;
        targetDown = false;
        map = false;
        mapUp = false;
        mapDown = false;
        run = false;
        runUp = false;
        runDown = false;
        duck = false;
        duckUp = false;
        duckDown = false;
        jump = false;
        jumpUp = false;
        jumpDown = false;
        lean = false;
        leanUp = false;
        leanDown = false;
        push = false;
        pushUp = false;
        pushDown = false;
        use = false;
        useUp = false;
        useDown = false;
        pickup = false;
        pickupUp = false;
        pickupDown = false;
        recenter = false;
        recenterUp = false;
        recenterDown = false;
        burp = false;
        burpUp = false;
        burpDown = false;
        piss = false;
        pissUp = false;
        pissDown = false;
        reload = false;
        reloadUp = false;
        reloadDown = false;
        sleep = false;
        sleepUp = false;
        sleepDown = false;
        zoom = false;
        zoomUp = false;
        zoomDown = false;
        i1 = false;
        i1Up = false;
        i1Down = false;
        i2 = false;
        i2Up = false;
        i2Down = false;
        i3 = false;
        i3Up = false;
        i3Down = false;
        i4 = false;
        i4Up = false;
        i4Down = false;
        point = false;
        pointUp = false;
        pointDown = false;
        removesunglasses = false;
        removesunglassesUp = false;
        removesunglassesDown = false;
    }

    /// <summary>
    /// Builds the driving outputs from three sources: analog axes named in the settings, the steer
    /// and pedal bindings smoothed into the B values, and accumulated mouse motion. Each analog
    /// axis goes through inversion, a dead-zone remap, a sensitivity scale and a max cutoff, and is
    /// then added to the binding value and clamped.
    /// </summary>
    public void DriveStuff()
    {
        bclutch = GetKey(IN.clutch);
        // The centre offset is added before inversion, so inverting also negates the offset.
        float axisSteer = (Input.GetAxis(settingsscript.s.S.CSSteer) + settingsscript.s.S.CFSteerMiddle) * (settingsscript.s.S.CBinvertSteer ? -1f : 1f);
        float axisGas = Input.GetAxis(settingsscript.s.S.CSGas) * (settingsscript.s.S.CBinvertGas ? -1f : 1f);
        float axisBrake = Input.GetAxis(settingsscript.s.S.CSBrake) * (settingsscript.s.S.CBinvertBrake ? -1f : 1f);
        float axisClutch = Input.GetAxis(settingsscript.s.S.CSClutch) * (settingsscript.s.S.CBinvertClutch ? -1f : 1f);
        float axisHandBrake = Input.GetAxis(settingsscript.s.S.CSHandBrake) * (settingsscript.s.S.CBinvertHandBrake ? -1f : 1f);
        // Dead zone around the centre, remapped separately on each side so the full range is still
        // reached. With middle 0 and dead 0.1, a raw 0.05 gives 0, and 0.55 gives InverseLerp(0.1,
        // 1, 0.55) = 0.5, so 0.5.
        if (axisSteer > settingsscript.s.S.CFSteerMiddle)
        {
            axisSteer = Mathf.Lerp(settingsscript.s.S.CFSteerMiddle, 1f + settingsscript.s.S.CFSteerMiddle, Mathf.InverseLerp(settingsscript.s.S.CFSteerDead + settingsscript.s.S.CFSteerMiddle, 1f + settingsscript.s.S.CFSteerMiddle, axisSteer));
        }
        else
        {
            axisSteer = Mathf.Lerp(settingsscript.s.S.CFSteerMiddle, -1f + settingsscript.s.S.CFSteerMiddle, Mathf.InverseLerp(-settingsscript.s.S.CFSteerDead + settingsscript.s.S.CFSteerMiddle, -1f + settingsscript.s.S.CFSteerMiddle, axisSteer));
        }
        // Distance from centre is taken before clamping and sensitivity, so the CFSteerMax check
        // below works on the dead-zoned wheel position.
        float steerFromMiddle = axisSteer - settingsscript.s.S.CFSteerMiddle;
        axisSteer = Mathf.Clamp(axisSteer, -1f, 1f);
        // Pedals rest at -1 and press toward 1, with the dead zone at the resting end. With dead
        // 0.2, a raw -0.9 stays at -1, and a raw 0.1 becomes Lerp(-1, 1, 0.9/1.8) = 0.
        axisGas = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(settingsscript.s.S.CFGasDead - 1f, 1f, axisGas));
        axisBrake = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(settingsscript.s.S.CFBrakeDead - 1f, 1f, axisBrake));
        axisClutch = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(settingsscript.s.S.CFClutchDead - 1f, 1f, axisClutch));
        axisHandBrake = Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(settingsscript.s.S.CFHandBrakeDead - 1f, 1f, axisHandBrake));
        // Pre-sensitivity values, kept for the max cutoffs below.
        float rawGas = axisGas;
        float rawBrake = axisBrake;
        float rawClutch = axisClutch;
        float rawHandBrake = axisHandBrake;
        axisSteer *= settingsscript.s.S.CFSteerSens;
        // Sensitivity scales the distance from the resting -1. With sensitivity 1.5, a
        // half-pressed 0 becomes 0.5; results above 1 are clamped when combined later.
        axisGas = (axisGas + 1f) * settingsscript.s.S.CFGasSens - 1f;
        axisBrake = (axisBrake + 1f) * settingsscript.s.S.CFBrakeSens - 1f;
        axisClutch = (axisClutch + 1f) * settingsscript.s.S.CFClutchSens - 1f;
        axisHandBrake = (axisHandBrake + 1f) * settingsscript.s.S.CFHandBrakeSens - 1f;
        // Past the max thresholds the output is forced to full. For example, with CFSteerMax 0.8,
        // any wheel position more than 0.8 from centre steers fully.
        if (steerFromMiddle > settingsscript.s.S.CFSteerMax)
        {
            axisSteer = 1f;
        }
        else if (steerFromMiddle < -settingsscript.s.S.CFSteerMax)
        {
            axisSteer = -1f;
        }
        if (rawGas > settingsscript.s.S.CFGasMax)
        {
            axisGas = 1f;
        }
        if (rawBrake > settingsscript.s.S.CFBrakeMax)
        {
            axisBrake = 1f;
        }
        if (rawClutch > settingsscript.s.S.CFClutchMax)
        {
            axisClutch = 1f;
        }
        if (rawHandBrake > settingsscript.s.S.CFHandBrakeMax)
        {
            axisHandBrake = 1f;
        }
        // Writes the processed axes to the menu texts with two decimals, for example "Steer:
        // 0.50".
        if (mainscript.s != null)
        {
            mainscript.s.menu.TSteer.text = string.Format("Steer: {0:0.00}", axisSteer);
            mainscript.s.menu.TThrottle.text = string.Format("Throttle: {0:0.00}", axisGas);
            mainscript.s.menu.TBrake.text = string.Format("Brake: {0:0.00}", axisBrake);
            mainscript.s.menu.TClutch.text = string.Format("Clutch: {0:0.00}", axisClutch);
            mainscript.s.menu.THandBrake.text = string.Format("HandBrake: {0:0.00}", axisHandBrake);
        }
        // Steer right minus steer left, so holding both gives 0.
        BTSteer = GetAxis(IN.steerright) - GetAxis(IN.steerleft);
        BTGas = GetAxis(IN.gas);
        BTBrake = GetAxis(IN.brake);
        BTClutch = GetAxis(IN.clutch);
        // An exact 0 or ±1 ramps BSteer at FKeySteerSens per second, scaled by the car's
        // keySteerSensMultiplier when that is nonzero; with sensitivity 2, full lock takes 0.5 s.
        // Any in-between value is taken directly.
        if (BTSteer == 0f || BTSteer == 1f || BTSteer == -1f)
        {
            if (mainscript.s != null && mainscript.s.player != null
                && mainscript.s.player.Car != null
                && mainscript.s.player.Car.keySteerSensMultiplier != 0f)
            {
                this.BSteer = Mathf.MoveTowards(this.BSteer, this.BTSteer, Time.deltaTime * settingsscript.s.S.FKeySteerSens * mainscript.s.player.Car.keySteerSensMultiplier);
            }
            else this.BSteer = Mathf.MoveTowards(this.BSteer, this.BTSteer, Time.deltaTime * settingsscript.s.S.FKeySteerSens);
        }
        else
        {
            this.BSteer = this.BTSteer;
        }

        // Pedal bindings at exactly 0 or 1 ramp at 5 per second, so going from 0 to 1 takes 0.2 s.
        // In-between values pass straight through.
        if (BTGas == 0f || BTGas == 1f)
        {
            this.BGas = Mathf.MoveTowards(this.BGas, this.BTGas, Time.deltaTime * 5f);
        }
        else
        {
            this.BGas = this.BTGas;
        }
        if (BTBrake == 0f || BTBrake == 1f)
        {
            this.BBrake = Mathf.MoveTowards(this.BBrake, this.BTBrake, Time.deltaTime * 5f);
        }
        else
        {
            this.BBrake = this.BTBrake;
        }
        if (BTClutch == 0f || BTClutch == 1f)
        {
            this.BClutch = Mathf.MoveTowards(this.BClutch, this.BTClutch, Time.deltaTime * 5f);
        }
        else
        {
            this.BClutch = this.BTClutch;
        }
        // With the analog source enabled, both sources are added and clamped. With it disabled,
        // only the binding value counts.
        if (settingsscript.s.S.CBenableSteer)
        {
            steer = Mathf.Clamp(axisSteer + this.BSteer, -1f, 1f);
        }
        else
        {
            steer = this.BSteer;
        }
        if (settingsscript.s.S.CBenableGas)
        {
            // InverseLerp maps the -1..1 pedal to 0..1 before the binding value is added.
            throttle = Mathf.Clamp(Mathf.InverseLerp(-1f, 1f, axisGas) + this.BGas, 0f, 1f);
        }
        else
        {
            throttle = this.BGas;
        }
        if (settingsscript.s.S.CBenableClutch)
        {
            clutch = Mathf.Clamp(Mathf.InverseLerp(-1f, 1f, axisClutch) + this.BClutch, 0f, 1f);
        }
        else
        {
            clutch = this.BClutch;
        }
        if (settingsscript.s.S.CBenableBrake)
        {
            brake = Mathf.Clamp(Mathf.InverseLerp(-1f, 1f, axisBrake) + this.BBrake, 0f, 1f);
        }
        else
        {
            brake = this.BBrake;
        }
        // Handbrake has only the analog source. When it is disabled, handbrake keeps the 0 set by
        // ResetDriveStuff.
        if (settingsscript.s.S.CBenableHandBrake)
        {
            handbrake = Mathf.Clamp(Mathf.InverseLerp(-1f, 1f, axisHandBrake), 0f, 1f);
        }
        handbrakeBDown = GetKeyDown(IN.handbrake);
        if (settingsscript.s.S.BAutoShift)
        {
            grDown = false;
            gnDown = false;
            g1Down = false;
            g2Down = false;
            g3Down = false;
            g4Down = false;
            g5Down = false;
            g6Down = false;
            upshiftDown = false;
            downshiftDown = false;
        }
        else
        {
            // With an H shifter, gears follow held bindings and neutral is reported whenever none
            // is held. Otherwise gears are press edges and neutral has its own binding.
            if (settingsscript.s.S.CBHShifter)
            {
                this.grDown = GetKey(IN.gearr);
                this.g1Down = GetKey(IN.gear1);
                this.g2Down = GetKey(IN.gear2);
                this.g3Down = GetKey(IN.gear3);
                this.g4Down = GetKey(IN.gear4);
                this.g5Down = GetKey(IN.gear5);
                this.g6Down = GetKey(IN.gear6);
                this.gnDown = (!this.grDown && !this.g1Down && !this.g2Down && !this.g3Down && !this.g4Down && !this.g5Down && !this.g6Down);
            }
            else
            {
                this.grDown = GetKeyDown(IN.gearr);
                this.gnDown = GetKeyDown(IN.gearn);
                this.g1Down = GetKeyDown(IN.gear1);
                this.g2Down = GetKeyDown(IN.gear2);
                this.g3Down = GetKeyDown(IN.gear3);
                this.g4Down = GetKeyDown(IN.gear4);
                this.g5Down = GetKeyDown(IN.gear5);
                this.g6Down = GetKeyDown(IN.gear6);
            }
            this.upshiftDown = GetKeyDown(IN.shiftup);
            this.downshiftDown = GetKeyDown(IN.shiftdown);
        }
        // Mouse drive accumulates motion rather than reading position. Each frame adds Mouse X *
        // 0.003125 * FMouseDriveSensX to the steer; a delta of 8 at sensitivity 1 adds 0.025.
        // Motion counts only while the cursor is locked, but the held values keep adding to the
        // outputs.
        if (mouseDrive)
        {
            if (mainscript.s.crsrLocked)
            {
                currentMouseSteer = Mathf.Clamp(currentMouseSteer + Input.GetAxis("Mouse X") * 0.0125f * 0.25f * settingsscript.s.S.FMouseDriveSensX, -1, 1);
                currentMouseGas = Mathf.Clamp(currentMouseGas + Input.GetAxis("Mouse Y") * 0.0125f * settingsscript.s.S.FMouseDriveSensY, -1, 1);
            }
            this.steer = Mathf.Clamp(this.steer + currentMouseSteer, -1, 1);
            // Positive accumulated gas adds throttle, and negative gas adds brake.
            this.throttle = Mathf.Clamp(this.throttle + Mathf.Clamp(currentMouseGas, 0, 1), 0f, 1f);
            this.brake = Mathf.Clamp(this.brake + Mathf.Clamp(-currentMouseGas, 0, 1), 0f, 1f);
        }
        else
        {
            // The accumulators clear only when the toggle is off. With the toggle on but
            // mouseDrive false, for example outside a car, they keep their values.
            if (!mouseDriveToggle)
            {
                currentMouseSteer = 0;
                currentMouseGas = 0;
            }
        }
    }

    /// <summary>
    /// Zeroes the driving outputs and gear flags. The B values and mouse accumulators are left
    /// alone and carry over to the next frame.
    /// </summary>
    public void ResetDriveStuff()
    {
        steer = 0f;
        throttle = 0f;
        clutch = 0f;
        brake = 0f;
        handbrake = 0f;
        handbrakeBDown = false;
        grDown = false;
        gnDown = false;
        g1Down = false;
        g2Down = false;
        g3Down = false;
        g4Down = false;
        g5Down = false;
        g6Down = false;
        upshiftDown = false;
        downshiftDown = false;
    }

    /// <summary>
    /// Reads vehicle controls that are not smoothed or combined.
    /// </summary>
    public void DriveStuff2()
    {
        cam = GetKey(IN.camera);
        camUp = GetKeyUp(IN.camera);
        camDown = GetKeyDown(IN.camera);
        ignition = GetKey(IN.ignition);
        ignitionUp = GetKeyUp(IN.ignition);
        ignitionDown = GetKeyDown(IN.ignition);
        horn = GetKey(IN.horn);
        lights = GetKey(IN.lights);
        lightsUp = GetKeyUp(IN.lights);
        lightsDown = GetKeyDown(IN.lights);
    }

    /// <summary>
    /// Clears the flags set by DriveStuff2, plus bclutch from DriveStuff.
    /// </summary>
    public void ResetDriveStuff2()
    {
        bclutch = false;
        cam = false;
        camUp = false;
        camDown = false;
        ignition = false;
        ignitionUp = false;
        ignitionDown = false;
        horn = false;
        lights = false;
        lightsUp = false;
        lightsDown = false;
    }

    public static int maxJoy = 16;
    public static int maxAxis = 28;
    public static float axisMove = 0.25f;
    public static string[] mouseAxiss = new string[]{"Mouse X","Mouse Y","Mouse ScrollWheel"};



    /// <summary>
    /// One binding: either a KeyCode, or a named input axis with an optional joystick number and
    /// inversion. The public fields form the binding, and the private ones hold per-call edge
    /// tracking.
    /// </summary>
    [Serializable]
    public class oneKey
    {
        /// <summary>
        /// Display text for the binding. Keys show their KeyCode name; the wheel and mouse buttons
        /// are replaced by text from ls.l.g.
        /// </summary>
        public string GetName()
        {
            if (IsNone()) return "None";
            if (axis)
            {
                // joy -1 marks a non-joystick axis such as the mouse. Otherwise the result reads
                // like "Joy 2 -Axis 5" for joy 2, axis 5, inverted.
                if (joy == -1)
                {
                    s = inputAxis;
                    if (s == "Mouse ScrollWheel") 
                        s = ls.l.g(ls.w.scroll);
                    s = (invertAxis ? "-" : "") +s;
                }
                else
                    s = "Joy " + joy.ToString() + (invertAxis ? " -" : " ") + "Axis " + joyaxis.ToString();

                return s;
            }
            s = key.ToString();

            if (s == "Mouse0") s = ls.l.g(ls.w.lmb);
            else
            if (s == "Mouse1") s = ls.l.g(ls.w.rmb);
            else
            if (s == "Mouse2") s = ls.l.g(ls.w.mmb);

            return s;
        }

        /// <summary>
        /// Resets to no binding. inputAxis and actionName are not touched, but every reader checks
        /// axis first.
        /// </summary>
        public void UnSet()
        {
            axis = false;
            invertAxis = false;
            key = KeyCode.None;
            joy = -1;
            joyaxis = -1;
        }

        public void Set(KeyCode _key)
        {
            UnSet();
            key = _key;
        }

        /// <summary>
        /// Builds the axis name as joy_axis, so 1 and 3 give "1_3". joy and joyaxis are assigned
        /// after the string Set because its UnSet resets them to -1.
        /// </summary>
        public void Set(int _joy, int _axis, bool _invertAxis)
        {
            Set(_joy.ToString() + "_" + _axis.ToString(), _invertAxis);
            joy = _joy;
            joyaxis = _axis;
        }

        public void Set(string _axisName, bool _invertAxis)
        {
            UnSet();
            this.axis = true;
            this.inputAxis = _axisName;
            this.invertAxis = _invertAxis;
        }

        /// <summary>
        /// Any axis binding counts as set.
        /// </summary>
        public bool IsNone()
        {
            return !axis && key == KeyCode.None;
        }

        /// <summary>
        /// For axes, a press is a rise through 0.25: below it on the previous call, at or above it
        /// now. Readings of 0.1 then 0.3 give true once. The previous value updates on each call,
        /// so a second call in the same frame returns false.
        /// </summary>
        public bool GetD()
        {
            if (axis)
            {
                if (invertAxis)
                {
                    fd = -Input.GetAxis(inputAxis);
                }
                else
                {
                    fd = Input.GetAxis(inputAxis);
                }
                d = lastFd < 0.25f && fd >= 0.25f;
                lastFd = fd;
                return d;
            }
            else
            {
                return Input.GetKeyDown(key);
            }
        }
        /// <summary>
        /// Release mirrors GetD: at or above 0.25 on the previous call, below it now. Its history
        /// is separate from GetD's.
        /// </summary>
        public bool GetU()
        {
            if (axis)
            {
                if (invertAxis)
                {
                    fu = -Input.GetAxis(inputAxis);
                }
                else
                {
                    fu = Input.GetAxis(inputAxis);
                }
                u = lastFu >= 0.25f && fu < 0.25f;
                lastFu = fu;
                return u;
            }
            else
            {
                return Input.GetKeyUp(key);
            }
        }
        /// <summary>
        /// An axis counts as held when it is at least 0.25 past zero in the bound direction. Mouse
        /// X and Y bindings report false during mouse drive, so mouse motion only steers.
        /// </summary>
        public bool GetH()
        {
            if (axis)
            {
                if (inputscript.i.mouseDrive)
                {
                    if (inputAxis == "Mouse X" || inputAxis == "Mouse Y")
                        return false;
                }
                if (invertAxis)
                {
                    return Input.GetAxis(inputAxis) <= -0.25f;
                }
                else
                {
                    return Input.GetAxis(inputAxis) >= 0.25f;
                }
            }

            return Input.GetKey(key);
        }


        /// <summary>
        /// Analog value of the binding, never negative.
        /// </summary>
        public float GetF()
        {
            if (axis)
            {
                if (inputscript.i.mouseDrive)
                {
                    if (inputAxis == "Mouse X" || inputAxis == "Mouse Y")
                        return 0f;
                }
                float f = Input.GetAxis(inputAxis);
                f = (invertAxis ? -f : f);
                // Any upward wheel movement returns the fixed scrollWheelMultiplier whatever its
                // size, and downward movement returns 0. A downward binding therefore needs the
                // inverted flag.
                if (inputAxis == "Mouse ScrollWheel")
                {
                    if(f>0f)
                        return mainscript.s.scrollWheelMultiplier;
                    return 0f;
                }
                else
                if(inputAxis == "Mouse X" || inputAxis == "Mouse Y")
                {
                    if (f < 0f)
                        return 0f;
                    return f;
                }
                return Mathf.Clamp(f, 0f, 1f);
            }
            else
            {
                // Held scroll keys give the frame time instead of 1, so key scrolling advances at
                // a steady rate per second (about 0.0167 per frame at 60 fps). Unscaled time keeps
                // it moving when timeScale is 0.
                if (actionName == (int)IN.scrollup || actionName == (int)IN.scrolldown)
                {
                    return (Input.GetKey(key) ? 1f : 0f)* (Time.timeScale == 0f ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                if (Input.GetKey(key))
                    return 1f;
                return 0f;
            }
        }


        /// <summary>
        /// IN value of the action this key belongs to, compared in GetF to treat the scroll keys
        /// specially.
        /// </summary>
        public int actionName;

        string s;
        public bool axis;
        /// <summary>
        /// -1 when the axis is not a joystick axis.
        /// </summary>
        public int joy;
        public int joyaxis;
        public string inputAxis;
        public bool invertAxis;
        public KeyCode key;
        /// <summary>
        /// Last readings for edge detection, kept separately for presses and releases.
        /// </summary>
        float fd;
        float fu;
        float lastFd;
        float lastFu;

        bool d;
        bool u;
    }

    /// <summary>
    /// All bindings for one action; the action counts as active when any of its keys is.
    /// </summary>
    [Serializable]
    public class oneInput
    {
        /// <summary>
        /// Stops at the first key that reports a release, so later keys' edge tracking is not
        /// updated on that call. GetD behaves the same way.
        /// </summary>
        public bool GetU()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].GetU()) 
                    return true;
            }
            return false;
        }

        public bool GetD()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].GetD())
                    return true;
            }
            return false;
        }

        public bool GetH()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].GetH())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the largest value; a key at 1 and a stick at 0.4 give 1.
        /// </summary>
        public float GetF()
        {
            f = 0f;
            for (int i = 0; i < keys.Length; i++)
            {
                f = Mathf.Max(f, keys[i].GetF());
            }
            return f<0f? 0f :f;
        }

        public bool IsNone()
        {
            bool r = true;
            for (int i = 0; i < keys.Length; i++)
            {
                if (!keys[i].IsNone())
                {
                    r = false;
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// Shows only the first key that is set.
        /// </summary>
        public string GetName()
        {
            if (IsNone())
                return "None";
            for (int i = 0; i < keys.Length; i++)
            {
                if(!keys[i].IsNone())
                    return keys[i].GetName();
            }
            return "None";
        }
        /// <summary>
        /// _i must be a valid index into keys.
        /// </summary>
        public string GetName(int _i)
        {
            return keys[_i].GetName();
        }
        public inputscript.oneKey[] keys;
        float f;
    }

    /// <summary>
    /// Each value is also the index into the settings input array and the value stored in
    /// oneKey.actionName.
    /// </summary>
    public enum IN
    {
        forward,
        back,
        left,
        right,
        lookup,
        lookdown,
        lookleft,
        lookright,
        lmb,
        rmb,
        mmb,
        run,
        jump,
        duck,
        use,
        pickup,
        reload,
        mountdismount,
        push,
        equiprecenter,
        looklean,
        piss,
        burpfart,
        target,
        map,
        glue,
        sleep,
        pointrubwave,
        hum,
        smoke,
        removeSunglasses,
        inventory1,
        inventory2,
        inventory3,
        inventory4,
        scrollup,
        scrolldown,
        camera,
        zoom,
        hidehud,
        smalldropcam,
        screenshot3D,
        screenshot360,
        camera360,
        vrrecenter,
        multiplayerchat,
        voicechat,
        keylook,
        togglemousedrive,
        gas,
        brake,
        steerleft,
        steerright,
        clutch,
        handbrake,
        shiftup,
        shiftdown,
        gearr,
        gearn,
        gear1,
        gear2,
        gear3,
        gear4,
        gear5,
        gear6,
        ignition,
        horn,
        lights
    }
}
