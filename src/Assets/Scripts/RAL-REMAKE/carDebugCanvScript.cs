/*
 * Every frame, writes the referenced car's speed, fuel, distance, gear, engine rpm and temperature
 * into debug text fields. Dashes are shown where the tank or engine is absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class carDebugCanvScript : MonoBehaviour
{
    public carscript car;

    public Text Tsteer;
    public Text Tkmh;
    public Text TTank;
    public Text TDistance;
    public Text Thandbrake;
    public Text Tbrake;
    public Text Tclutch;
    public Text Tthrottle;
    public Text Tgear;
    public Text TmotorRpm;
    public Text Ttemp;

    private void Update()
    {
        // The zero-padded format rounds, so a speed of 42.7 shows as 043.
        Tkmh.text = string.Format("{0:000}", car.speed);
        if (car.Tank != null)
        {
            // A tank holding 12.5 of 50 reads 12.5000/50 l.
            TTank.text = string.Format("{0:00.0000}/{1:00} l", car.Tank.F.GetAmount(), car.Tank.F.maxC);
        }
        else
        {
            TTank.text = "---- l";
        }
        // A distance of 3.2 reads 003.200 km.
        TDistance.text = string.Format("{0:000.000} km", car.distance);

        switch (car.gear)
        {
            case -1: Tgear.text = "R"; break;
            case 0: Tgear.text = "N"; break;
            case 1: Tgear.text = "1"; break;
            case 2: Tgear.text = "2"; break;
            case 3: Tgear.text = "3"; break;
            case 4: Tgear.text = "4"; break;
            case 5: Tgear.text = "5"; break;
            case 6: Tgear.text = "6"; break;
            // Gears outside -1 to 6 leave the previous text in place.
            default: break;
        }

        if(car.Engine == null) 
        {
            TmotorRpm.text = "----";
            Ttemp.text = "---";
        }
        else
        {
            TmotorRpm.text = string.Format("{0:0000}", car.Engine.rpm);
            Ttemp.text = string.Format("{0:0.00}", car.Engine.temp);
        }
    }
}
