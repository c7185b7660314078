/*
 * Before the camera carrying this component culls, moves each sky object listed by
 * napszakvaltakozas.s to this camera's position, storing where each was. It restores them after
 * rendering, and disables itself at Start when that singleton is absent.
 */
using UnityEngine;

public class makeskystuffvisible : MonoBehaviour
{
    private Vector3[] defPos;

    void Start()
    {
        if (napszakvaltakozas.s == null)
        {
            enabled = false;
            return;
        }
        defPos = new Vector3[napszakvaltakozas.s.skystuffs.Length];
    }

    private void OnPreCull()
    {
        for (int i = 0; i < defPos.Length; i++)
        {
            defPos[i] = napszakvaltakozas.s.skystuffs[i].position;
            napszakvaltakozas.s.skystuffs[i].position = transform.position;
        }
    }

    private void OnPostRender()
    {
        for (int i = 0; i < defPos.Length; i++)
        {
            napszakvaltakozas.s.skystuffs[i].position = defPos[i];
        }
    }
}
