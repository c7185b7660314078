/*
 * Gives a licence plate a random "ABC-123" style string at Start and copies each set value on to
 * the plate in sameAsThis. Same marks the receiving plate, so its own Start does not overwrite the
 * copied text.
 */
using UnityEngine;
using TMPro;

public class rendszamscript : MonoBehaviour
{
	public tosaveitemscript tosave;
	public rendszamscript sameAsThis;
	public TextMeshPro text;
	public string S;
	public bool same;

	public void Set(string _s)
	{
		S=_s;
		Updated();
	}
	public void Same(string _s)
	{
		Set(_s);
		same=true;
	}

	void Updated()
	{
		text.text=S;
		if(sameAsThis!=null)sameAsThis.Same(S);
	}
	
	void Start()
	{
		if(!same)
		{
			Set(RandomChar()+""+RandomChar()+""+RandomChar()+"-"+RandomNum()+RandomNum()+RandomNum());
		}
	}
	char RandomChar()
	{
		// Random.Range with int arguments excludes the upper bound, so this returns ASCII 'A' to
		// 'Z', and RandomNum returns '0' to '9'.
		return (char)Random.Range(65,91);
	}
	char RandomNum()
	{
		return (char)Random.Range(48,58);
	}

	public void SendMulti()
	{
		syncScript.s.SendLicensePlate(this);
	}
}
