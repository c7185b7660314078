/*
 * Routes a list of AudioSources to one of three mixer groups each frame, based on where the player
 * is relative to this object. Update first checks whether the player's interior sensor touches any
 * interior in defInterior; if so, it stores that interior on the player and sends every source to
 * the car-sounds group. Otherwise it compares what this object's own sensor reports with the
 * player's current interior, including shared or direct parents, to pick between the main and
 * outside groups. SetSources applies the choice and records it in selectedGroup.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class audioBasedOnInteriorsensscript : MonoBehaviour
{
	//ugly
	//so much IFs
	//just i was too lazy to do anything else
	public AudioMixerGroup selectedGroup;
	public interiorscript[] defInterior;
	public carscript def;
	public List<AudioSource> Sources;
	public AudioMixerGroup GMain;
	public AudioMixerGroup GOutSide;
	public AudioMixerGroup GCarSounds;
	public sens interiorSens;
	public bool outSide;
	public bool playerInside;
	private void Update()
	{
		// Both flags are reset every frame, so the result only reflects this frame's sensor
		// readings; outSide defaults to true.
		playerInside = false;
		outSide = true;
		if(def!=null && mainscript.s.player!=null && mainscript.s.player.interiorsens.sensed)
		{
			for (int i=0; i < mainscript.s.player.interiorsens.T2.Count; i++)
			{
				if (mainscript.s.player.interiorsens.T2[i]!=null && mainscript.s.player.interiorsens.T2[i].GetComponent<interiorscript>()!=null)
                {
					for (int j=0; j < defInterior.Length; j++)
                    {
						// The first match wins: SetSources runs and the method returns, so the
						// sensor comparison below is skipped for this frame.
						if(mainscript.s.player.interiorsens.T2[i]!=null && mainscript.s.player.interiorsens.T2[i].GetComponent<interiorscript>() == defInterior[j])
                        {
							mainscript.s.player.carInterior = defInterior[j];
							playerInside = true;
							outSide = true;
							SetSources();
							return;
						}
                    }
				}
			}
		}
		if (interiorSens.sensed && interiorSens.T!=null)
        {
			// When the player has no current interior, anything this object's sensor touches
			// counts as inside, and the main group is used.
			if (mainscript.s.player.currentInterior != null)
			{
				if (interiorSens.T == mainscript.s.player.currentInterior.transform)
				{
					outSide = false;
				}
				else if (interiorSens.T.GetComponent<interiorscript>() != null)
				{
					// A sensed interior with a parent matches when that parent is the player's
					// interior or both share a parent; one without a parent matches only if it is
					// the parent of the player's interior.
					if (interiorSens.T.GetComponent<interiorscript>().parent != null)
					{
						if (interiorSens.T.GetComponent<interiorscript>().parent == mainscript.s.player.currentInterior)
						{
							outSide = false;
						}
						else if (mainscript.s.player.currentInterior.parent != null && mainscript.s.player.currentInterior.parent == interiorSens.T.GetComponent<interiorscript>().parent)
                        {
							outSide = false;
						}
					}
					else if (mainscript.s.player.currentInterior.parent != null && mainscript.s.player.currentInterior.parent.transform == interiorSens.T)
					{
						outSide = false;
					}
				}
			}
			else
			{
				outSide = false;
			}
        }
		else
        {
			outSide = true;
        }
		SetSources();
	}
	public void SetSources()
    {
		// Being in this object's own interior overrides outSide, so every source goes to the
		// car-sounds group.
		if (playerInside)
		{
			selectedGroup = GCarSounds;
			for(int i=0; i<Sources.Count; i++)
            {
				Sources[i].outputAudioMixerGroup = GCarSounds;
			}
		}
		else
		{
			for (int i = 0; i < Sources.Count; i++)
			{
				if (outSide)
				{
					Sources[i].outputAudioMixerGroup = GOutSide;
				}
				else
				{
					Sources[i].outputAudioMixerGroup = GMain;
				}

			}
			selectedGroup = outSide ? GOutSide : GMain;
		}
	}
}
