/*
 * A MonoBehaviour with public input-setting methods, some taking two integer arguments; every
 * method body is empty.
 */
using UnityEngine;

public class inputSettingScript : MonoBehaviour
{
    public void ResetInput()
    {
    }

    public void SaveInput()
    {
    }

    public void LoadInput()
    {
    }

    public void Assign(int _input, int _index)
    {
    }

    public void Cancel()
    {
    }

    public void Clear(int _input, int _index)
    {
    }
}
