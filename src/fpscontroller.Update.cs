/*
 * Runs the player's per-frame update: it reads input and settings, drives humming, smoking, ear
 * ringing, wind audio and the drop, car, map and binocular camera modes, and moves the body
 * through sitting, leaning, crouching, ladders and walking. Much of it works through per-frame
 * flags that are cleared near the top and set again by the helpers it calls (InventoryStuff,
 * RayStuff, LookPointCalc and others), so their order decides which prompts and actions are live
 * this frame. Two early returns split the work: a zero timeScale stops everything after the camera
 * bookkeeping, and a missing mind or sleeping state runs only the zoom and FOV update. Timestamps
 * of button presses are kept across frames so that short taps and long holds of the same button
 * trigger different actions.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public partial class fpscontroller : MonoBehaviour {
	/// <summary>
	/// Called once per frame by Unity; the order of steps matters because later blocks read flags
	/// that earlier blocks or called helpers set within the same frame.
	/// </summary>
	private void Update() {

		// Per-frame flag: it is set again below only while zoom or a free right button is held, so
		// the FOV factor relaxes back to 1 whenever neither is held.
		zooming = false;

		// Scroll, move and rotate sensitivities are read from settings every frame so changes take
		// effect at once; each inversion setting just flips the sign.
		scroll = input.scroll * settingsscript.s.S.FMouseSensZ;
		if (settingsscript.s.S.BInvertMouseSensZ)
			scroll = -scroll;

		objMoveSens = settingsscript.s.S.FMouseMove;
		if (settingsscript.s.S.BInvertMouseMove)
			objMoveSens = -objMoveSens;

		objRotSens = settingsscript.s.S.FMouseRot;
		if (settingsscript.s.S.BInvertMouseRot)
			objRotSens = -objRotSens;

		isSmoking = false;

		if (input.smoke) {
			// Only the first worn item that has an edible is consumed per frame; the break stops
			// later worn items from being used. Smoke charge builds only when that item is a smoke
			// with hp above zero, and it is released as particles later in this method once
			// smoking stops.
			for (int i = 0; i < weared.Length; i++) {
				if (weared[i] != null && weared[i].edible != null) {
					if (weared[i].edible.isSmoke) {
						if (weared[i].edible.hp > 0f) {
							smokeCharged += Time.deltaTime * smokeParticleChargeSpeed;
						}
					}
					survival.Eat (weared[i].edible.Eat (out tempShitValue, out tempHpValue, out tempWaterValue, true, false), tempShitValue, tempHpValue, tempWaterValue);
					if (!weared[i].edible.dontShowStats) {
						statsShowTime = Time.time;
					}
					isSmoking = true;
					break;
				}
			}
		}

		// Humming is blocked while smoking. A first press, or a change of the selected hum, plays
		// the start clip, and after 75% of its length the matching clip from humClips replaces it.
		if (input.hum && !isSmoking) {
			if (!humming || humSwitched) {
				humSwitched = false;
				humSource.clip = humStartClips[selectedHum];
				humStart = true;
				humStartTime = Time.time + humSource.clip.length * 0.75f;
			} else if (humStart && Time.time >= humStartTime) {
				humStart = false;
				humSource.clip = humClips[selectedHum];
			}
			humming = true;
			if (!humSource.isPlaying)
				humSource.Play ();
			// Scroll steps the hum index one at a time and keeps it inside 0 .. humClips.Length-1,
			// so the indexes into humStartClips and humStimulValues assume those arrays are at
			// least as long as humClips.
			if (scroll > 0 && selectedHum < humClips.Length - 1) {
				selectedHum++;
				humSwitched = true;
			}
			if (scroll < 0 && selectedHum > 0) {
				selectedHum--;
				humSwitched = true;
			}
			// While the left button is up the mouse shapes the hum instead of looking: X changes
			// the volume (0 .. maxHumVolume) and Y changes the note in semitones, converted to
			// pitch as 2^(note/12); a note of 12 gives pitch 2, -12 gives 0.5, 0 gives 1. BCanLook
			// lets the mouse look again while the left button is held.
			if (!input.lmb) {
				inputHumVolume = Mathf.Clamp (inputHumVolume + input.lookX * humVolumeSens, 0f, maxHumVolume);
				humNote = Mathf.Lerp (humNote, Mathf.Clamp (humNote + input.lookY * humPitchSens, minHumNote, maxHumNote), Time.deltaTime * humLerp);
				humPitch = Mathf.Pow (2f, humNote / 12f);
			}
			humVolume = Mathf.Lerp (humVolume, inputHumVolume, Time.deltaTime * humLerp);
			humSource.volume = humVolume;
			humSource.pitch = humPitch;
		} else {
			// Releasing the hum fades the volume out with the same lerp rate and stops the source
			// only once it is below 0.01, so the sound does not cut off abruptly.
			humVolume = Mathf.Lerp (humVolume, 0f, Time.deltaTime * humLerp);
			humSource.volume = humVolume;
			humming = false;
			if (humVolume < 0.01f) {
				humSource.Stop ();
			}
		}
		// The stimulus value tracks the actual source volume scaled per selected hum, so it also
		// fades out after release.
		humStimul.SetAudioValue (humSource.volume * humStimulValues[selectedHum]);

        // Prompt flags are cleared here and set again by the helpers called later in this frame.
        canTab = false;
		BcanE = false;

        // The recenter button does two jobs: a hold longer than holdButtonTime enables
        // recentering, while a short tap can trigger the right-hand grip further down. The press
        // time is stored so the hold length can be measured.
        if ( input.recenterDown ) {
            pressedRecenter = Time.time;
            BcanRecenter = false;
        }

        if ( input.recenter ) {
            if ( ( Time.time - pressedRecenter ) > mainscript.holdButtonTime ) {
                BcanRecenter = true;
            }
        }
        else {
            // Once the last press is older than holdButtonTime and the button is up, the
            // right-hand grip is allowed again.
            if ( (Time.time - pressedRecenter) > mainscript.holdButtonTime) {
                BcanRightHandGrip = true;
            }
        }

        if ( mainscript.IsVR() ) {
            VRCamSkyParent.rotation = CamParent.rotation;
        }

        // Mouse look is allowed only with the cursor locked and no rotating, leaning, looking,
        // other view, tuning or reloading in progress; while humming it is allowed only when the
        // left button is held, because otherwise the mouse is shaping the hum.
        BCanLook = mainscript.s.crsrLocked && !rotating && !Bleaning && !Blooking && !otherView() && !BProtating && !reloading && !Etuning && (!humming || input.lmb);

        // The helper transforms are recreated whenever they are missing, so code that uses them
        // can assume they exist after this point.
        if ( usingHand == null ) {
            usingHand = new GameObject ().transform;
            usingHand.gameObject.name = "usingHand";
        }
        if ( nearestHand == null ) {
            nearestHand = new GameObject ().transform;
            nearestHand.gameObject.name = "nearestHand";
        }
        if ( nearestLeg == null ) {
            nearestLeg = new GameObject ().transform;
            nearestLeg.gameObject.name = "nearestLeg";
        }
        PickedUpPointCheck();

		// Toggling the hidden camera detaches it to the player's parent, copying the main camera's
		// FOV, so it stays where it was dropped; turning it off parents it back to the main
		// camera. In both cases it starts from the main camera's pose.
		if ( inputscript.i.GetKeyDown( inputscript.IN.smalldropcam ) ) {
			hiddenCamEnabled = !hiddenCamEnabled;
			hiddenCam.SetActive( hiddenCamEnabled );
			if ( hiddenCamEnabled ) {
				hiddenCam.GetComponent<Camera>().fieldOfView = Cam.fieldOfView;
				hiddenCam.transform.parent = this.transform.parent;
			} else {
				hiddenCam.transform.parent = Cam.transform;
			}
			hiddenCam.transform.position = Cam.transform.position;
			hiddenCam.transform.rotation = Cam.transform.rotation;
		}

		// When the player moves too far from the hidden camera it is switched off and snapped back
		// onto the main camera; hiddenCamEnabled itself is left unchanged.
		if ( hiddenCamEnabled ) {
			if ( ( transform.position - hiddenCam.transform.position ).sqrMagnitude > 2500f ) { // 50m distance difference in the player and the camera
				hiddenCam.SetActive( false );
				hiddenCam.transform.parent = Cam.transform;
				hiddenCam.transform.position = Cam.transform.position;
				hiddenCam.transform.rotation = Cam.transform.rotation;
			}
		}

        gyro.transform.position = transform.position;

        // Everything below is skipped while time is frozen, so pausing also freezes audio fades,
        // movement and the dead/alive character setup.
        if ( Time.timeScale == 0f )
            return;

		// dt is refreshed only further down in this method, so the regen and ringing steps here
		// use the previous frame's delta. Hearing regenerates up to 1 and never drops in this
		// step, since the lower clamp bound is its current value.
		if ( hearing < 1f )
			hearing = Mathf.Clamp( hearing + dt * hearRegen, hearing, 1f );
		// Ear ringing rises at earRingingGain until it reaches the target; after that the target
		// decays at earRingingRegen and the ringing is capped to it, so the sound follows the
		// target down until both reach zero and the source stops.
		if ( earRinging < earRingingTarget ) {
			earRinging += dt * earRingingGain;
		} else {
			if ( earRingingTarget > 0f )
				earRingingTarget -= dt * earRingingRegen;
		}
		if ( earRinging > earRingingTarget ) {
			earRinging = earRingingTarget;
		}
		if ( earRinging > 0f ) {
			if ( !EarRingSource.isPlaying )
				EarRingSource.Play();
			EarRingSource.volume = Mathf.Clamp(earRinging, 0f, 1f);
			EarRingSource.panStereo = earRingDir;
		} else {
			if ( EarRingSource.isPlaying )
				EarRingSource.Stop();
		}

        showSleepText = false;
        if ( seat != null && seat.showSleepText ) {
            showSleepText = true;
        }

        GetLook();

        // The rigidbody is non-kinematic and movement is marked loaded only when the current main
        // map is on its first run; otherwise the body is held kinematic.
        if ( menuhandler.s.currentMainMap.firstRun ) {
            if ( RB != null ) {
                RB.isKinematic = false;
            }
            loadedmove = true;
        }
        else {
            if ( RB != null ) {
                RB.isKinematic = true;
            }
        }

        SetOutSideAudio();

        // While sitting the head lerps toward THeadDir (outside VR) and the body is forced fully
        // upright (duckValue 1).
        if (Bsitting)
        {
            TStandHeadPos.position = TdefStandPos.position;
            lastTh = Th.position;
            if ( !mainscript.IsVR() ) {
                Th.position = Vector3.Lerp(Th.position, THeadDir.position, FHeadLerp * dt);
            }
            
            duckValue = 1f;
            // The root rigidbody is cached as the vehicle body only when it differs from the
            // player's own RB; its velocity feeds the car head bob, and leaving the seat clears
            // both.
            if ( parentRigidbody == null && transform.root.GetComponent<Rigidbody>() != null && RB != transform.root.GetComponent<Rigidbody>() ) {
                parentRigidbody = transform.root.GetComponent<Rigidbody>();
            }
            PRBV = parentRigidbody == null ? Vector3.zero : parentRigidbody.velocity;
            if ( Time.timeScale != 0f ) {
                if ( settingsscript.s.S.BDriveHeadBob ) {
                    THeadBob.position = THeadLean.position + anim.CarHeadBob(dt, PRBV, died, THeadBob.right, THeadBob.up, THeadBob.forward);
                } else {
                    THeadBob.position = THeadLean.position;
                }
            }
        } else {
            if ( !mainscript.IsVR() ) {
                Th.position = Vector3.Lerp(Th.position, THeadLean.position, FHeadLerp * dt);
            }
            PRBV = Vector3.zero;
            parentRigidbody = null;
        }

		// While dead the controller is shifted by the offset between the ragdoll head and Th, so
		// the view follows the ragdoll.
		if ( died ) {
			if ( ragdolHeadPos != null ) {
				transform.position += ragdolHeadPos.position - Th.position;
			}
			DeathLook();
		}

        // In dev mode F9 toggles death: a dead player respawns when connected to a session and
        // revives locally otherwise.
        if (settingsscript.s.S.BDevMode && Input.GetKeyDown(KeyCode.F9)) {
            if (died) {
                if ( syncScript.IsConnected() ) {
                    Respawn();
                } else {
                    Revive();
                }
            }
            else {
                Death();
            }
        }

		// The hand/head target is parented to Th in other views, while sleeping or with
		// binoculars, and to the camera otherwise. enabledCharacter 2 always shows the body on
		// layer 0; 0 hides it, any other value shows it; in those two cases the meshes use layer 0
		// only in the other views and layer 12 in first person.
		if ( died ) {
			CharacterRoot.gameObject.SetActive( false );
			if ( otherView() || mainscript.s.sleeping || Bbinoculars ) {
				anim.HHTarget.parent = Th;
				anim.HHTarget.position = Th.position;
				anim.HHTarget.rotation = Th.rotation;
			} else {
				anim.HHTarget.parent = Cam.transform;
				anim.HHTarget.position = Cam.transform.position;
				anim.HHTarget.rotation = Cam.transform.rotation;
			}
		} else {
			if ( settingsscript.s.playerOutfitSettings.outfitToSave.enabledCharacter == 2 ) {
				CharacterRoot.gameObject.SetActive( true );
				for ( int i = 0; i < CharacterMesh.Length; i++ ) {
					CharacterMesh[i].layer = 0;
				}
				if ( otherView() || mainscript.s.sleeping || Bbinoculars ) {
					anim.HHTarget.parent = Th;
					anim.HHTarget.position = Th.position;
					anim.HHTarget.rotation = Th.rotation;
				} else {
					anim.HHTarget.parent = Cam.transform;
					anim.HHTarget.position = Cam.transform.position;
					anim.HHTarget.rotation = Cam.transform.rotation;
				}
			}
			else {
				if ( settingsscript.s.playerOutfitSettings.outfitToSave.enabledCharacter == 0 ) {
					CharacterRoot.gameObject.SetActive( false );
				}
				else {
					CharacterRoot.gameObject.SetActive( true );
				}
				if ( otherView() || mainscript.s.sleeping || Bbinoculars ) {
					for ( int i = 0; i < CharacterMesh.Length; i++ ) {
						CharacterMesh[i].layer = 0;
					}
					anim.HHTarget.parent = Th;
					anim.HHTarget.position = Th.position;
					anim.HHTarget.rotation = Th.rotation;
				} else {
					for ( int i = 0; i < CharacterMesh.Length; i++ ) {
						CharacterMesh[i].layer = 12;
					}
					anim.HHTarget.parent = Cam.transform;
					anim.HHTarget.position = Cam.transform.position;
					anim.HHTarget.rotation = Cam.transform.rotation;
				}
			}

			// Hand positions are updated only while alive.
			UpdHandPos ();
		}

		// Without a mind, or while sleeping, only the zoom/FOV state updates (and not even that
		// while sleeping) and the rest of the frame is skipped, so no movement, interaction or
		// camera-mode logic runs.
		if ( !mind || mainscript.s.sleeping ) {
            if ( Bsitting && !mainscript.IsVR() ) {
                Th.position = THeadDir.position = THeadBob.position; // ez van, mert a lean miatt jobburl vannak bepozicionálva 
            }
            if ( !mainscript.s.sleeping ) {
                if ( input.zoom || ( pickedUp == null && input.rmb ) ) {
                    zooming = true;
                }
                // The zoom factor eases to 0.4 at rate 10 and back to 1 at rate 20, so zooming out
                // is faster; with a 90° setting the zoomed FOV approaches 36°.
                FmFovZoom = zooming ? Mathf.Lerp( FmFovZoom, 0.4f, dt * 10f ) : Mathf.Lerp( FmFovZoom, 1f, dt * 20f );
                if ( Bdriving || Bsitting ) {
                    currentFieldOfView = settingsscript.s.S.FFieldOfViewCar * FmFovZoom;
                } else {
                    currentFieldOfView = settingsscript.s.S.FFieldOfViewFoot * FmFovZoom;
                }
            }
            return;
        }

        // Bdriving is cleared every frame before it can be set again by the helpers below.
        Bdriving = false;

        FallDamage();

		EquippedNow = false;

        // ---> do stuff when you're alive <---

        if (input.zoom || (pickedUp == null && input.rmb))
			zooming = true;
        FmFovZoom = zooming ? Mathf.Lerp( FmFovZoom, 0.4f, dt * 10f ) : Mathf.Lerp( FmFovZoom, 1f, dt * 20f );

        pissing = input.piss;
		// The valve eases open only while pissing with a non-empty bladder. Once the tank drops to
		// 0.01 or less, emptiedBladder latches and keeps the valve closing until the button is
		// released.
		piss.valve = Mathf.Lerp(piss.valve, pissing && !emptiedBladder ? 1f : 0f, dt * 3f);
		if ( pissing ) {
			if ( piss.Tank.F.GetAmount() <= 0.01f ) {
				emptiedBladder = true;
			}
		} else {
			emptiedBladder = false;
		}

		// The stream is aimed at the look point raised by 0.25 units.
		piss.transform.forward = HlookPoint - piss.transform.position + Vector3.up * 0.25f;


		// Holding the target button for more than 0.5 s removes the current marker.
		if ( input.target ) {
			targetHeldValue += dt;
			if ( targetHeldValue > 0.5f && currentTarget != null ) {
				Destroy (currentTarget);
			}
		}
		// A second press within 0.5 s of the last release, when not already following, attaches
		// the marker to the head; otherwise it is placed at the raycast hit and parented to the
		// hit collider, or 15 units ahead of the camera if nothing is hit. The marker is created
		// only once and reused.
		if ( input.targetDown ) {
			Vector3 targetPosition = Vector3.zero;
			targetParent = null;
			if ( ( Time.time - targetReleasedTime ) < 0.5f && !targetFollow ) {
				targetFollow = true;
				targetParent = Th;
				targetPosition = Th.position;
			} else {
				targetFollow = false;
				RaycastHit targetRayHit;
				if ( Physics.Raycast( Cam.transform.position, Cam.transform.forward, out targetRayHit, Mathf.Infinity, (int)targetLayer ) ) {
					targetPosition = targetRayHit.point;
					targetParent = targetRayHit.collider.transform;
				} else {
					targetPosition = Cam.transform.position + Cam.transform.forward * 15f; }
			}
			if ( currentTarget == null ) {
				currentTarget = Instantiate (targetPrefab) as GameObject;
				currentTarget.AddComponent<visszarako>();
			}
			
			currentTarget.transform.position = targetPosition;
			if ( targetParent != null )
				currentTarget.transform.parent = targetParent;
		}
		if ( input.targetUp ) {
			targetHeldValue = 0;
			targetReleasedTime = Time.time;
		}
		if ( input.useDown ) {
			usePressedTime = Time.time;
		}

		if ( input.useDown ) {
			pressedUse = Time.time;
		}
		// releasedJump is set once jump is released and feeds the ladder gravity check below.
		if ( !input.jump ) {
			releasedJump = true;
		}
		if ( !input.lmb ) {
			drank = false;
			filled = false;
		}
		// ladder stays true only while ladderV counts down from a positive value; once it reaches
		// zero, ladder ends and TLadder is cleared. Sitting freezes this countdown.
		if ( !Bsitting ) {
			if ( ladderV > 0 ) {
				ladder = true;
				ladderV--;
			} else {
				ladder = false;
				TLadder = null;
			}
		}

		// Gravity is off only on a ladder after jump has been released; the fly setting turns
		// gravity off in every case.
		if ( RB != null ) {
			if ( ( !releasedJump && ladder ) || !ladder ) {
				RB.useGravity = true && !kaposztaleves.s.settings.fly;
			} else {
				RB.useGravity = false && !kaposztaleves.s.settings.fly;
			}
		}

		
		heatHaze.SetActive( settingsscript.s.S.BOldHeatHaze );

		// Grass trail emission runs only while standing outside on the ground with grass enabled;
		// disabling grass also clears existing particles.
		em.enabled = ( !Bsitting && !interior && BcanJump && settingsscript.s.S.BGrass );

		if ( settingsscript.s.S.BGrass ) {
			if ( !grasstrail.IsAlive() ) {
				grasstrail.Play ();
			}
		} else {
			grasstrail.Clear ();
			grasstrail.Stop ();
		}

		// Time values are refreshed here, so uses of t and dt earlier in this method read the
		// previous frame's values.
		t = Time.time;
		dt = Time.deltaTime;
		
		if ( input.burp )
			statsShowTime = Time.time;

		// With probability fartBurpRatio the press gives a shit or fart, otherwise a burp. Shit
		// needs the level at 30% of maxShit or more and a second roll above fartShitRatio;
		// otherwise it falls back to a fart.
		if ( input.burpDown ) {
			if ( UnityEngine.Random.Range(0f, 1f) < fartBurpRatio ) {
				if ( (survival.shit >= survival.maxShit * 0.3f) && UnityEngine.Random.Range(0f, 1f) > fartShitRatio ) {
					Shit ();
				} else {
					Fart ();
				}
			} else {
				Burp ();
			}
		}

		// The map view can be entered only while sitting and not in another view. Pressing again
		// while it is open sets the time to 1 with a negative rate, so it animates back and closes
		// when the time reaches 0.
		if ( input.mapDown ) {
			if ( mapView ) {
				mapViewTime = 1f;
				mapViewTimeAdd = -mainscript.s.mapCamViewTimeAdd;
			} else {
				if ( !otherView() ) {
					if ( Bsitting ) {
						mapView = true;
						mapViewTime = 0f;
						mapViewTimeAdd = mainscript.s.mapCamViewTimeAdd;
					}
				}
			}
		}

		// The cam button is timed: a hold of 0.4 s or more enters the drop cam, or toggles follow
		// mode while already in it, and switchedCam latches so a single hold triggers only once
		// until release. A release under 0.3 s in drop cam switches back; a release outside drop
		// cam toggles between cockpit and outside view.
		if ( !mapView ) {
			if ( input.camDown ) {
				dropCamTime = 0f;
			}

			if ( !switchedCam ) {
				if ( dropCam ) {
					if ( input.camUp ) {
						if ( dropCamTime < 0.3f ) {
							SwitchBackFromDropCam();
						}
					}
					if ( input.cam ) {
						dropCamTime += dt;
						if ( dropCamTime >= 0.4f ) { // mobileinput.maxTouchTime = 0.5f
							dropCamFollow = !dropCamFollow;
							switchedCam = true;
						}
					}
				}
				else {
					if ( input.camUp ) {
						if ( camView ) {
							SwitchToCockpitView( true );
						} else {
							SwitchToOutsideView();
						}
					}
					if ( input.cam ) {
						dropCamTime += dt;
						if ( dropCamTime >= 0.4f ) {
							dropCamTime = 0f;
							dropCam = true;
							dropCamFollow = false;
							camViewBeforeDropCam = camView;
							// When entering the drop cam from first person, the camera pitch is
							// stored so the drop cam starts with the same vertical angle.
							if ( !camView ) {
								cardropcamrotX = Vector3.SignedAngle( Cam.transform.forward, Vector3.ProjectOnPlane( Cam.transform.forward, Vector3.up ), Cam.transform.right );
							}
							SwitchToOutsideView();
						}
					}
				}
			}
			if ( !input.cam ) {
				switchedCam = false;
			}
		}
		// Camera placement runs only with the cursor locked; the branches are exclusive, with the
		// car outside view taking priority over the map view.
		if ( mainscript.s.crsrLocked ) {
			if ( camView && seat != null ) {
				CarCamParent.parent = null;
				SetCamParent( null );
				if ( dropCam ) {
					// A following drop cam keeps pointing at the seat and records its pitch; a
					// free drop cam turns with look input, with pitch clamped to ±89°.
					if ( dropCamFollow ) {
						RotateCamParent( seat.transform.position - CamParent.position );
						cardropcamrotX = Vector3.SignedAngle( CamParent.forward, Vector3.ProjectOnPlane( CamParent.forward, Vector3.up ), CamParent.right );
					}
					else {
						cardropcamrotX += LOOKY; // scrubber can rotate the carcam so the new value for the drop cam is obtained here
						cardropcamrotX = Mathf.Clamp( cardropcamrotX, -89f, 89f );
						if ( mainscript.IsVR() ) {
							CamParent.RotateAround( mainCam.transform.position, Vector3.ProjectOnPlane( CamParent.right, Vector3.up ).normalized, -LOOKY );
							CamParent.RotateAround( mainCam.transform.position, Vector3.up, LOOKX );
						}
						else {
							RotateCamParent( Quaternion.Euler( -cardropcamrotX, CamParent.eulerAngles.y + LOOKX, 0f ) );
						}
					}
				}
				else {
					cardropcamrotX = Vector3.SignedAngle( CamParent.forward, Vector3.ProjectOnPlane( CamParent.forward, Vector3.up ), CamParent.right );
					// With lean held, look input moves the orbit camera offset instead of rotating
					// it; run switches the vertical axis to depth. BkeyLook inverts both, and each
					// offset is clamped to its CarCamLimit.
					if ( input.lean ) {
						carcamposX += ( BkeyLook ? -LOOKX : LOOKX ) * CarCamPosSens;
						if ( input.run ) {
							carcamposZ += ( BkeyLook ? -LOOKY : LOOKY ) * CarCamPosSens;
						}
						else {
							carcamposY += ( BkeyLook ? -LOOKY : LOOKY ) * CarCamPosSens;
						}
						carcamposX = Mathf.Clamp( carcamposX, -CarCamLimitX, CarCamLimitX );
						carcamposY = Mathf.Clamp( carcamposY, -CarCamLimitY, CarCamLimitY );
						carcamposZ = Mathf.Clamp( carcamposZ, -CarCamLimitZ, CarCamLimitZ );
					}
					else {
						carcamrotX += BkeyLook ? LOOKY : -LOOKY;
						carcamrotY += BkeyLook ? -LOOKX : LOOKX;
					}
					CarCamMov.localPosition = new Vector3( carcamposX, carcamposY, carcamposZ );
					carcamrotX = Mathf.Clamp( carcamrotX, -89f, 89f );
					CarCamRot.localRotation = Quaternion.Euler( carcamrotX, carcamrotY, 0f );
					// Scroll changes the orbit distance by scroll*dt*30, clamped between -30 and
					// -1; for example scroll 1 at dt 0.02 moves it 0.6 units. Holding recenter
					// eases distance back to -5 and offsets and angles back to their defaults.
					CarCam.localPosition = new Vector3( 0f, 0f, CarCam.localPosition.z + scroll * dt * 3f * 10f );
					CarCam.localPosition = new Vector3( 0f, 0f, Mathf.Clamp( CarCam.localPosition.z, -30f, -1f ) );
					if ( input.recenter ) {
						CarCam.localPosition = new Vector3( 0f, 0f, Mathf.Lerp( CarCam.localPosition.z, -5f, FduckLerp * dt ) );
						carcamposX = Mathf.Lerp( carcamposX, 0f, FduckLerp * dt );
						carcamposY = Mathf.Lerp( carcamposY, 0f, FduckLerp * dt );
						carcamposZ = Mathf.Lerp( carcamposZ, 0f, FduckLerp * dt );
						carcamrotX = Mathf.Lerp( carcamrotX, defcarcamrotX, FduckLerp * dt );
						carcamrotY = Mathf.LerpAngle( carcamrotY, 0f, FduckLerp * dt );
					}
					if ( seat.rootOrigin ) {
						CarCamParent.position = seat.transform.root.position + seat.transform.root.up;
					}
					else {
						CarCamParent.position = seat.transform.position + seat.transform.up;
					}
					// Eases the car camera's up axis toward world up so vehicle roll does not tilt
					// the view.
					CarCamParent.rotation = Quaternion.Lerp( CarCamParent.rotation, Quaternion.FromToRotation( CarCamParent.up, Vector3.up ) * CarCamParent.rotation, Time.deltaTime * 20f ); // fix side to side headbob

					if ( seat.RB != null ) {
						// The camera swings toward the direction of travel at a rate set by the
						// larger of two factors: speed in km/h (m/s × 3.6) between the min and
						// max, and the angle between the camera and the velocity (10°..90°), which
						// counts only above 5 km/h and is scaled by a second speed range.
						CarCamLerpValue = dt * carCamLerpCarSpeed * Mathf.Max(
							Mathf.InverseLerp( carCamLerpCarSpeedMin, carCamLerpCarSpeedMax, seat.RB.velocity.magnitude * 3.6f ),
							Mathf.InverseLerp( 10f, 90f, Vector3.Angle(CarCamParent.forward, seat.RB.velocity) * ((seat.RB.velocity.magnitude * 3.6f) > 5f ? 1f : 0f) * Mathf.InverseLerp( carCamLerpCarAngleSpeedMin, carCamLerpCarAngleSpeedMax, seat.RB.velocity.magnitude * 3.6f ) )
							);
						CarCamParent.forward = Vector3.Lerp( CarCamParent.forward, seat.RB.velocity.normalized, CarCamLerpValue );
					}

					MoveCamParent( CarCam.position );
					if( mainscript.IsVR() ) {
						CamParent.forward = CarCamMov.position - CamParent.position;
					}
					else {
						CamParent.forward = CarCamMov.position - CamParent.position;
					}

				}
				// The audio listener follows whichever camera position is active.
				TAudioListener.position = CamParent.position;
			} else if ( mapView ) {
				if ( input.lean ) {
					
					mapViewSpeed = Mathf.Lerp( mainscript.s.mapCamViewMinLeanSpeed, mainscript.s.mapCamViewMaxLeanSpeed, mapViewHeightLerp );
					mapViewX += LOOKX * Time.deltaTime * mapViewSpeed;
					mapViewY += LOOKY * Time.deltaTime * mapViewSpeed;
				}
				if ( input.recenter ) {
					mapViewX = Mathf.Lerp( mapViewX, 0f, Time.deltaTime * 20f );
					mapViewY = Mathf.Lerp( mapViewY, 0f, Time.deltaTime * 20f );
				}
				mapViewBorder = Mathf.Lerp(mainscript.s.mapCamViewMinLean, mainscript.s.mapCamViewMaxLean, mapViewHeightLerp);
				mapViewX = Mathf.Clamp( mapViewX, -mapViewBorder, mapViewBorder );
				mapViewY = Mathf.Clamp( mapViewY, -mapViewBorder, mapViewBorder );
				// mapViewTime moves between 0 and 1 at mapViewTimeAdd per second and blends the
				// camera from the head to a point above the player; scroll moves the height
				// between the min and max map heights.
				mapViewTime += mapViewTimeAdd * Time.deltaTime;
				if ( mapViewTime <= 0f ) {
					mapView = false;
				}
				SetCamParent( null );
				mapViewHeightLerp += -scroll * mainscript.s.mapCamViewChange;
				mapViewHeightLerp = Mathf.Clamp(mapViewHeightLerp, 0f, 1f);
				mapViewTargetPos = transform.position + Vector3.up * Mathf.Lerp( mainscript.s.mapCamViewMinHeight, mainscript.s.mapCamViewMaxHeight, mapViewHeightLerp ) + BodyRot.forward * mapViewY + BodyRot.right * mapViewX;
				MoveCamParent( Vector3.Lerp( Th.position, mapViewTargetPos, mapViewTime ) );
				mapViewTargetRot = Quaternion.LookRotation( Vector3.down, Vector3.ProjectOnPlane( BodyRot.forward, Vector3.up ) );
				mapViewLookLerp = Mathf.InverseLerp( 0f, mainscript.s.mapCamViewLookLerp, mapViewTime );
				// During the opening blend the rotation interpolates from the head toward straight
				// down, aligned to the body's forward; after that it eases toward that target.
				if ( mapViewTime < mapViewLookLerp ) {
					RotateCamParent( Quaternion.Lerp( Th.rotation, mapViewTargetRot, mapViewLookLerp ) );
				} else {
					RotateCamParent( Quaternion.Lerp( CamParent.rotation, mapViewTargetRot, Time.deltaTime * mainscript.s.mapCamViewRotLerp ) );
				}
				TAudioListener.position = CamParent.position;
			} else if ( Bbinoculars ) {
				// Binoculars and the default first-person view both attach the camera to the head
				// and the car camera rig to the player.
				SetCamParent( Th );
				CarCamParent.parent = transform;
				TAudioListener.position = Th.position;
			} else {
				SetCamParent( Th );
				CarCamParent.parent = transform;
				TAudioListener.position = Th.position;
			}
		}

		interior = interiorsens.sensed && interiorsens.T != null;

		if ( lastCar == null || !otherView() )
			ppc.h = CamParent;

        canGetOut = false;

        // The player gets out automatically while sitting only when no drive, use, rotate or turn
        // interaction is available, the seat was not just taken, movement has loaded and no other
        // view is active, and CanGetOut finds a position.
        if ( Bsitting && !canDrive && !BcanUse && !sat && loadedmove && !otherView() ) {
            Vector3 getOutPos = Vector3.zero;
            if ( !canRotate && !BcanTurn ) {
                if ( CanGetOut( out getOutPos ) ) {
                    GetOut( getOutPos, false );
                }
            }
        }

        // Touching the ground restores the wall jump and duck jump and ends god mode that lasts
        // until grounded.
        BcanJump = grounded.sensed;

		if(BcanJump) {
			BcanWallJump = true;
			BduckJumped = false;
			BcanDuckJump = true;
			godModeTillGrounded = false;
		} else {
			TStandHeadPos.position = TdefStandPos.position;
		}
		
		if(Bpickedup) {
			// With a right-hand-holdable item picked up and the right hand free, a short tap of
			// recenter equips it, while a long hold recenters; items that cannot be held in the
			// right hand recenter on any recenter input.
			if ( ( pickedUp != null ) && pickedUp.canHoldRightHand && ( inHandP == null ) && BcanRightHandGrip ) {
				canTab = true;
				TabText = ls.l.g(ls.w.equip);
				if ( input.recenterUp && ( Time.time - pressedRecenter ) < mainscript.holdButtonTime ) {
                    RightHandGrip();
                }
				else if ( input.recenter ) {
                    if ( BcanRecenter || ( !pickedUp.canHoldRightHand ) ) {
                        Recenter();
                    }
				}
			} else {
                if ( input.recenter ) {
                    if ( BcanRecenter || ( !pickedUp.canHoldRightHand ) ) {
                        Recenter();
                    }
                }
			}
		} else {
            // Holding recenter while sitting in a lean seat resets the head lean and eases the
            // view angles to zero pitch and the seat's default yaw.
            if ( input.recenter && !otherView() && Bsitting && !seat.lookInsteadOfLean ) {
				THeadLean.position = TStandHeadPos.position;
				FxRot = Mathf.Lerp(FxRot, 0f, FduckLerp * dt);
				FyRot = Mathf.Lerp(FyRot, seat.defYrot, FduckLerp * dt);
			}
		}

		// Wind volume follows the root body's speed in km/h scaled to 0..1 by FwindVolumeMaxSpeed
		// (for example 36 km/h against a max of 72 gives 0.5). It is silenced inside a car with
		// closed doors and in the drop cam, scaled by CamViewWindVolumeModifier in other views,
		// and multiplied by the ambient modifier when available.
		if ( transform.root.GetComponent<Rigidbody>() != null ) {
			SwindSource.volume = Mathf.Lerp( SwindSource.volume, ( (otherView() ? ( (dropCam ? 0f : CamViewWindVolumeModifier) ) : 1f ) * ( ( Car != null && (interiorDoorsValue <= 0.01f) ) ? 0f :  Mathf.InverseLerp(0f, FwindVolumeMaxSpeed, transform.root.GetComponent<Rigidbody>().velocity.magnitude * 3.6f ) ) ) * ( napszakvaltakozas.s != null ? napszakvaltakozas.s.ambientSoundModifier : 1f ), FwindVolumeLerp * dt );
		} else {
			SwindSource.volume = Mathf.Lerp( SwindSource.volume, 0f, FwindVolumeLerp * dt );
		}
		// The source is disabled below 0.05 volume and re-enabled above it.
		if ( SwindSource.volume < 0.05f ) {
			if ( SwindSource.enabled ) {
				SwindSource.enabled = false;
			}
		} else {
			if ( !SwindSource.enabled ) {
				SwindSource.enabled = true;
			}
		}

        DrawRays();

        Bleaning = false;
		Blooking = false;
        

		// --- sitting leaning, can be standing ---

		if (Bdriving || Bsitting)
        {
            // While seated, outside VR and not in another view, the camera rig is zeroed locally
            // each frame so it follows the head.
            currentFieldOfView = settingsscript.s.S.FFieldOfViewCar * FmFovZoom;
            if ( !otherView() && !mainscript.IsVR() ) {
				CamParent.localEulerAngles = Vector3.zero;
				CamParent.localPosition = Vector3.zero;// damege shake mukodik
			}

			if ( !otherView() ) {
				// In seats set to look instead of lean, holding lean turns the camera up to ±90°
				// in each axis and releasing eases it back. In other seats, lean moves the head:
				// forward with look Y, or up when running, sideways with look X, and up with
				// scroll × 50.
				if ( seat.lookInsteadOfLean ) {
					if ( input.lean ) {
						leancharge += dt;
						Blooking = true;
						if ( ( rotatings == null ) && !BProtating && !Etuning ) {
							FLookXRot = Mathf.Clamp( FLookXRot - LOOKY, -90f, 90f );
							FLookYRot = Mathf.Clamp( FLookYRot + LOOKX, -90f, 90f );
						}
						lookTime = t;
					} else {
						FLookXRot = Mathf.Lerp( FLookXRot, 0f, dt * 10f );
						FLookYRot = Mathf.Lerp( FLookYRot, 0f, dt * 10f ); // lerps the camera back way slower than the head goes
					}
					CamParent.localEulerAngles = new Vector3( FLookXRot, FLookYRot, 0f );
				} else {
					FLookXRot = 0f;
					FLookYRot = 0f;
					FLookPos = 0f;
					if ( input.lean ) {
						Bleaning = true;
						THeadLean.position += dt * FsensLean * ( ( input.run ? BodyRot.up : Vector3.ProjectOnPlane( Th.forward, BodyRot.up ).normalized ) * LOOKY + Th.right * LOOKX + BodyRot.up * scroll * 5f * 10f );
					}
				}
			}
        }

		// --- standing and running ---

		else {
            currentFieldOfView = settingsscript.s.S.FFieldOfViewFoot * FmFovZoom;

			// Scrolling up while fully standing and able to duck raises the look height offset
			// within -FminLook .. FmaxLook instead of changing stance.
			if ( CanDuck() ) { // deactivates changing head look pos when leaning
				if ( scroll > 0f && duckValue > 0.95f ) // not stance change, just looking at the ground
					FLookPos = Mathf.Clamp(FLookPos + scroll * 0.05f, -FminLook, FmaxLook);
			}
			// A tap of lean held for less than 0.2 s toggles the standing lean mode; longer holds
			// only free-look.
			if ( input.leanUp && leancharge < 0.2f ) {
				standLean = !standLean;
			}

			if ( input.lean ) {
				leancharge += dt;
				Blooking = true;
				if ( ( rotatings == null ) && !BProtating && !Etuning ) {
					if ( !reloading ) { // in gun reload script
						FLookXRot = Mathf.Clamp( FLookXRot - LOOKY, -90f, 90f );
						FLookYRot = Mathf.Clamp( FLookYRot + LOOKX, -90f, 90f );
					}
					if ( !mainscript.IsVR() ) {
						CamParent.localEulerAngles = new Vector3(FLookXRot, FLookYRot, 0f);
					}
				}

				if ( !standLean ) {
					THeadLean.position = Vector3.Lerp(THeadLean.position, THeadDir.position + Vector3.up * FLookPos, dt * 10f );
				}

				lookTime = t;
			} else {

				if ( standLean ) {

					Blooking = true;
					THeadLean.position += dt * FsensLean * ( ( input.run ? BodyRot.up : Vector3.ProjectOnPlane( Th.forward, BodyRot.up ).normalized ) * LOOKY + Th.right * LOOKX + BodyRot.up * scroll * 5f * 10f );
				} else {
					THeadLean.position = Vector3.Lerp( THeadLean.position, THeadDir.position, dt * 10f );
				}

				leancharge = 0f;
				// For 0.5 s after lean is released the camera eases back to the head; after that
				// it is snapped to the head's local origin.
				if ( ( t - lookTime ) < 0.5f ) {
					// timer resets on leanup
					if ( !mainscript.IsVR() ) {
                        RotateCamParent( Quaternion.Lerp(CamParent.rotation, Th.rotation,  10f * dt ) );
						MoveCamParent( Vector3.Lerp( CamParent.position, Th.position,  10f * dt ) );
                    }
					FLookXRot = 0f;
					FLookYRot = 0f;
					FLookPos = 0f;
				} else {
					if ( !mainscript.IsVR() ) {
						CamParent.localEulerAngles = Vector3.zero;
						CamParent.localPosition = Vector3.zero;
					}
                    FLookXRot = 0f;
                    FLookYRot = 0f;
					FLookPos = 0f;
                }
			}

			// On a ladder the ladder movement replaces the normal direction and move steps.
			if ( ladder ) {
				GetM();
				LadderMove();
			} else {
				GetDir();
				GetM(); // headbob and controls, using basic input script now
				Move();
			}
		}

		if ( standLean ) {
			// In standing lean the head is kept within FleanDist of the average of the stand,
			// prone and current head positions; seated lean clamps it around the standing head
			// position.
			Vector3 average = ( TStandHeadPos.position + TProneHeadPos.position + THeadDir.position ) * 0.3333f;
			THeadLean.position = average + Vector3.ClampMagnitude( THeadLean.position - average, FleanDist );
		} else {
			if ( Bsitting ) {
				THeadLean.position = TStandHeadPos.position + Vector3.ClampMagnitude( THeadLean.position - TStandHeadPos.position, FleanDist );
			}
		}

        SetAllCamFov();

		// These helpers rebuild the prompts and flags cleared earlier and compute lookPoint, which
		// the tank search below uses.
		Boolsfalse();
        InventoryStuff();
        LookPointCalc();

        partslotscript scannedSlot = null;
        if (pickedUp != null)
        {
            if (pickedUp.part != null)
            {
                scannedSlot = pickedUp.part.Scan();
            }
            if (pickedUp.tank != null)
            {
                if ( !pickedUp.tank.noFillThis ) {
					// Tank caps near the look point are bubble-sorted by distance from the player,
					// nearest first. The first cap that has an open valve, belongs to a different
					// tank and allows filling is selected, and DrinkFill uses it further down.
					Collider[] caps = Physics.OverlapSphere(lookPoint, mainscript.s.defTankRadius, (int)mainscript.s.tankLayer);
					for ( int i = 0; i < caps.Length; i++ ) {
						for ( int j = 1; j < (caps.Length-i); j++ ) {
							if ( (caps[j].transform.position - transform.position).sqrMagnitude < (caps[j-1].transform.position - transform.position).sqrMagnitude ) {
								Collider swap = caps[j];
								caps[j] = caps[j-1];
								caps[j-1] = swap;
							}
						}
					}
					
					foreach ( Collider capCollider in caps ) {
						tankcapscript cap = capCollider.GetComponent<tankcapscript>();
						if ( cap != null ) {
							if ( ( !cap.Tank.noFillThis ) && ( cap.valve > 0f ) && ( cap.Tank != pickedUp.tank ) ) {
								LMB = ls.l.g(ls.w.fill);
								selectedCap = cap;
								drank = true;
								noLMBUse = true;
								BLMB = true;
								break;
							}
						}
					}
                }
            }
        } else {
            // With nothing in hand, releasing the remove button takes off the first worn item that
            // has an edible, or else the first worn item of any kind.
            if ( input.removesunglassesUp ) {
                bool removedfaceguard = false;
                for ( int i = 0; i < weared.Length; i++ ) {
                    if ( weared[i] != null ) {
                        if ( weared[i].edible != null ) {
                            TakeOff(i);
                            removedfaceguard = true;
                            break;
                        }
                    }
                }
                if ( !removedfaceguard ) {
                    for ( int i = 0; i < weared.Length; i++ ) {
                        if ( weared[i] != null ) {
                            TakeOff(i);
                            break;
                        }
                    }
                }
            }
        }

		RayStuff();

		if ( rotatings == null )
			pressedUseuse = null;


		// While push-gripping, the nearest hand moves to the grip point, and the joint is
		// connected to the car's rigidbody the first time it is free. pushGripDistance is compared
		// with a squared distance. A push press stops gripping unless pushgripnow is still set;
		// any frame without a push press clears that flag.
		if ( pushgripping && ( pushgrip != null ) ) {

			if ( pushgrip.HT == null ) {
				MoveNearestHand( pushgrip.transform );
			}
			else {
				MoveNearestHand( pushgrip.HT );
			}
			if ( ( pushGripJoint.connectedBody == null ) && ( pushgrip.car.RB != null ) ) {
				pushGripJoint.connectedBody = pushgrip.car.RB;
			}
			if ( ( transform.position - pushgrip.transform.position ).sqrMagnitude > pushGripDistance ) {
				StopPushGripping();
			} else {
				pushgrip.steerValue = input.steer;
				BodyRot.Rotate( BodyRot.up, pushgrip.GetRot(), Space.World );
				if ( input.pushDown ) {
					if ( !pushgripnow ) {
						StopPushGripping();
					}
				} else {
					pushgripnow = false;
				}
			}
		}

		// The list of usables already slide-turned is cleared only once both use and the left
		// button are released, so each can be turned once per hold.
		if ( !input.use && !input.lmb ) {
			if( alreadySlideTurnedUsables.Count > 0 )
				alreadySlideTurnedUsables.Clear();
		}

		// An item is mounted into the scanned slot only after the frame in which it was picked up
		// and while the throw force is below its minimum.
		if ( pickedUp != null && scannedSlot != null && !BnowPickedUp && throwForce < minThrowForce ) {
			MountFunc (scannedSlot);
		}
		if ( pickedUp != null && selectedCap != null && pickedUp.tank != null ) {
			DrinkFill(pickedUp.tank, selectedCap, canDrink);
		}
		canDrink = false;

		if (Bpickedup && releasedF && !BAttach && input.pickupUp && !canusetube)
			Drop();
        
		// The selected cap and canDrink last only this frame and must be found again next frame.
		selectedCap = null;
		
		ReloadStuff();
		
		// Without an item in hand the weight multipliers go back to 1.
		if (pickedUp != null || inHandP != null)
			PickedUpForceAdd();
		else {
			weightM = 1f;
			weightM2 = 1f;
		}
		
        // While the item is manipulated with the right button, look still turns the view on the
        // axes the item flags through mx and my.
        if (BCanLook) {
			if(!scrubbing) {
				ghostHead.localEulerAngles = Vector3.zero;
				gRotX=0f;
				gRotY=0f;
				Look(true, true);
			}
		} else if(pickedUp != null) {
			if (pickedUp.moveWithRot) {
				if (mx || my) {
					if (input.rmb && !input.mmb && !scrubbing) {
						ghostHead.localEulerAngles = Vector3.zero;
						gRotX=0f;
						gRotY=0f;
						Look(mx, my);
					}
				}
			}
		}

		// Scrubbing moves a ghost head within ±scrubLimit; when it reaches a limit on either axis,
		// the real view turns as well.
		if (BCanLook || (pressedScrubbingTime > pressedLeanTime)) {
			if (scrubbing) {
				gRotX = Mathf.Clamp(gRotX - LOOKY, -scrubLimitY, scrubLimitY);
				gRotY = Mathf.Clamp(gRotY + LOOKX, -scrubLimitX, scrubLimitX);
				if(BCanLook)
					ghostHead.localEulerAngles = new Vector3(gRotX, gRotY, 0f);
				else
					ghostHead.rotation = Cam.transform.rotation;

				if (gRotX == scrubLimitY || gRotX == -scrubLimitY || gRotY == -scrubLimitX || gRotY == scrubLimitX) {
					Look(true, true);
				}
			}
		}

        // MOVE CROUCHING
        if ( Bduck && lastDucked ) {
			// While ducking by key, the body is pushed down to ctrlDuckValue, or rises toward it
			// by the amount CanStandUp allows.
			if ( duckValue > ctrlDuckValue ) {
				duckValue = ctrlDuckValue; // hogy a duckjump miatt fix legyen			
			} else {
				duckValue = Mathf.Clamp( duckValue + CanStandUp( ctrlDuckValue - duckValue ), 0f, 1f );
			}
		}
		if ( Bsitting ) {
            THeadDir.position = THeadBob.position;
        } else {
			// duckValue 0 places the head at the prone position and 1 at the standing one;
			// scrolling down ducks and scrolling up stands, limited by CanStandUp, and getup
			// stands up gradually.
			THeadDir.position = Vector3.Lerp( TProneHeadPos.position, TStandHeadPos.position, duckValue );

			if ( CanDuck() ) {
				if ( ( rotatings == null ) || ( ( rotatings != null ) && !rotatings.slideAble ) ) { // deactivates ducking when sliggin
					if ( scroll < 0f ) {
						lastDucked = false;
						getup = false;
						duckValue = Mathf.Clamp(duckValue + scroll * duckSens, 0f, 1f);
					} else if ( scroll > 0f ) {
						lastDucked = false;
						getup = false;
						duckValue = Mathf.Clamp(duckValue + CanStandUp(scroll * duckSens), 0f, 1f);
					}
				}
			}
			if ( getup && !spaceDuck ) {
				duckValue = Mathf.Clamp(duckValue + CanStandUp(dt * FduckLerp), 0f, 1f);
			}
		}

		// The second foot collider exists only above the control duck value; both body radii scale
		// from min to max with duckValue.
		Feet2.gameObject.SetActive( duckValue > ctrlDuckValue );
		Feet2.radius = Mathf.Lerp( minBodyRadius, maxBodyRadius ,duckValue);

		// The body capsule spans from the current head to the prone head position: its centre is
		// their midpoint and its height their distance.
		CBody.transform.position = ( THeadDir.position + TProneHeadPos.position ) * 0.5f;
		CBody.height = Vector3.Distance( THeadDir.position, TProneHeadPos.position );
		CBody.radius = Mathf.Lerp( minBodyRadius, maxBodyRadius, duckValue );

		piss.transform.position = ( THeadDir.position + TProneHeadPos.position ) * 0.5f;

		// A step sound plays on each change of grounded state while not sitting, louder by 0.15
		// when running.
		if ( lastGrounded != grounded.sensed ) {
			if(!Bsitting)
				stepScript.Step(duckValue + (input.run ? 0.15f : 0f));
		}

		// Holding pickup charges the throw force up to 1, then drains it. Once it falls to
		// minThrowForce, releasedF is cleared, which blocks the drop on release until pickup is
		// let go again.
		if ( input.pickup && !otherView() && mainscript.s.crsrLocked && !BAttach ) {
			if ( (Bpickedup && releasedF) ) {
				if ( throwForceReachedMax ) {
					throwForce -= throwForceGain * dt;
					if ( throwForce <= minThrowForce ) {
						releasedF = false; 
					}
				} else {
					throwForce += throwForceGain * dt;
				}
				if ( throwForce >= 1f ) {
					throwForceReachedMax = true;
				}
			}
		} else {
			throwForceReachedMax = false;
			releasedF = true;
		}

		// The right-hand item takes priority over the picked-up one for unloading. A short tap of
		// use, released within holdButtonTime, unloads a magazine weapon when no other use prompt
		// is active.
		pickupable heldItem = inHandP;
		if (heldItem == null)
			heldItem = pickedUp;
		if (heldItem != null) {
			weaponscript heldWeapon = heldItem.weapon;
			if (heldWeapon != null) {
				if (!BcanUse && !canRotate && heldWeapon.ammo.isMag && !BcanTune && !BcanTurn && !canGetOut && !BCanSit && !sat && !used && heldWeapon.hasMag) {
					BcanE = true;
					E = ls.l.g(ls.w.unload);
					if (input.useUp) {
						if ((Time.time - pressedUse) < mainscript.holdButtonTime) {
							Unload(null, heldWeapon);
						}
					}
				}
			}
		}
		
		lastGrounded = grounded.sensed;
		

        // In VR the head follows the headset camera except in other views.
        if ( mainscript.IsVR() ) {
            if ( !otherView() ) {
                Th.position = mainCam.transform.position;
                Th.rotation = mainCam.transform.rotation;
            }
            anim.HHTarget.position = Th.position;
            anim.HHTarget.rotation = Th.rotation;
        }
        if (!input.pickup)
            BnowPickedUp = false;

		if ( input.leanDown ) {
			pressedLeanTime = t;
		}

		lastScrubbing = scrubbing;

		if( input.reloadDown ) {
			pressedReload = Time.time;
        }

        // Releasing recenter re-enables both recenter and right-hand grip for the next press.
        if ( input.recenterUp ) {
            BcanRightHandGrip = true;
            BcanRecenter = true;
        }

        // sat and used block repeated interactions until the use button is released.
        if ( !input.use ) {
            sat = false;
            used = false;
        }

        // Smoke particles are held back while smoking or clicking. After that the charge, capped
        // at 1, sets the emission rate and drains at twice the charge speed; for example a charge
        // of 0.5 at speed 1 empties in 0.25 s.
        if ( isSmoking || input.smoke || input.lmb ) {
			smokeParticleEmission.enabled = false;
		} else {
			if ( smokeCharged > 0f ) {
				smokeParticleEmission.enabled = true;
				if ( smokeCharged > 1f )
					smokeCharged = 1f;
				smokeParticleEmission.rateOverTime = smokeCharged * maxSmokeParticleRate;
				smokeCharged -= Time.deltaTime * smokeParticleChargeSpeed * 2f;
			} else {
				smokeParticleEmission.enabled = false;
			}
		}

        if ( !input.mount ) {
            nowMounted = false;
        }

        // The worn renderer's parent list is kept only while binoculars are in use.
        if ( !Bbinoculars && wearedRenderer.parentScript.Count != 0 ) {
            wearedRenderer.parentScript.Clear();
        }
    }

}
