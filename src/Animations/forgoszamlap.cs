/*
 * Drives a rolling digit counter: Upd(value) stores a fractional digit value for each wheel, and
 * Update turns each wheel transform smoothly toward its angle. An upper wheel rolls only while
 * every lower-indexed wheel shows its top digit. TurnOn and TurnOff swap the wheel materials where
 * one is set.
 */
using UnityEngine;

public class forgoszamlap : MonoBehaviour
{
    [System.Serializable]
    public class szam
    {
        public Transform T;
        public Renderer r;
        public Material MOn;
        public Material MOff;
        /// <summary>
        /// Exponent used in Upd to select which digit this wheel shows.
        /// </summary>
        public int helyiertekHatvany;
        /// <summary>
        /// Holds the wheel's digit plus fraction, in the range 0..szamrendszer.
        /// </summary>
        public float alakiertek;//ertek
        public float angle;

        /// <summary>
        /// A continous wheel turns with the fraction instead of snapping to whole digits.
        /// </summary>
        public bool continous;
        /// <summary>
        /// Axis choice is checked in x, y, z order, and with none set the wheel turns around x.
        /// </summary>
        public bool x, y, z;
        public bool inv;
        public bool direct;//ha masik scriptbol allitjuk be az alapertelmezes helyett
    }

    public szam[] szamok;

    public int szamrendszer;
    public float tizedesjegyek;

    public bool useMultiplier;
    public float multiplier;

    private float hatvany;
    private float angle;

    private float tempModifier;

    private bool nine;

    // ReSharper disable once InconsistentNaming
    public void TurnOn()
    {
        foreach (szam s in szamok)
        {
            if (s.MOn != null)
            {
                s.r.material = s.MOn;
            }
        }
    }

    public void TurnOff()
    {
        foreach (szam s in szamok)
        {
            if (s.MOff != null)
            {
                s.r.material = s.MOff;
            }
        }
    }

    //every other scripts call this the valid script to set the numbers shown
    public void Upd(float value)
    {
        if (useMultiplier)
        {
            value *= multiplier;
        }

        foreach (szam S in szamok)
        {
            if (!S.direct)
            {
                // With base 10 and tizedesjegyek 0, exponent 0 gives 10, so 47.3 becomes 7.3 / 10
                // × 10 = 7.3, and exponent 1 gives 100, so it becomes 4.73; tizedesjegyek 1 shifts
                // exponent 0 to the tenths digit.
                hatvany = Mathf.Pow(szamrendszer, S.helyiertekHatvany - tizedesjegyek + 1);

                if (hatvany == 0f)
                {
                    S.alakiertek = 0f;
                }
                else
                {
                    // ReSharper disable once PossibleLossOfFraction
                    S.alakiertek = (value % hatvany) / hatvany * szamrendszer;
                }
            }
        }
    }

    private void Update()
    {
        // Degrees per digit, for example 36 in base 10.
        tempModifier = 360f / szamrendszer;

        for (var i = 0; i < szamok.Length; i++)
        {
            if (i == 0 || szamok[i].continous)
            {
                angle = szamok[i].alakiertek * tempModifier;
            }
            else
            {
                // For 199.4 shown lowest wheel first (9.4, 9.94, 1.994), both upper wheels see
                // every lower wheel at 9 or more, so each rolls 40% of the way to its next digit,
                // following wheel 0's fraction between 9 and 10.
                nine = true;

                for (var x = 1; i - x >= 0; x++)
                {
                    if ((szamok[i - x].alakiertek) < szamrendszer - 1)
                    {
                        nine = false;
                        break;
                    }
                }

                if (nine)
                {
                    angle = Mathf.LerpAngle((int)szamok[i].alakiertek * tempModifier,
                        ((int)szamok[i].alakiertek + 1) * tempModifier,
                        Mathf.InverseLerp(szamrendszer - 1, szamrendszer, szamok[0].alakiertek));
                }
                else
                {
                    angle = (int)szamok[i].alakiertek * tempModifier;
                }
            }

            // Smoothing at rate 20 × deltaTime; LerpAngle takes the shortest way round, so going
            // from the top digit to 0 keeps rolling forward.
            szamok[i].angle = Mathf.LerpAngle(szamok[i].angle, angle, Time.deltaTime * 20f);

            if (szamok[i].x)
            {
                szamok[i].T.localEulerAngles = new Vector3(szamok[i].inv ? -szamok[i].angle : szamok[i].angle, 0f, 0f);
            }
            else
            {
                if (szamok[i].y)
                {
                    szamok[i].T.localEulerAngles = new Vector3(0f, szamok[i].inv ? -szamok[i].angle : szamok[i].angle,0f);
                }
                else
                {
                    if (szamok[i].z) {
                        szamok[i].T.localEulerAngles = new Vector3(0f, 0f, szamok[i].inv ? -szamok[i].angle : szamok[i].angle);
                    }
                    else
                    {
                        szamok[i].T.localEulerAngles = new Vector3(szamok[i].inv ? -szamok[i].angle : szamok[i].angle, 0f, 0f);
                    }
                }
            }
        }
    }
}
