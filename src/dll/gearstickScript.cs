/*
 * Animates a transmission lever and a kick-start part by rotating each about its local Y axis. The
 * shift methods and Kick set a countdown timer. Update runs that timer down toward zero each frame
 * and maps the time left through an AnimationCurve to an angle. The shift methods also point
 * TransmissionHandPos at the hand target for the chosen lever position.
 */
using UnityEngine;

public class gearstickScript : MonoBehaviour
{
    public Transform Transmission;
    public Transform TransmissionHandPos;
    public Transform TransmissionHandPosU;
    public Transform TransmissionHandPosD;
    public Transform TransmissionHandPosN;
    public Transform KickNition;
    public Transform KickNitionHandPos;
    public Transform KickNitionHandRot;
    public AnimationCurve seqCurve;
    public float seqUAngle;
    public float seqUTime;
    public float seqDAngle;
    public float seqDTime;
    public float seqNAngle;
    public float seqNTime;
    public float currentAngle;
    public float targetAngle;
    public float targetTime;
    public float seqTransmissionLerp;
    public float kickNitionLerp;
    public float kickNitionAngle;
    public float kickNitionTime;
    public float currentKickAngle;
    public AnimationCurve kickNitionCurve;

    void Update()
    {
        if (Transmission!=null)
        {
            // Once the timer passes zero it is clamped and the pose is still applied, so the part
            // holds the curve's end angle.
            if (seqTransmissionLerp<0)
            {
                seqTransmissionLerp = 0f;
                UpdTransmission();
                
            }
            else
            {
                seqTransmissionLerp -= Time.deltaTime;
                UpdTransmission();
            }
        }
        if (KickNition!=null)
        {
            if (kickNitionLerp<0)
            {
                kickNitionLerp = 0f;
                UpdKickNition();
            }
            else
            {
                kickNitionLerp-=Time.deltaTime;
                UpdKickNition();
            }
        }
    }
    void UpdTransmission()
    {
        // InverseLerp runs from 0 when the timer has just been set to 1 when it reaches 0. With
        // targetTime 0.5 and 0.25 left, the curve is sampled at 0.5 and scaled by targetAngle; if
        // targetTime is 0, Unity's InverseLerp returns 0.
        currentAngle = seqCurve.Evaluate(Mathf.InverseLerp(targetTime, 0, seqTransmissionLerp))*targetAngle;
        // Only the Y angle is driven; the X and Z angles are written back unchanged.
        Transmission.localEulerAngles = new Vector3(Transmission.localEulerAngles.x, currentAngle, Transmission.localEulerAngles.z);
    }
    void UpdKickNition()
    {
        currentKickAngle = kickNitionCurve.Evaluate(Mathf.InverseLerp(kickNitionTime, 0, kickNitionLerp)) * kickNitionAngle;
        KickNition.localEulerAngles = new Vector3(KickNition.localEulerAngles.x, currentKickAngle, KickNition.localEulerAngles.z);
        if (KickNitionHandRot!=null && KickNitionHandPos!=null)
        {
            // While both transforms are set, the hand target takes the rotation of
            // KickNitionHandRot every frame.
            KickNitionHandPos.rotation = KickNitionHandRot.rotation;
        }
    }
    public void Kick()
    {
        // Restarts the kick animation from the start of its curve.
        kickNitionLerp = kickNitionTime;
    }
    public void ShiftU()
    {
        // The chained assignment sets the timer and its full duration to the same value, so the
        // animation starts from curve position 0.
        targetTime = seqTransmissionLerp = seqUTime;
        targetAngle = seqUAngle;
        TransmissionHandPos = TransmissionHandPosU;
    }
    public void ShiftD()
    {
        targetTime = seqTransmissionLerp = seqDTime;
        targetAngle = seqDAngle;
        TransmissionHandPos = TransmissionHandPosD;
    }
    public void ShiftN()
    {
        targetTime = seqTransmissionLerp = seqNTime;
        targetAngle = seqNAngle;
        TransmissionHandPos = TransmissionHandPosN;
    }
}
