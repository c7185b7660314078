/*
 * Singleton UI controller that also handles VR menu input. Once the menu handler has started,
 * LateUpdate recenters the VR view on the first six frames and whenever the recenter input fires.
 * In VR with the cursor unlocked, Update first points each hand's laser at the nearest UI control
 * it hits. It then lets a trigger release activate that control, the stick scroll the nearest
 * ScrollRect, and a held trigger drag a slider. UpdVRCanv puts the canvas in world space at a menu
 * or in-game anchor for VR, or in screen overlay otherwise. CheckCam lazily fills in the camera
 * and anchors from the player or from scene objects found by name. The reset coroutines forward to
 * the settings tabs.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class mainScript2 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts read shared objects such as inp through it.
    /// </summary>
    public static mainScript2 s;
    public bool disableMultiplayer;
    public float VRCanvClamp;
    public CanvasMimic mpcanvasmimic;
    /// <summary>
    /// Dropdowns opened by the previous trigger release; they are hidden on the next release unless
    /// the same dropdown is hit again.
    /// </summary>
    private TMPro.TMP_Dropdown vrLastDropDown;
    private UnityEngine.UI.Dropdown vrLastDropDownu;
    /// <summary>
    /// Slider being dragged and its collider; they are kept while the trigger is held, so dragging
    /// continues after the ray leaves the slider, and are cleared on release.
    /// </summary>
    private UnityEngine.UI.Slider vrLastSlider;
    private UnityEngine.Collider vrLastSliderCollider;
    public Canvas canv;
    public inputscript inp;
    public Camera cam;
    public Transform canvPosGame;
    public Transform canvPosMenu;
    public Transform fixcamPos;
    /// <summary>
    /// Counts the automatic recenters done in LateUpdate, stopping at 6.
    /// </summary>
    public int isntFirstFrame;
    /// <summary>
    /// Remembered so that the parameterless UpdVRCanv can reapply the last menu or game placement.
    /// </summary>
    private bool lastOpenedMenu;
    private GameObject tempGameObject;

    private void Awake()
    {
        s = this;
    }

    /// <summary>
    /// Must be started as a coroutine. _i selects a tab: 0 graphics, 1 controls, 2 steering wheel,
    /// 3 misc plus the radio path, 4 player plus outfit. For 0, the resolution reset gets one frame
    /// to take effect before the graphics tab is reset. Any other value resets nothing but still
    /// calls OnChangedAnything.
    /// </summary>
    public System.Collections.IEnumerator DoPressedReset(int _i)
    {
        switch (_i)
        {
            case 0:
                {
                    settingsscript.s.ResetResolution();
                    yield return null;
                    settingsscript.s.tabGraphics.PressedReset(force: false);
                    break;
                }
            case 1:
                {
                    settingsscript.s.tabControls.PressedReset(force: false);
                    break;
                }
            case 2:
                {
                    settingsscript.s.tabSteeringWheel.PressedReset(force: false);
                    break;
                }
            case 3:
                {
                    settingsscript.s.tabMisc.PressedReset(force: false);
                    settingsscript.s.ResetCustomRadioPath();
                    break;
                }
            case 4:
                {
                    settingsscript.s.tabPlayer.PressedReset(force: false);
                    settingsscript.s.playerOutfitSettings.PressedReset();
                    break;
                }
        }
        settingsscript.s.OnChangedAnything();
    }

    /// <summary>
    /// Waits one frame, then resets graphics, controls, steering wheel and misc with the given
    /// force, plus all control bindings through ResetControls(-1) and the radio path; the player
    /// tab is not part of this sequence.
    /// </summary>
    public System.Collections.IEnumerator DoReset(bool _force)
    {
        yield return null;
        Debug.Log("CLOG ResetSettings(" + _force + ")");
        settingsscript.s.tabGraphics.PressedReset(_force);
        settingsscript.s.tabControls.PressedReset(_force);
        settingsscript.s.ResetControls(-1);
        settingsscript.s.tabSteeringWheel.PressedReset(_force);
        settingsscript.s.tabMisc.PressedReset(_force);
        settingsscript.s.ResetCustomRadioPath();
    }

    /// <summary>
    /// Scrolls only the nearest ScrollRect along the hand's ray. canScroll is the content height
    /// minus the scrollbar parent's height, and the step is divided by it so scrolling moves at a
    /// steady pixel speed. For example, _f 1, sensitivity 1 and a 0.01 s frame give 0.2 pixels;
    /// over 200 scrollable pixels the value changes by 0.001. The zero check avoids dividing by
    /// zero when everything is already visible.
    /// </summary>
    private void ScrollStuff(handControllerInputScript _hand, float _f)
    {
        RaycastHit[] _arr = Physics.RaycastAll(_hand.real.position, _hand.real.forward);
        _arr = _arr.OrderBy((RaycastHit x) => { return x.distance; }).ToArray();
        for (int i = 0; i < _arr.Length; i++)
        {
            ScrollRect sr = _arr[i].collider.GetComponentInParent<ScrollRect>();
            if (sr != null)
            {
                float content = sr.content.sizeDelta.y;
                float visible = sr.verticalScrollbar.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
                float canScroll = content - visible;
                if (canScroll == 0) break;
                sr.verticalScrollbar.value += (_f * sr.scrollSensitivity * 20f * Time.unscaledDeltaTime) / canScroll;
                break;
            }
        }
    }

    /// <summary>
    /// Maps a ray hit to a slider value. The ends of the slider collider are taken as its closest
    /// points to spots 100000 units out along the negative and positive right axis. _p2 spans from
    /// the left end to the right end, and the hit's offset is projected onto it. The fraction of
    /// the length covered, clamped to 0..1 by InverseLerp, is then mapped into the slider's range.
    /// For example, 0.1 along a 0.4 span gives 0.25, which is 25 on a 0 to 100 slider.
    /// </summary>
    private void SliderStuff(Vector3 _hitpos, Slider _sl, Collider _slCol)
    {
        if (!_sl.interactable) return;
        Vector3 _p1 = _slCol.ClosestPoint(-_slCol.transform.right * 100000f);
        Vector3 _p2 = _slCol.ClosestPoint(_slCol.transform.right * 100000f) - _p1;
        Vector3 _p3 = _hitpos - _p1;
        Vector3 _projp3onp2 = Vector3.Project(_p3, _p2);
        // A hit before the left end projects backwards, but magnitude drops the sign, so it is
        // zeroed to give the minimum value.
        if (Vector3.Dot(_p2, _p3) < 0f)
        {
            _projp3onp2 = Vector3.zero;
        }
        _sl.value = Mathf.Lerp(_sl.minValue, _sl.maxValue, Mathf.InverseLerp(0f, _p2.magnitude, _projp3onp2.magnitude));
    }

    private void LateUpdate()
    {
        if (!menuhandler.isStarted()) return;
        if (isntFirstFrame < 6)
        {
            isntFirstFrame++;
            VRRecenter();
        }
        if (inp.vrRecenterDown)
        {
            VRRecenter();
        }
    }

    private void Update()
    {
        if (!menuhandler.isStarted()) return;
        if (mainscript.IsVR())
        {
            // Hands are shown, and menu input is handled, only while the cursor is unlocked.
            vrHandsScript.s.SetVisible(!mainscript.s.crsrLocked);
            if (!mainscript.s.crsrLocked)
            {
                // Lasers for both hands are placed before either hand activates anything in this
                // frame.
                VRMenuHandleLaser(vrHandsScript.s.LH);
                VRMenuHandleLaser(vrHandsScript.s.RH);

                VRMenuHandle(vrHandsScript.s.LH);
                VRMenuHandle(vrHandsScript.s.RH);
            }
        }
    }

    /// <summary>
    /// Ends the laser at the nearest hit whose own collider object carries a selectable control
    /// type; controls found only on parents do not count. If nothing matches, the laser end is
    /// reset.
    /// </summary>
    public void VRMenuHandleLaser(handControllerInputScript _hand)
    {
        bool _foundsmth = false;
        RaycastHit[] _arr = Physics.RaycastAll(_hand.real.position, _hand.real.forward);
        _arr = _arr.OrderBy((RaycastHit x) => { return x.distance; }).ToArray();
        for (int i = 0; i < _arr.Length; i++)
        {
            if (_arr[i].collider.GetComponent<Button>() != null || _arr[i].collider.GetComponent<Toggle>() != null
                || _arr[i].collider.GetComponent<TMP_Dropdown>() != null || _arr[i].collider.GetComponent<Dropdown>() != null
                || _arr[i].collider.GetComponent<InputField>() != null || _arr[i].collider.GetComponent<TMP_InputField>() != null
                || _arr[i].collider.GetComponent<Slider>() != null)
            {
                _hand.laser.SetLaserEnd(_arr[i].point);
                _foundsmth = true;
                break;
            }
        }

        if (!_foundsmth)
        {
            _hand.laser.ResetLaserEnd();
        }
    }

    /// <summary>
    /// On trigger release, hits are examined nearest first. Every control type is checked on each
    /// hit, and the walk stops after the first hit that activated something; non-interactable
    /// controls let it continue to farther hits. Stick scrolling and slider dragging follow,
    /// whether or not the trigger was released.
    /// </summary>
    public void VRMenuHandle(handControllerInputScript _hand)
    {
        bool _foundsmth = false;
        if (_hand.triggerButtonUp)
        {
            Button _bt = null;
            Toggle _to = null;
            TMP_Dropdown _td = null;
            Dropdown _d = null;
            InputField _i = null;
            TMP_InputField _ti = null;

            RaycastHit[] _arr = Physics.RaycastAll(_hand.real.position, _hand.real.forward);
            _arr = _arr.OrderBy((RaycastHit x) => { return x.distance; }).ToArray();
            for (int i = 0; i < _arr.Length; i++)
            {
                //Button
                _bt = _arr[i].collider.GetComponent<Button>();
                if (_bt != null)
                {
                    if (_bt.interactable)
                    {
                        _bt.onClick.Invoke();
                        _foundsmth = true;
                    }
                }

                //Toggle
                _to = _arr[i].collider.GetComponent<Toggle>();
                if (_to != null)
                {
                    if (_to.interactable)
                    {
                        _to.isOn = !_to.isOn;
                        _foundsmth = true;
                    }
                }

                //Dropdown
                _td = _arr[i].collider.GetComponent<TMP_Dropdown>();
                if (_td != null)
                {
                    if (_td.interactable)
                    {
                        if (_td.IsExpanded)
                        {
                            _td.Hide();
                        }
                        else
                        {
                            _td.Show();
                        }
                        _foundsmth = true;
                    }
                }
                //Find in parent
                if (_td == null)
                {
                    TMP_Dropdown _tempDropDown = _arr[i].collider.GetComponentInParent<TMP_Dropdown>();
                    if (_tempDropDown != null)
                    {
                        if (_tempDropDown.interactable)
                        {
                            int _bestIndex = -1;
                            float _bestDist = float.MaxValue;
                            for (int j = 0; j < _tempDropDown.options.Count; j++)
                            {
                                Transform _pos = null;
                                if (j == _tempDropDown.value)
                                {
                                    _pos = _tempDropDown.captionText.transform;
                                }
                                else
                                {
                                    TextMeshProUGUI _textMesh = _tempDropDown.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(x => x != _tempDropDown.captionText && x.text == _tempDropDown.options[j].text);
                                    if (_textMesh != null)
                                    {
                                        _pos = _textMesh.transform;
                                    }
                                }
                                if (_pos != null)
                                {
                                    float _d2 = Vector3.Distance(_arr[i].point, _pos.position);
                                    if (_d2 < _bestDist)
                                    {
                                        _bestIndex = j;
                                        _bestDist = _d2;
                                    }
                                }
                            }
                            _tempDropDown.value = _bestIndex;
                            _foundsmth = true;
                        }
                    }
                }


                //Slider is hold

                //Dropdown u
                _d = _arr[i].collider.GetComponent<Dropdown>();
                if (_d != null)
                {
                    if (_d.interactable)
                    {
                        // The legacy Dropdown exposes no open state, so a CanvasGroup found among
                        // its children is treated as its open list.
                        if (_d.GetComponentInChildren<CanvasGroup>() != null)
                        {
                            _d.Hide();
                        }
                        else
                        {
                            _d.Show();
                        }
                        _foundsmth = true;
                    }
                }
                //Find in parent
                if (_d == null)
                {
                    Dropdown _temp2 = _arr[i].collider.GetComponentInParent<Dropdown>();
                    if (_temp2 != null)
                    {
                        if (_temp2.interactable)
                        {
                            int _bestIndex = -1;
                            float _bestDist = float.MaxValue;
                            for (int j = 0; j < _temp2.options.Count; j++)
                            {
                                Transform _pos = null;
                                if (j == _temp2.value)
                                {
                                    _pos = _temp2.captionText.transform;
                                }
                                else
                                {
                                    Text _textMesh = _temp2.GetComponentsInChildren<Text>().FirstOrDefault(x => x != _temp2.captionText && x.text == _temp2.options[j].text);
                                    if (_textMesh != null)
                                    {
                                        _pos = _textMesh.transform;
                                    }
                                }
                                if (_pos != null)
                                {
                                    float _d2 = Vector3.Distance(_arr[i].point, _pos.position);
                                    if (_d2 < _bestDist)
                                    {
                                        _bestIndex = j;
                                        _bestDist = _d2;
                                    }
                                }
                            }
                            _temp2.value = _bestIndex;
                            _foundsmth = true;
                        }
                    }
                }

                //InputField
                _i = _arr[i].collider.GetComponent<InputField>();
                if (_i != null)
                {
                    if (_i.interactable)
                    {
                        _i.Select();
                        _foundsmth = true;
                    }
                }

                //InputField TMP
                _ti = _arr[i].collider.GetComponent<TMP_InputField>();
                if (_ti != null)
                {
                    if (_ti.interactable)
                    {
                        _ti.Select();
                        _foundsmth = true;
                    }
                }

                if (_foundsmth) break;
            }

            // _td and _d hold what the last examined hit carried, or null when there were no hits,
            // so a previously opened dropdown closes on any release that does not hit it again.
            if (vrLastDropDown != null)
            {
                if (_td == null || _td != vrLastDropDown)
                {
                    vrLastDropDown.Hide();
                }
            }
            vrLastDropDown = _td;

            if (vrLastDropDownu != null)
            {
                if (_d == null || _d != vrLastDropDownu)
                {
                    vrLastDropDownu.Hide();
                }
            }
            vrLastDropDownu = _d;

        }
        // Stick scrolling is skipped while settings wait for a key binding; the 0.1 threshold acts
        // as a dead zone.
        if (!settingsscript.s.waitingForInput && Mathf.Abs(_hand.stick.y) > 0.1f)
        {
            ScrollStuff(_hand, _hand.stick.y);
        }

        //Handle sliders
        if (_hand.triggerButtonHold && !_foundsmth)
        {
            RaycastHit[] _arr = Physics.RaycastAll(_hand.real.position, _hand.real.forward);
            _arr = _arr.OrderBy((RaycastHit x) => { return x.distance; }).ToArray();
            if (vrLastSlider == null)
            {
                for (int i = 0; i < _arr.Length; i++)
                {
                    Slider s = _arr[i].collider.GetComponent<Slider>();
                    if (s != null)
                    {
                        SliderStuff(_arr[i].point, s, _arr[i].collider);
                        vrLastSlider = s;
                        vrLastSliderCollider = _arr[i].collider;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _arr.Length; i++)
                {
                    if (_arr[i].collider.gameObject.layer == 28 || _arr[i].collider.gameObject.layer == 5)
                    {
                        SliderStuff(_arr[i].point, vrLastSlider, vrLastSliderCollider);
                        break;
                    }
                }
            }
        }
        else
        {
            vrLastSlider = null;
            vrLastSliderCollider = null;
        }
    }

    public void UpdVRCanv()
    {
        UpdVRCanv(lastOpenedMenu);
    }

    /// <summary>
    /// In VR the menu placement detaches the canvas and faces it along canvPosMenu's forward at
    /// scale 0.00055, so 1920 pixels span about 1.06 units. The game placement parents it to
    /// canvPosGame at scale 0.0004, about 0.77 units. Without a menu anchor, a menu request falls
    /// through to the game placement. The emergency canvas is refreshed in every case.
    /// </summary>
    public void UpdVRCanv(bool _openedMenu)
    {
        lastOpenedMenu = _openedMenu;
        if (mainscript.IsVR())
        {
            CheckCam();
            canv.renderMode = RenderMode.WorldSpace;
            canv.worldCamera = cam;
            if (_openedMenu && canvPosMenu != null)
            {
                canv.transform.SetParent(null, true);
                canv.transform.position = canvPosMenu.position;
                canv.transform.rotation = Quaternion.LookRotation(canvPosMenu.forward);
                canv.transform.localScale = new Vector3(0.00055f,0.00055f,0.00055f);
                canv.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
            }
            else if (canvPosGame != null)
            {
                canv.transform.parent = canvPosGame;
                canv.transform.position = canvPosGame.position;
                canv.transform.rotation = canvPosGame.rotation;
                canv.transform.localScale = new Vector3(0.0004f, 0.0004f, 0.0004f);
                canv.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
            }
        }
        else
        {
            canv.renderMode = RenderMode.ScreenSpaceOverlay;
        }
        mainscript.s.UpdEmergencyCanvas();
    }

    /// <summary>
    /// With a player present, recentering is left to the player. Otherwise the camera's parent is
    /// first turned about the vertical axis until the camera's flat forward matches fixcamPos. It
    /// is then shifted so the camera lands on fixcamPos; rotating first matters because turning the
    /// parent moves the camera. The canvas is re-placed afterwards.
    /// </summary>
    public void VRRecenter()
    {
        if (mainscript.IsVR())
        {
            CheckCam();
            if (mainscript.s != null && mainscript.s.player != null)
            {
                mainscript.s.player.VRRecenter();
            }
            else
            {
                cam.transform.parent.rotation = Quaternion.Euler(0f, cam.transform.parent.eulerAngles.y + Vector3.SignedAngle(Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up).normalized, Vector3.ProjectOnPlane(fixcamPos.forward, Vector3.up).normalized, Vector3.up), 0f);
                cam.transform.parent.position += fixcamPos.position - cam.transform.position;
            }
            UpdVRCanv();
        }
    }

    /// <summary>
    /// Fills only references that are still null, preferring the player's camera and anchors over
    /// scene objects found by name. When only one canvas anchor is found, it is used for both menu
    /// and game. fixcamPos is only looked up by name.
    /// </summary>
    private void CheckCam()
    {
        if (cam == null)
        {
            if (mainscript.s != null && mainscript.s.player != null)
            {
                cam = mainscript.s.player.Cam;
            }
            else
            {
                tempGameObject = GameObject.Find("Main Camera");
                if (tempGameObject != null)
                {
                    cam = tempGameObject.GetComponent<Camera>();
                }
            }
        }
        if (canvPosGame == null)
        {
            if (mainscript.s != null && mainscript.s.player != null)
            {
                canvPosGame = mainscript.s.player.canvasPosGame;
            }
            else
            {
                tempGameObject = GameObject.Find("VRCanvPosGame");
                if (tempGameObject != null)
                {
                    canvPosGame = tempGameObject.transform;
                }
            }
        }
        if (canvPosMenu == null)
        {
            if (mainscript.s != null && mainscript.s.player != null)
            {
                canvPosMenu = mainscript.s.player.canvasPosMenu;
            }
            else
            {
                tempGameObject = GameObject.Find("VRCanvPosMenu");
                if (tempGameObject != null)
                {
                    canvPosMenu = tempGameObject.transform;
                }
            }
        }
        if (canvPosGame == null)
        {
            canvPosGame = canvPosMenu;
        }
        if (canvPosMenu == null)
        {
            canvPosMenu = canvPosGame;
        }

        if (fixcamPos == null)
        {
            tempGameObject = GameObject.Find("FixVRCamPos");
            if (tempGameObject != null)
            {
                fixcamPos = tempGameObject.transform;
            }
        }
    }
}
