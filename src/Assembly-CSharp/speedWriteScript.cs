/*
 * Sends the player's speed over a serial port as one byte each frame. Start reads the port name
 * from usb.txt in the game's data folder and disables the component on a read error. Update turns
 * the speed of the player's root rigidbody into a byte, and Write opens the port on demand.
 */
using System.IO;
using System.IO.Ports;
using UnityEngine;

public class speedWriteScript : MonoBehaviour
{
	private void Start()
	{
		this.write = new byte[1];
		string text = "COM5";
		try
		{
			text = new StreamReader(Application.dataPath + "/usb.txt").ReadLine();
		}
		catch (IOException ex)
		{
			Debug.Log(string.Concat(new string[]
			{
				"CLOG couldn't set usb port, ",
				text,
				" ",
				ex.Message
			}));
			base.enabled = false;
		}
		if (base.enabled)
		{
			Debug.Log("CLOG usb port set to: " + text);
			this.port = new SerialPort(text, 9600);
		}
	}

	private void Update()
	{
		if (mainscript.s.player != null)
		{
			this.RB = mainscript.s.player.transform.root.GetComponent<Rigidbody>();
			if (this.RB != null)
			{
				// Metres per second times 3.6 gives km/h; then minSpeed is subtracted and
				// angleMultiplier scales the result into an angle.
				this.speed = this.RB.velocity.magnitude * 3.6f;
				this.speed -= this.minSpeed;
				this.angle = this.speed * this.angleMultiplier;
				// An angle from 0 to 360 maps to minWrite through maxWrite. Example: angle 180
				// with a range of 0 to 255 gives 127.5, and the byte cast makes it 127.
				this.Write(Mathf.Lerp(this.minWrite, this.maxWrite, Mathf.InverseLerp(0f, 360f, this.angle)));
				return;
			}
			this.Write(0f);
			return;
		}
		else
		{
			this.Write(0f);
		}
	}

	public void Write(float s)
	{
		this.write[0] = (byte)s;
		if (!this.port.IsOpen)
		{
			Debug.Log("CLOG port closed, opening, " + this.port.PortName);
			try
			{
				this.port.Open();
			}
			catch
			{
				Debug.Log("CLOG port opening error");
				// A failed open disables the component, so Update stops retrying.
				base.enabled = false;
				return;
			}
		}
		this.port.Write(this.write, 0, 1);
	}

	private void OnDestroy()
	{
		if (this.port != null)
		{
			this.port.Close();
		}
	}

	public Rigidbody RB;

	public float angleMultiplier;

	public float minSpeed;

	public float minWrite;

	public float maxWrite;

	public float speed;

	public float angle;

	public byte[] write;

	private SerialPort port;
}
