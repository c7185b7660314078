/*
 * Keeps the game's UI words in one table indexed by the enum w, and fills it either from built-in
 * English defaults or from a text file in the languages folder. It then writes the table onto
 * registered labels and dropdowns. FStart builds the default table, scans the folder into parallel
 * name and path lists that also fill the dropdown, and restores the language name stored in
 * PlayerPrefs. In a language file the first line is the display name, and each later line replaces
 * the default at the matching enum ordinal; blank or missing lines keep the English text.
 * SelectedLanguage reacts to the dropdown, reloads only when the index changes, refreshes every
 * label and stores the chosen name, while g returns single words by enum value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.Text;
using System.IO;
using TMPro;

/// <summary>
/// ww is null until LoadDefaultLanguage or LoadSelectedLanguage has run, so g and UpdLanguage
/// depend on FStart having completed first.
/// </summary>
public class ls : MonoBehaviour
{
    /// <summary>
    /// Option indices of this dropdown match languageNames and languagePaths one to one; FStart
    /// sets its value from the saved name and SelectedLanguage reads it back.
    /// </summary>
    public TMP_Dropdown menu;
    /// <summary>
    /// Assigned inside FStart after the default table is built, and null before that.
    /// </summary>
    public static ls l;
    /// <summary>
    /// Active word table with one string per enum ordinal; every load assigns a new array instead
    /// of editing the old one in place.
    /// </summary>
    public string[] ww;
    /// <summary>
    /// Built-in English words sized by wordCount and indexed by (int)w; slots that FillDefWW never
    /// assigns stay null.
    /// </summary>
    public string[] defww;
    /// <summary>
    /// Makes a second FStart call return at once, so defaults, lists and the loaded language are
    /// not rebuilt.
    /// </summary>
    bool started;
    /// <summary>
    /// Display names taken from the first line of each language file, with "English" fixed at index
    /// 0.
    /// </summary>
    public List<string> languageNames;
    /// <summary>
    /// File paths parallel to languageNames; entry 0 belongs to the built-in table and is never
    /// opened, because index 0 and the name "English" both route to LoadDefaultLanguage.
    /// </summary>
    public List<string> languagePaths;
    /// <summary>
    /// Languages folder from pathscript.languagePath(), read again on every ScanLanguages call.
    /// </summary>
    public string path;
    /// <summary>
    /// True when the folder already existed or was just created; when false, the name and path
    /// lists are left as they were.
    /// </summary>
    public bool canReadLanguages;
    /// <summary>
    /// Labels rewritten by UpdLanguage through their text member; each one picks its word by W or w
    /// and can append addstring.
    /// </summary>
    public List<languagetext> texts = new List<languagetext>();
    /// <summary>
    /// Handled like texts, except that the word is written through the tmp member.
    /// </summary>
    public List<languagetext> tmps = new List<languagetext>();
    /// <summary>
    /// Dropdowns whose Upd is called on each UpdLanguage, so their option texts can follow the
    /// language.
    /// </summary>
    public List<dropdownsetting> dropdowns = new List<dropdownsetting>();
    /// <summary>
    /// Length of defww and ww. Every ordinal that FillDefWW assigns must be below it, or that
    /// assignment throws IndexOutOfRangeException; an ordinal at or above it makes g return
    /// "error!".
    /// </summary>
    const int wordCount = 457;

    /// <summary>
    /// Member order is the file format: ordinal n is read from line n + 2 of a language file, after
    /// the name line. Inserting or reordering members therefore shifts every existing translation,
    /// while appending at the end keeps older files aligned.
    /// </summary>
    public enum w
    {
        /// <summary>
        /// Ordinal 0, read from the second line of a file; UpdLanguage can reach it only through w,
        /// never through W.
        /// </summary>
        mcontinue,
        mstart,
        mseed,
        mload,
        msave,
        mdelete,
        msettings,
        mexit,
        mdiscord,
        mwinter,
        mpeaceful,
        mautoclutch,
        mautoshift,
        mdistancedriven,
        mcopy,
        mkm,
        mpage,
        mcount,
        mback,
        m3dscreenshot,
        mname,
        mdate,
        mdriven,
        mversion,
        moverwritesave,
        mloadsave,
        mdeletesave,
        mloadlastsave,
        mloadlast,
        myes,
        mno,
        mrandom,
        mRESET,
        mreset,
        mresetall,
        mresetpath,

        mplayer,
        mcustomradio,
        msteeringwheel,
        msound,
        fpslimit,
        drawdistancemirror,
        drawdistance,
        terraintilesize,
        crosshairscale,
        mousesensitivity,
        horizontalx,
        verticaly,
        scrollwheelsensitivity,
        objectmovesensitivity,
        objectrotatesensitivity,
        fieldofviewonfoot,
        fieldofviewincar,
        keyboardlooksensitivity,
        swinvert,
        swassign,
        swenable,
        swdead,
        swsens,
        swmax,
        swshowvaluesingame,
        swhshifter,
        swsteer,
        swthrottle,
        swbrake,
        swclutch,
        swhandbrake,
        swchangeshiftgearshere,
        swmiddle,
        affectsFPS,
        Vsync,
        postprocessing,
        depthoffield,
        heathaze,
        reflections,
        distantterrain,
        fog,
        shadows,
        mirrors,
        grass,
        smoke,
        anitialiasing,
        anisotropicfiltering,
        pertexture,
        forcedon,
        sepia,
        grayscale,
        c64colorpalette,

        playermodel,
        playermodelDisableInFps,
        walkheadbob,
        driveheadbob,
        autosave,
        disableincar,
        autocontinue,
        controlshelp,
        crosshair,
        oldcrosshair,
        oldheathaze,
        showFPS,
        dropcamdisplay,

        plhair,
        pleyebrows,
        plmustache,
        pleyes,
        plshirt,
        plpants,
        plshoes,
        plskin,

        hsaveload,
        hmainmenu,
        hcancel,
        xwaitingforanswer,
        haskexit,
        onlyfrommainmenu,
        loadingtext,

        pickup,
        detach,
        use,
        push,
        pushadnsteer,
        attach,
        mount,
        turnon,
        turnoff,
        openclose,
        water,
        gas,
        oil,
        blood,
        diesel,
        alcohol,
        turnonoff,
        open,
        close,
        smoothopenclose,
        dismount,
        sit,
        connect,
        disconnect,
        drink,
        fill,
        getoutstand,
        focus,
        fire,
        lmb,
        mouse,
        f,
        e,
        drive,
        r,
        scrollupdown,
        reload,
        stickin,
        full,
        empty,
        percent,
        liter,
        turn,
        tab,
        equip,
        v,
        sleep,
        fallingasleep,
        cantsleepyet,
        breakbarrel,
        oiltank,
        coolant,
        fueltank,
        adjustmirror,
        tune,
        volumeplusminus,
        bussign,
        lights,
        ignition,
        stand,
        rmb,
        mmb,
        scroll,
        rotate,
        move,
        vrrecenter,

        g,
        autosaving,
        drinking,
        wash,
        scrub,
        dust,
        squeeze,
        paint,
        crank,
        attack,
        i,
        space,
        reverse,
        ctrl,
        neutral,
        n,
        shiftgear,
        lean,
        leanupdown,
        q,
        l,
        upshift,
        downshift,
        accelerate,
        uparrow,
        downarrow,
        w,
        a,
        s,
        d,
        szamok,
        forward,
        backward,
        left,
        right,
        jump,
        run,
        crouch,
        smoothcrouch,
        inventory,
        burp,
        fart,
        piss,
        look,
        zoom,
        hidehud,
        smalldropcam,
        screenshot360,
        camera360,
        /// <summary>
        /// Several members on one line still take consecutive ordinals, in the order written.
        /// </summary>
        shift,b,p,holdq,z,y,backspace,f4,f5,f6,f7,horn,
        resetlean,
        camera, dropcamera, keyboardlook, h, c, holdc, x, onfoot, incar,
        xlobbies, xlobby, xchat, xesc, xrefresh,
        xdisconnect, xjoin, xpassword, xwrongpasswordortimeout, xok, xsend, xlobbyname, xlobbytype,
        xmaxplayers, xplayersspawn, xatstart, xnearhost, xcreate, xpublic, xfriendsonly, xinviteonly,
        xsize, xnotification, xautoshow,xautohide,xshownames, xvoicechat,xvoicepushtotalk,xvoicetoggle,xvoicecontinous,
        xsuccesjoinedlobby,xcouldntjoinlobby,xcreatedlobby,xcouldntcreatelobby,xsomeonejoined,xsomeoneleft,
        xping,xms,xleftlobby,xerror,xsettolobbyowner,xspawn,xtypemessagehere,
        resetTrip,setDirection,adjustTime,desert,
        rubwave,alt,

        cantSave, whileSleeping, whileSitting, OrSleeping, OrSittingHere, dontsleep, dontsit, andsit,andsleep,keeptrying, saved,
        coilup,drain,unload,opencylinder,puton,capslock,takeoffaccessories,
        sunglasseseffects,mixed,biome,eat,eatsmoke,hum,takeone,
        survivalmode,alwaysshowhp,alwaysshowfood,alwaysshowwater,alwaysshowpiss,alwaysshowshit,
        graphics,controls,misc,hz,resolution,screen,
        exclusivefullscreen,fullscreenwindow,maximizedwindow,windowed,multiply,fullscreenmode,mmeter,degreesymbol,
        enabled,disabled,none,lut,volume,fm,am,changeamfm,
        keysteersens,mousesteersens,mousegassens,
        controls_forward, controls_back, controls_left, controls_right,
        controls_lookup, controls_lookdown, controls_lookleft, controls_lookright,
        controls_lmb, controls_rmb, controls_mmb,
        controls_run, controls_jump, controls_duck,
        controls_use, controls_pickup, controls_reload, controls_mountdismount, controls_push,
        controls_equiprecenter, controls_looklean,
        controls_piss, controls_burpfart,
        controls_target, controls_map, controls_glue, controls_sleep,
        controls_pointrubwave, controls_hum, controls_smoke, controls_removeSunglasses,
        controls_inventory1, controls_inventory2, controls_inventory3, controls_inventory4,
        controls_scrollup, controls_scrolldown,
        controls_camera, controls_zoom, controls_hidehud, controls_smalldropcam, controls_screenshot3D, controls_screenshot360, controls_camera360,
        controls_vrrecenter, controls_multiplayerchat, controls_voicechat, controls_keylook, controls_togglemousedrive,
        controls_gas, controls_brake, controls_steerleft, controls_steerright, controls_clutch, controls_handbrake,
        controls_shiftup, controls_shiftdown,
        controls_gearr, controls_gearn, controls_gear1, controls_gear2, controls_gear3, controls_gear4, controls_gear5, controls_gear6,
        controls_ignition, controls_horn, controls_lights,
        resetcontrols, forceManualAutoShift, character, pleyelashes, physLock, physLockGloveRacks, physLockTrunk, physLockPassenger, multiplayer, turnSwitch, cloudshadow,
        renderingpath, forwardrenderingpath, deferredrenderingpath,
        stereo3d, anaglyph, sbsLR, sbsRL, depthR,
        skyobjs,reduceddebris,
        togglecollision, on, off, toggleattachmode, origin, closestPoint,
        devmode,vr,disablevr,
        mapname
    };

    /// <summary>
    /// Order matters here: defww must exist before any load copies from it, and ScanLanguages must
    /// fill languageNames and the dropdown before the saved name is matched. Example: saved
    /// "Deutsch" found at index 2 sets menu.value to 2 and loads languagePaths[2]. An unknown name,
    /// or any exception including an unreadable file, ends in LoadDefaultLanguage.
    /// </summary>
    public void FStart()
    {
        if (started) return;
        Debug.Log("CLOG ls.FStart()");
        // Filled before anything else because both load paths fall back to defww entries.
        FillDefWW();
        started = true;
        // Publishing the instance before the load lets code reached from the loading path find
        // ls.l.
        l = this;
        ScanLanguages();
        try {
            // The stored value is a display name, not an index, so it still matches after files
            // are added to or removed from the folder.
            string s_ = PlayerPrefs.GetString("SelectedLanguage");
            if (s_ != null) {
                // "English" is checked before the list lookup, so a file whose first line is also
                // "English" never replaces the built-in table at startup.
                if (s_ == "English") {
                    Debug.Log("CLOG loading default language (this was selected)");
                    LoadDefaultLanguage();
                }
                else if (languageNames.Contains(s_)) {
                    Debug.Log("CLOG loaded language name: " + s_);
                    // The dropdown index equals the position in languagePaths, so the same number
                    // selects both the shown option and the file.
                    menu.value = languageNames.IndexOf(s_);
                    LoadSelectedLanguage(languagePaths[menu.value]);
                }
                else {
                    Debug.Log("CLOG loading default language (not selected)");
                    LoadDefaultLanguage();
                }
            }
            else {
                Debug.Log("CLOG loading default language (saved=null)");
                LoadDefaultLanguage();
            }
        }
        catch {
            Debug.Log("CLOG loading default language (because of some error)");
            LoadDefaultLanguage();
        }
    }
    /// <summary>
    /// Creates the folder when it is missing, then rebuilds both lists from scratch and refills the
    /// dropdown. Because the lists are rebuilt rather than extended, a rescan does not duplicate
    /// entries.
    /// </summary>
    public void ScanLanguages()
    {
        path = pathscript.languagePath();
        if (!Directory.Exists(path)) {
            Debug.Log("CLOG Languages Folder Doesn't Exists, Trying To Create");
            try {
                // CreateDirectory throws on failure, for example without write permission, which
                // is caught below and turns reading off.
                Directory.CreateDirectory(path);
                Debug.Log("CLOG Languages Folder Created: " + path);
                canReadLanguages = true;
            }
            catch {
                Debug.Log("CLOG Failed to Create Languages Folder: " + path);
                canReadLanguages = false;
            }
        }
        else {
            Debug.Log("CLOG Languages Folder Exists: " + path);
            canReadLanguages = true;
        }

        
        // New lists are made only when the folder is usable; otherwise the earlier lists, or null
        // on a first call, are passed to the dropdown.
        if (canReadLanguages) {
            languageNames = new List<string> { };
            languagePaths = new List<string> { };
            // Index 0 is reserved for the built-in table, so in SelectedLanguage a dropdown value
            // of 0 means the defaults.
            languageNames.Add("English");
            languagePaths.Add("eeeeeee");
            // GetFiles lists only the folder's top level; languages appear in the order it
            // returns.
            foreach (string path_ in Directory.GetFiles(path)) {
                // Files must end in ".txt", and any whose full path contains "sample" are skipped.
                if (path_.EndsWith(".txt") && !path_.Contains("sample")) {
                    StreamReader sr = new StreamReader(path_);
                    // Only the name line is read here, and the words are read later by
                    // LoadSelectedLanguage. ReadLine returns null on an empty file, so such a file
                    // adds a null name.
                    languageNames.Add(sr.ReadLine());
                    sr.Close();
                    // The path is added right after its name, keeping both lists at the same
                    // index.
                    languagePaths.Add(path_);
                }
            }
        }
        // The options are replaced rather than appended, so their indices restart at 0 and follow
        // languageNames.
        menu.ClearOptions();
        menu.AddOptions(languageNames);
    }
    /// <summary>
    /// Allocates wordCount slots and stores each English default at its enum ordinal. The order of
    /// these statements does not matter; only the enum order decides where a word sits.
    /// </summary>
    void FillDefWW()
    {
        Debug.Log("CLOG FillDefWW()");
        defww = new string[wordCount];
        defww[(int)w.mcontinue] = "Continue";
        defww[(int)w.mstart] = "START";
        defww[(int)w.mseed] = "Seed";
        defww[(int)w.mload] = "Load";
        defww[(int)w.msave] = "Save";
        defww[(int)w.mdelete] = "Delete";
        defww[(int)w.msettings] = "Settings";
        defww[(int)w.mexit] = "Exit";
        defww[(int)w.mdiscord] = "Discord";
        defww[(int)w.mwinter] = "Winter";
        defww[(int)w.mpeaceful] = "Peaceful";
        defww[(int)w.mautoclutch] = "Auto Clutch";
        defww[(int)w.mautoshift] = "Auto Shift";
        defww[(int)w.mdistancedriven] = "Distance Driven";
        defww[(int)w.mcopy] = "Copy";
        defww[(int)w.mkm] = "km";
        defww[(int)w.mpage] = "Page";
        defww[(int)w.mcount] = "Count";
        defww[(int)w.mback] = "Back";
        defww[(int)w.m3dscreenshot] = "3D Screenshot";
        defww[(int)w.mname] = "Name";
        defww[(int)w.mdate] = "Date";
        defww[(int)w.mdriven] = "Driven";
        defww[(int)w.mversion] = "Version";
        defww[(int)w.moverwritesave] = "Overwrite Save?";
        defww[(int)w.mloadsave] = "Load Save?";
        defww[(int)w.mdeletesave] = "Delete Save?";
        defww[(int)w.mloadlastsave] = "Load Last Save?";
        defww[(int)w.mloadlast] = "Load Last";
        defww[(int)w.myes] = "Yes";
        defww[(int)w.mno] = "No";
        defww[(int)w.mrandom] = "Random";
        defww[(int)w.mRESET] = "RESET";
        defww[(int)w.mreset] = "Reset";
        defww[(int)w.mresetall] = "Reset All";

        defww[(int)w.mresetpath] = "Reset Path";
        defww[(int)w.mplayer] = "Player";
        defww[(int)w.mcustomradio] = "Custom Radio";
        defww[(int)w.msteeringwheel] = "Steering Wheel";
        defww[(int)w.msound] = "Sound";
        defww[(int)w.fpslimit] = "FPS Limit";
        defww[(int)w.drawdistancemirror] = "Draw Distance Mirror";
        defww[(int)w.drawdistance] = "Draw Distance";
        defww[(int)w.terraintilesize] = "Terrain Tile Size";
        defww[(int)w.crosshairscale] = "Crosshair Scale";
        defww[(int)w.mousesensitivity] = "Look Sensitivity";
        defww[(int)w.horizontalx] = "Horizontal (X)";
        defww[(int)w.verticaly] = "Vertical (Y)";
        defww[(int)w.scrollwheelsensitivity] = "Scroll Sensitivity";
        defww[(int)w.objectmovesensitivity] = "Object Move Sensitivity";
        defww[(int)w.objectrotatesensitivity] = "Object Rotate Sensitivity";
        defww[(int)w.fieldofviewonfoot] = "Field Of View On Foot";
        defww[(int)w.fieldofviewincar] = "Field Of View In Car";
        defww[(int)w.keyboardlooksensitivity] = "Keyboard Look Sensitivity";
        defww[(int)w.swinvert] = "Invert";
        defww[(int)w.swassign] = "Assign";
        defww[(int)w.swenable] = "Enable";
        defww[(int)w.swdead] = "Dead";
        defww[(int)w.swsens] = "Sens";
        defww[(int)w.swmax] = "Max";
        defww[(int)w.swshowvaluesingame] = "Show Values Ingame";
        defww[(int)w.swhshifter] = "H-Shifter";
        defww[(int)w.swsteer] = "Steer";
        defww[(int)w.swthrottle] = "Throttle";
        defww[(int)w.swbrake] = "Brake";
        defww[(int)w.swclutch] = "Clutch";
        defww[(int)w.swhandbrake] = "Handbrake";
        defww[(int)w.swchangeshiftgearshere] = "Change Shift Gears Here";
        defww[(int)w.swmiddle] = "Middle";
        defww[(int)w.affectsFPS] = "Affects FPS";
        defww[(int)w.Vsync] = "V Sync";
        defww[(int)w.postprocessing] = "Post Processing";
        defww[(int)w.depthoffield] = "Depth Of Field";
        defww[(int)w.heathaze] = "Heat Haze";
        defww[(int)w.reflections] = "Reflections";
        defww[(int)w.distantterrain] = "Distant Terrain";
        defww[(int)w.fog] = "Fog";
        defww[(int)w.shadows] = "Shadows";
        defww[(int)w.mirrors] = "Mirrors";
        defww[(int)w.grass] = "Grass";
        defww[(int)w.smoke] = "Smoke";
        defww[(int)w.anitialiasing] = "Antialiasing";
        defww[(int)w.anisotropicfiltering] = "Anisotropic Filtering";
        defww[(int)w.pertexture] = "Per Texture";
        defww[(int)w.forcedon] = "Forced On";
        defww[(int)w.sepia] = "Sepia";
        defww[(int)w.grayscale] = "Grayscale";
        defww[(int)w.c64colorpalette] = "C64 Color Palette";

        defww[(int)w.playermodel] = "Player Model";
        defww[(int)w.playermodelDisableInFps] = "Disable In FPS";
        defww[(int)w.walkheadbob] = "Walk Headbob";
        defww[(int)w.driveheadbob] = "Drive Headbob";
        defww[(int)w.autosave] = "Autosave";
        defww[(int)w.disableincar] = "Disable In Car";
        defww[(int)w.autocontinue] = "Auto Continue";
        defww[(int)w.controlshelp] = "Controls Help";
        defww[(int)w.crosshair] = "Crosshair";
        defww[(int)w.oldcrosshair] = "Old Crosshair";
        defww[(int)w.oldheathaze] = "Old Heat Haze";
        defww[(int)w.showFPS] = "Show FPS";
        defww[(int)w.dropcamdisplay] = "DropCam Display";

        defww[(int)w.plhair] = "Hair";
        defww[(int)w.pleyebrows] = "Eyebrows";
        defww[(int)w.plmustache] = "Mustache";
        defww[(int)w.pleyes] = "Eyes";
        defww[(int)w.plshirt] = "Shirt";
        defww[(int)w.plpants] = "Pants";
        defww[(int)w.plshoes] = "Shoes";
        defww[(int)w.plskin] = "Skin";

        defww[(int)w.hsaveload] = "Save/Load";
        defww[(int)w.hmainmenu] = "Main Menu";
        defww[(int)w.hcancel] = "Cancel";
        defww[(int)w.xwaitingforanswer] = "Waiting For Answer";
        defww[(int)w.haskexit] = "Exit?";
        defww[(int)w.onlyfrommainmenu] = "Only From Main Menu";
        defww[(int)w.loadingtext] = "Loading";

        defww[(int)w.pickup] = "Pickup";
        defww[(int)w.detach] = "Detach";
        defww[(int)w.use] = "Use";
        defww[(int)w.push] = "Push";
        defww[(int)w.pushadnsteer] = "Push & Steer";
        defww[(int)w.attach] = "Attach";
        defww[(int)w.mount] = "Mount";
        defww[(int)w.turnon] = "Turn On";
        defww[(int)w.turnoff] = "Turn Off";
        defww[(int)w.openclose] = "Open/Close";
        defww[(int)w.water] = "Water";
        defww[(int)w.gas] = "Gas";
        defww[(int)w.oil] = "Oil";
        defww[(int)w.blood] = "Blood";
        defww[(int)w.diesel] = "Diesel";
        defww[(int)w.alcohol] = "Alcohol";
        defww[(int)w.turnonoff] = "Turn On/Off";
        defww[(int)w.open] = "Open";
        defww[(int)w.close] = "Close";
        defww[(int)w.smoothopenclose] = "Smooth Open/Close";
        defww[(int)w.dismount] = "Dismount";
        defww[(int)w.sit] = "Sit";
        defww[(int)w.connect] = "Connect";
        defww[(int)w.disconnect] = "Disconnect";
        defww[(int)w.drink] = "Drink";
        defww[(int)w.fill] = "Fill";
        defww[(int)w.getoutstand] = "Get Out/Stand";
        defww[(int)w.focus] = "Focus";
        defww[(int)w.fire] = "Fire";
        defww[(int)w.lmb] = "LMB";
        defww[(int)w.mouse] = "Mouse";
        defww[(int)w.f] = "F";
        defww[(int)w.e] = "E";
        defww[(int)w.drive] = "Drive";
        defww[(int)w.r] = "R";
        defww[(int)w.scrollupdown] = "Scroll Up/Down";
        defww[(int)w.reload] = "Reload";
        defww[(int)w.stickin] = "Stick in";
        // The parentheses are part of the text shown, not formatting.
        defww[(int)w.full] = "(full)";
        defww[(int)w.empty] = "empty";
        defww[(int)w.percent] = "%";
        defww[(int)w.liter] = "L";
        defww[(int)w.turn] = "Turn";
        defww[(int)w.tab] = "Tab";
        defww[(int)w.equip] = "Equip";
        defww[(int)w.v] = "V";
        defww[(int)w.sleep] = "Sleep";
        defww[(int)w.fallingasleep] = "Falling Asleep";
        defww[(int)w.cantsleepyet] = "Can't Sleep Yet";
        defww[(int)w.breakbarrel] = "Break Barrel";
        defww[(int)w.oiltank] = "Oil Tank";
        defww[(int)w.coolant] = "Coolant";
        defww[(int)w.fueltank] = "Fuel Tank";
        defww[(int)w.adjustmirror] = "Adjust";
        defww[(int)w.tune] = "Tune";
        defww[(int)w.volumeplusminus] = "Volume +/-";
        defww[(int)w.bussign] = "Stop";
        defww[(int)w.lights] = "Lights";
        defww[(int)w.ignition] = "Ignition";
        defww[(int)w.stand] = "Stand";
        defww[(int)w.rmb] = "RMB";
        defww[(int)w.mmb] = "MMB";
        defww[(int)w.scroll] = "Scroll";
        defww[(int)w.rotate] = "Rotate";
        defww[(int)w.move] = "Move";
        defww[(int)w.vrrecenter] = "VR Recenter";

        defww[(int)w.g] = "G";
        defww[(int)w.autosaving] = "Autosaving";
        defww[(int)w.drinking] = "Drinking";
        defww[(int)w.wash] = "Wash";
        defww[(int)w.scrub] = "Scrub";
        defww[(int)w.dust] = "Dust";
        defww[(int)w.squeeze] = "Squeeze";
        defww[(int)w.paint] = "Paint";
        defww[(int)w.crank] = "Crank";
        defww[(int)w.attack] = "Attack";
        defww[(int)w.i] = "I";
        defww[(int)w.space] = "Space";
        defww[(int)w.reverse] = "Reverse";
        defww[(int)w.ctrl] = "Ctrl";
        defww[(int)w.neutral] = "Neutral";
        defww[(int)w.n] = "N";
        defww[(int)w.shiftgear] = "Shift Gear";
        defww[(int)w.lean] = "Lean";
        defww[(int)w.leanupdown] = "Lean Up/Down";
        defww[(int)w.q] = "Q";
        defww[(int)w.l] = "L";
        defww[(int)w.upshift] = "Up Shift";
        defww[(int)w.downshift] = "Down Shift";
        defww[(int)w.accelerate] = "Accelerate";
        // Arrow symbols are stored as text, so a translation file can replace them too.
        defww[(int)w.uparrow] = "↑";
        defww[(int)w.downarrow] = "↓";
        defww[(int)w.w] = "W";
        defww[(int)w.a] = "A";
        defww[(int)w.s] = "S";
        defww[(int)w.d] = "D";
        defww[(int)w.szamok] = "1-4";
        defww[(int)w.forward] = "Forward";
        defww[(int)w.backward] = "Backward";
        defww[(int)w.left] = "Left";
        defww[(int)w.right] = "Right";
        defww[(int)w.jump] = "Jump";
        defww[(int)w.run] = "Run";
        defww[(int)w.crouch] = "Crouch";
        defww[(int)w.smoothcrouch] = "Smooth Crouch";
        defww[(int)w.inventory] = "Inventory";
        defww[(int)w.burp] = "Burp";
        defww[(int)w.fart] = "Fart";
        defww[(int)w.piss] = "Piss";
        defww[(int)w.look] = "Look";
        defww[(int)w.zoom] = "Zoom";
        defww[(int)w.hidehud] = "Hide HUD";
        defww[(int)w.smalldropcam] = "Small Drop Camera";
        defww[(int)w.screenshot360] = "360° Screenshot";
        defww[(int)w.camera360] = "360° Camera";
        defww[(int)w.shift] = "Shift";
        defww[(int)w.b] = "B";
        defww[(int)w.p] = "P";
        defww[(int)w.holdq] = "Hold Q";
        defww[(int)w.z] = "Z";
        defww[(int)w.y] = "Y";
        defww[(int)w.backspace] = "Backspace";
        defww[(int)w.f4] = "F4";
        defww[(int)w.f5] = "F5";
        defww[(int)w.f6] = "F6";
        defww[(int)w.f7] = "F7";
        defww[(int)w.horn] = "Horn";
        defww[(int)w.resetlean] = "Reset Lean";

        defww[(int)w.camera] = "Camera";
        defww[(int)w.dropcamera] = "Drop Camera";
        defww[(int)w.keyboardlook] = "Keyboard Look";
        defww[(int)w.h] = "H";
        defww[(int)w.c] = "C";
        defww[(int)w.holdc] = "Hold C";
        defww[(int)w.x] = "X";
        defww[(int)w.onfoot] = "On Foot";
        defww[(int)w.incar] = "In Car";

        defww[(int)w.xlobbies] = "Lobbies";
        defww[(int)w.xlobby] = "Lobby";
        defww[(int)w.xchat] = "Chat";
        defww[(int)w.xesc] = "[Esc]";
        defww[(int)w.xrefresh] = "Refresh";
        defww[(int)w.xdisconnect] = "Disconnect";
        defww[(int)w.xjoin] = "Join";
        defww[(int)w.xpassword] = "Password";
        defww[(int)w.xwrongpasswordortimeout] = "Wrong Password or Timed Out";
        defww[(int)w.xok] = "OK";
        defww[(int)w.xsend] = "[⏎]: Send";
        defww[(int)w.xlobbyname] = "Lobby Name";
        defww[(int)w.xlobbytype] = "LobbyType";
        defww[(int)w.xmaxplayers] = "Max Players";
        defww[(int)w.xplayersspawn] = "Players Spawn";
        defww[(int)w.xatstart] = "At Start";
        defww[(int)w.xnearhost] = "Near Host";
        defww[(int)w.xcreate] = "Create";
        defww[(int)w.xpublic] = "Public";
        defww[(int)w.xfriendsonly] = "FriendsOnly";
        defww[(int)w.xinviteonly] = "InviteOnly";
        defww[(int)w.xsize] = "Size";
        defww[(int)w.xnotification] = "Notification";
        defww[(int)w.xautoshow] = "Auto Show";
        defww[(int)w.xautohide] = "Auto Hide";
        defww[(int)w.xshownames] = "Show Names";
        defww[(int)w.xvoicechat] = "Voice Chat";
        defww[(int)w.xvoicepushtotalk] = "Push To Talk";
        defww[(int)w.xvoicetoggle] = "Toggle";
        defww[(int)w.xvoicecontinous] = "Continous";
        defww[(int)w.xsuccesjoinedlobby] = "Successfully joined lobby";
        defww[(int)w.xcouldntjoinlobby] = "Couldn't join lobby";
        defww[(int)w.xcreatedlobby] = "Created lobby";
        defww[(int)w.xcouldntcreatelobby] = "Couldn't create lobby";
        defww[(int)w.xsomeonejoined] = "Someone Joined";
        defww[(int)w.xsomeoneleft] = "Someone Left";
        defww[(int)w.xping] = "ping";
        defww[(int)w.xms] = "ms";
        defww[(int)w.xleftlobby] = "Left Lobby";
        defww[(int)w.xerror] = "Error";
        defww[(int)w.xsettolobbyowner] = "Set to lobby owner";
        defww[(int)w.xspawn] = "Spawn";
        defww[(int)w.xtypemessagehere] = "Type message here";

        defww[(int)w.resetTrip] = "Reset Trip";
        defww[(int)w.setDirection] = "Set Direction";
        defww[(int)w.adjustTime] = "Adjust Time";
        defww[(int)w.desert] = "Desert";
        defww[(int)w.rubwave] = "Rub/Wave";
        defww[(int)w.alt] = "Alt";

        defww[(int)w.cantSave] = "Can't Save";
        defww[(int)w.whileSleeping] = "While Sleeping";
        defww[(int)w.whileSitting] = "While Sitting Here";
        defww[(int)w.OrSleeping] = "Or Sleeping";
        defww[(int)w.OrSittingHere] = "Or Sitting Here";
        defww[(int)w.dontsleep] = "Don't Sleep";
        defww[(int)w.dontsit] = "Don't Sit";
        defww[(int)w.andsit] = "And Sit";
        defww[(int)w.andsleep] = "And Sleep";
        defww[(int)w.keeptrying] = "Keep Trying!";
        defww[(int)w.saved] = "Saved!";

        defww[(int)w.coilup] = "Coil Up";
        defww[(int)w.drain] = "Drain";
        defww[(int)w.unload] = "Unload";
        defww[(int)w.opencylinder] = "Open Cylinder";
        defww[(int)w.puton] = "Put On";
        defww[(int)w.capslock] = "Caps Lock";
        defww[(int)w.takeoffaccessories] = "Take Off Accessories";

        defww[(int)w.sunglasseseffects] = "Sunglasses effects";
        defww[(int)w.mixed] = "Mixed";
        defww[(int)w.biome] = "Biome";
        defww[(int)w.eat] = "Eat";
        defww[(int)w.eatsmoke] = "Smoke";
        defww[(int)w.hum] = "Hum";
        defww[(int)w.takeone] = "Take One";

        defww[(int)w.survivalmode] = "Hunger, Thirst";
        defww[(int)w.alwaysshowhp] = "Always Show HP";
        defww[(int)w.alwaysshowfood] = "Always Show Food";
        defww[(int)w.alwaysshowwater] = "Always Show Water";
        defww[(int)w.alwaysshowpiss] = "Always Show Piss";
        defww[(int)w.alwaysshowshit] = "Always Show Shit";

        defww[(int)w.graphics] = "Graphics";
        defww[(int)w.controls] = "Controls";
        defww[(int)w.misc] = "Misc";
        defww[(int)w.hz] = "Hz";
        defww[(int)w.resolution] = "Resolution";
        defww[(int)w.screen] = "Screen";

        defww[(int)w.exclusivefullscreen] = "Exclusive Fullscreen";
        defww[(int)w.fullscreenwindow] = "Fullscreen Window";
        defww[(int)w.maximizedwindow] = "Maximized Window";
        defww[(int)w.windowed] = "Windowed";
        defww[(int)w.multiply] = "x";
        defww[(int)w.fullscreenmode] = "Mode";
        defww[(int)w.mmeter] = "m";
        defww[(int)w.degreesymbol] = "°";

        defww[(int)w.enabled] = "Enabled";
        defww[(int)w.disabled] = "Disabled";
        defww[(int)w.none] = "None";
        defww[(int)w.lut] = "LUT";
        defww[(int)w.volume] = "volume";
        defww[(int)w.fm] = "fm";
        defww[(int)w.am] = "am";
        defww[(int)w.changeamfm] = "change am/fm";

        defww[(int)w.keysteersens] = "Keyboard Steer Sensitivity";
        defww[(int)w.mousesteersens] = "Mouse Steer Sensitivity";
        defww[(int)w.mousegassens] = "Mouse Throttle/Brake Sensitivity";

        defww[(int)w.controls_forward] = "Move Forward";
        defww[(int)w.controls_back] = "Move Back";
        defww[(int)w.controls_left] = "Move Left";
        defww[(int)w.controls_right] = "Move Right";

        defww[(int)w.controls_lookup] = "Look Up";
        defww[(int)w.controls_lookdown] = "Look Down";
        defww[(int)w.controls_lookleft] = "Look Left";
        defww[(int)w.controls_lookright] = "Look Right";

        defww[(int)w.controls_lmb] = "Fire, Primary Action";
        defww[(int)w.controls_rmb] = "Secondary Action";
        defww[(int)w.controls_mmb] = "Rotate";

        defww[(int)w.controls_run] = "Run";
        defww[(int)w.controls_jump] = "Jump";
        defww[(int)w.controls_duck] = "Crouch";

        defww[(int)w.controls_use] = "Use, Interact";
        defww[(int)w.controls_pickup] = "Pickup";
        defww[(int)w.controls_reload] = "Reload";
        defww[(int)w.controls_mountdismount] = "Mount/Dismount";
        defww[(int)w.controls_push] = "Push";
        defww[(int)w.controls_equiprecenter] = "Equip, Recenter";

        defww[(int)w.controls_looklean] = "Lean";
        defww[(int)w.controls_piss] = "Piss";
        defww[(int)w.controls_burpfart] = "Burp/Fart";
        defww[(int)w.controls_target] = "Target";
        defww[(int)w.controls_map] = "Map view";
        defww[(int)w.controls_glue] = "Attach";
        defww[(int)w.controls_sleep] = "Sleep";
        defww[(int)w.controls_pointrubwave] = "Wave/Rub";
        defww[(int)w.controls_hum] = "Hum";
        defww[(int)w.controls_smoke] = "Smoke";
        defww[(int)w.controls_removeSunglasses] = "Remove Accessories";

        defww[(int)w.controls_inventory1] = "Inventory Slot 1";
        defww[(int)w.controls_inventory2] = "Inventory Slot 2";
        defww[(int)w.controls_inventory3] = "Inventory Slot 3";
        defww[(int)w.controls_inventory4] = "Inventory Slot 4";
        defww[(int)w.controls_scrollup] = "Scroll Up";
        defww[(int)w.controls_scrolldown] = "Scroll Down";

        defww[(int)w.controls_camera] = "Change Camera";
        defww[(int)w.controls_zoom] = "Zoom";
        defww[(int)w.controls_hidehud] = "Hide HUD";
        defww[(int)w.controls_smalldropcam] = "Place Drop Camera";
        defww[(int)w.controls_screenshot3D] = "Make 3D Screenshot";
        defww[(int)w.controls_screenshot360] = "Make 360° Screenshot";
        defww[(int)w.controls_camera360] = "360° Camera";

        defww[(int)w.controls_vrrecenter] = "VR Recenter";
        defww[(int)w.controls_multiplayerchat] = "Multiplayer Chat";
        defww[(int)w.controls_voicechat] = "Voice Chat";
        defww[(int)w.controls_keylook] = "Look around with Move Keys";
        defww[(int)w.controls_togglemousedrive] = "Toggle Mouse Driving";

        defww[(int)w.controls_gas] = "Throttle";
        defww[(int)w.controls_brake] = "Brake";
        defww[(int)w.controls_steerleft] = "Steer Left";
        defww[(int)w.controls_steerright] = "Steer Right";
        defww[(int)w.controls_clutch] = "Clutch";
        defww[(int)w.controls_handbrake] = "Toggle Handbrake";
        defww[(int)w.controls_shiftup] = "Shift Up";
        defww[(int)w.controls_shiftdown] = "Shift Down";

        defww[(int)w.controls_gearr] = "Shift To Reverse";
        defww[(int)w.controls_gearn] = "Shift To Neutral";
        defww[(int)w.controls_gear1] = "Shift To 1";
        defww[(int)w.controls_gear2] = "Shift To 2";
        defww[(int)w.controls_gear3] = "Shift To 3";
        defww[(int)w.controls_gear4] = "Shift To 4";
        defww[(int)w.controls_gear5] = "Shift To 5";
        defww[(int)w.controls_gear6] = "Shift To 6";
        defww[(int)w.controls_ignition] = "Ignition";
        defww[(int)w.controls_horn] = "Horn";
        defww[(int)w.controls_lights] = "Lights";
        defww[(int)w.resetcontrols] = "Reset Controls";
        defww[(int)w.forceManualAutoShift] = "Force Manual";

        defww[(int)w.character] = "Character";
        defww[(int)w.pleyelashes] = "Eyelashes";

        defww[(int)w.physLock] = "Physics Lock";
        defww[(int)w.physLockGloveRacks] = "Glove box, basket";
        defww[(int)w.physLockTrunk] = "+Trunk, rack";
        defww[(int)w.physLockPassenger] = "+Whole interior";

        defww[(int)w.multiplayer] = "Multiplayer";

        defww[(int)w.turnSwitch] = "Switch";
        defww[(int)w.cloudshadow] = "Cloud Shadows";

        defww[(int)w.renderingpath] = "Rendering Path";
        defww[(int)w.forwardrenderingpath] = "Forward";
        defww[(int)w.deferredrenderingpath] = "Deferred";

        defww[(int)w.stereo3d] = "Stereoscopic 3D";
        defww[(int)w.anaglyph] = "Anaglyph";
        defww[(int)w.sbsLR] = "SBS (L/R)";
        defww[(int)w.sbsRL] = "SBS (R/L)";
        defww[(int)w.depthR] = "Depth";

        defww[(int)w.skyobjs] = "Sky Objects";
        defww[(int)w.reduceddebris] = "Reduced Debris";

        defww[(int)w.togglecollision] = "Collision";
        defww[(int)w.on] = "On";
        defww[(int)w.off] = "Off";
        defww[(int)w.toggleattachmode] = "Snap point";
        defww[(int)w.origin] = "Origin";
        defww[(int)w.closestPoint] = "Closest Point";

        defww[(int)w.devmode] = "Developer Mode";
        defww[(int)w.vr] = "Virtual Reality";
        defww[(int)w.disablevr] = "Disable VR";
        defww[(int)w.mapname] = "Map";
    }
    /// <summary>
    /// Copies defww into a new array so that later loads or edits of ww leave the defaults
    /// untouched, then writes the words onto every registered label.
    /// </summary>
    void LoadDefaultLanguage()
    {
        Debug.Log("CLOG LoadDefaultLanguage()");
        // Sized from defww, so it always matches wordCount.
        ww = new string[defww.Length];
        for (int i = 0; i < defww.Length; i++) {
            ww[i] = defww[i];
        }
        UpdLanguage();
    }
    /// <summary>
    /// Opens the file, skips its name line, and reads exactly ww.Length more lines, one per
    /// ordinal; extra lines are ignored. Example: a file holding a name and two words fills ww[0]
    /// and ww[1], and from ww[2] on ReadLine returns null and each slot gets its default with a log
    /// line. Labels are not refreshed here; SelectedLanguage calls UpdLanguage after it. A missing
    /// file throws from the StreamReader constructor to the caller.
    /// </summary>
    void LoadSelectedLanguage(string _path)
    {
        Debug.Log("CLOG LoadSelectedLanguage: " + _path);
        StreamReader sr = new StreamReader(_path);
        // Drops the display name, which ScanLanguages has already read.
        sr.ReadLine();
        // Sized from defww rather than the file, so a short or long file still yields a table of
        // wordCount entries.
        ww = new string[defww.Length];
        for (int i = 0; i < ww.Length; i++) {
            try {
                string a = sr.ReadLine();
                // A blank line keeps the English word, so a translator can leave a gap without
                // shifting later entries.
                if (a == null || (a != null && a == "")) {
                    ww[i] = defww[i];
                    Debug.Log("CLOG LoadSelectedLanguage Empty Line Error, i: " + i);
                }
                else {
                    ww[i] = a;
                }
            }
            catch {
                ww[i] = defww[i];
                Debug.Log("CLOG LoadSelectedLanguage Error, i: " + i);
            }
        }
        // Releases the file after the loop; it is not reached if the constructor threw.
        sr.Close();
    }
    /// <summary>
    /// Index of the last loaded entry, compared with menu.value so the same file is not read twice;
    /// it starts at 0.
    /// </summary>
    public int selectedLanguage;
    /// <summary>
    /// Handles a dropdown change. Example: selectedLanguage 2 and menu.value 2 skip the reload,
    /// refresh the labels and save the name again. Value 0 loads the defaults and resets
    /// selectedLanguage, so picking a file afterwards reads it again. The name is stored under the
    /// same key that FStart reads.
    /// </summary>
    public void SelectedLanguage()
    {
        if (menu.value == 0) {
            // LoadDefaultLanguage already refreshes the labels, so on this branch they are written
            // twice.
            LoadDefaultLanguage();
            selectedLanguage = 0;
        }
        else {
            // The reload happens only when the index differs from the one last loaded here.
            if (selectedLanguage != menu.value) {
                selectedLanguage = menu.value;
                LoadSelectedLanguage(languagePaths[selectedLanguage]);
            }
        }
        // Runs on both branches, so labels reflect ww even when no file was read.
        UpdLanguage();
        // Saves the name rather than the index, which matches how FStart looks it up.
        PlayerPrefs.SetString("SelectedLanguage", languageNames[selectedLanguage]);
    }
    int lastvalue;
    /// <summary>
    /// Rewrites every registered label and dropdown from ww, then the map name and the network menu
    /// texts, which are not in the lists. It has to run after each change to ww, because labels
    /// keep their old text otherwise.
    /// </summary>
    void UpdLanguage()
    {
        for (int i = 0; i < texts.Count; i++) {
            // The index is W when it is nonzero and otherwise (int)w. Example: W = 0 and w = mload
            // give ww[3], "Load" by default, followed by addstring when add is set.
            texts[i].text.text = ww[texts[i].W == 0 ? (int)texts[i].w : texts[i].W] + (texts[i].add ? texts[i].addstring : "");
        }
        for (int i = 0; i < tmps.Count; i++) {
            tmps[i].tmp.text = ww[tmps[i].W == 0 ? (int)tmps[i].w : tmps[i].W] + (tmps[i].add ? tmps[i].addstring : "");
        }
        for (int i = 0; i < dropdowns.Count; i++) {
            // Each dropdown rebuilds its own option texts, presumably from ww.
            dropdowns[i].Upd();
        }
        // The map name is refreshed separately on menuhandler.s.
        menuhandler.s.UpdMapName();
        // Both the networking singleton and its menu are checked, so these two updates are skipped
        // when either one does not exist.
        if (DorbeTix.networkingScript.s != null && DorbeTix.networkingScript.s.menu != null) {
            DorbeTix.networkingScript.s.menu.UpdVoiceChatText();
            DorbeTix.networkingScript.s.menu.UpdSpawnTypeText();
        }
    }
    /// <summary>
    /// Returns the word for one enum value. Example: g(w.mload) returns ww[3]. An ordinal outside
    /// ww logs its index, the array length and the name, then returns "error!" instead of throwing.
    /// A slot with no default and no file text returns null.
    /// </summary>
    public string g(w _w)
    {
        if ((int)_w >= 0 && (int)_w < ww.Length)
            return ww[(int)_w];
        else {
            Debug.Log("CLOG Language Error, Index: " + (int)_w + ", Array Length: " + ww.Length + " , Word: " + _w.ToString());
            return "error!";
        }
    }
}
