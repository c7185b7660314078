/*
 * Keeps a reflection probe in mainscript's reflections list for as long as it exists, and gives it
 * the shared background colour. Its enabled state starts from the reflection setting and can be
 * toggled later through Upd.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class reflectionsscript : MonoBehaviour
{
	ReflectionProbe RP;
	void Start()
	{
		mainscript.s.reflections.Add(this);
		RP=GetComponent<ReflectionProbe>();
		RP.backgroundColor=mainscript.s.bgcolor;
		Upd(settingsscript.s.S.BReflection);
	}
	private void OnDestroy() {
		mainscript.s.reflections.Remove(this);
	}
	public void Upd(bool pB)
	{
		RP.enabled=pB;
		RP.timeSlicingMode=ReflectionProbeTimeSlicingMode.IndividualFaces;
	}
}
