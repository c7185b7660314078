/*
 * Passes a child part's damage to its parent breakablescript, scaled by modifier, and on strong
 * enough shots may make the sensory script lose its eyes or ears.
 */
using UnityEngine;

public class breakchilds : MonoBehaviour
{
	public bool ownModifier;
	public float modifier;
	public breakablescript P;
	public sensoryscript senses;
	public float looseSenseForce;
	public float looseEyeChance;
	public float looseEarChance;
	private float maxChance;
	private float random;
	void Start()
    {
		if (senses != null)
		{
			maxChance = looseEyeChance;
			maxChance += looseEarChance;
			// looseEarChance becomes a cumulative bound: with eye 0.2 and ear 0.3 it becomes 0.5,
			// so a roll in [0, 0.2) loses the eyes and a roll in [0.2, 0.5) the ears.
			looseEarChance = maxChance;
		}
    }
	public void TryBreakShoot(float force, Vector3 dir)
    {
		P.TryBreakShoot(force * modifier, dir);
		// The sense check uses the unscaled force.
		if (senses != null && force >= looseSenseForce)
		{
			random = Random.Range(0f, maxChance);
			if (random < looseEyeChance)
			{
				senses.LooseEyes();
			}
			else if (random < looseEarChance)
			{
				senses.LooseEars();
			}
		}
	}
	public void TryBreak(float force)
    {
		P.TryBreak(force * modifier);
	}
	public void TryBreakExplosion(float force)
    {
		P.TryBreakExplosion(force * modifier);
	}
}
