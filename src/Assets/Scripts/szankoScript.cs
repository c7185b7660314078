/*
 * Moves a rigidbody vehicle that counts as in use when any seat is taken or when its carried mass
 * is above slideAboveMass. Each change of that state calls Upd, which turns the wheel colliders on
 * or off, switches the other colliders to triggers and starts or stops the sound. Each frame it
 * reads throttle, brake and steer only while a seat is taken, sets volume and pitch from speed
 * while a wheel touches ground, pulls horizontal velocity toward the facing direction, pushes
 * forward with a force that fades toward maxSpeed, and eases yaw rotation toward the steering
 * target.
 */
using UnityEngine;

public class szankoScript : MonoBehaviour {
    public massScript mass;

    [Header("Slide stuff")]
    public float slideAboveMass;

    [Header("Sound stuff")]
    public AudioSource source;
    public float soundMinSpeed;
    public float soundMaxSpeed;
    public float soundMinPitch;
    public float soundMaxPitch;
    public float soundMaxVolume;
    public float soundPitchMinSpeed;
    public float soundPitchMaxSpeed;

    [Header("Movement")]
    public Rigidbody rb;
    public seatscript[] seats;
    public WheelCollider[] wheels;
    public Collider[] cols;
    public float moveForce;
    public float maxSpeed;
    public float velocityForwardLerp;
    public float turnForce;
    public float currentMove;
    public float currentTurn;
    public float angularVelocityLerp;
    

    float direction;
    float speed;
    Vector3 horizontalVelocity;
    Vector3 verticalVelocity;
    Vector3 angularVlocity;
    

    bool inUse;
    bool inInput;
    bool lastInUse;
    bool grounded;

    void Start() {
        Upd();
    }

    void Upd() {
        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].brakeTorque = 0f;
            wheels[i].motorTorque = 1f;
        }

        for (int i = 0; i < wheels.Length; i++) {
            // While in use the body rides on its wheels with its colliders as triggers; otherwise
            // the wheels are off and it rests on those colliders.
            wheels[i].gameObject.SetActive(inUse);
        }
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].isTrigger = inUse;
        }
        if (inUse) {
            source.Play();
        } else {
            source.Stop();
        }
    }

    void Update() {
        if (rb == null) {
            rb = GetComponent<Rigidbody>();
            // Without a rigidbody the frame is skipped.
            if(rb == null) { return; }
        }
        speed = rb.velocity.magnitude;

        inUse = false;
        inInput = false;
        for (int i = 0; i < seats.Length; i++) {
            if (seats[i].inUse) {
                inUse = true;
                inInput = true;
                break;
            }
        }
        if (!inUse) {
            // A heavy load with no rider still counts as in use, but with no input, so it slides
            // without driving.
            inUse = mass.Mass() > slideAboveMass; 
        }
        if ((inUse && !lastInUse) || (!inUse && lastInUse)) {
            // Upd runs only when the in-use state changes, not every frame.
            Upd();
        }

        grounded = false;
        for (int i = 0; i < wheels.Length; i++) {
            if (wheels[i].isGrounded) {
                grounded = true;
                break;
            }
        }

        // Reverse is reported only above 0.2 speed, so direction does not flip back and forth near
        // a standstill.
        direction = Vector3.Dot(transform.forward, rb.velocity) < 0 && speed > 0.2f ? -1 : 1;

        if (inUse) {
            if (inInput) {
                currentMove = inputscript.i.throttle - inputscript.i.brake;
                if (direction < 0f) {
                    // Steering is mirrored when moving backwards; steer is multiplied by 10 and
                    // clamped, so 0.05 gives 0.5 and anything from 0.1 up gives full turn.
                    currentTurn = -Mathf.Clamp(inputscript.i.steer * 10f, -1f, 1f);
                } else {
                    currentTurn = Mathf.Clamp(inputscript.i.steer * 10f, -1f, 1f);
                }
            } else
            {
                ResetInput();
            }

            if (grounded) {
                source.volume = Mathf.InverseLerp(soundMinSpeed, soundMaxSpeed, speed) * soundMaxVolume;
                source.pitch = Mathf.Lerp(soundMinPitch, soundMaxPitch, Mathf.InverseLerp(soundPitchMinSpeed, soundPitchMaxSpeed, speed));
            } else {
                // In the air the sound is muted but keeps playing.
                source.volume = 0f;
            }
        } else
        {
            ResetInput();
        }

        horizontalVelocity = Vector3.ProjectOnPlane(rb.velocity, Vector3.up);
        verticalVelocity = Vector3.Project(rb.velocity, Vector3.up);
        // Vertical velocity is kept while the horizontal part is eased toward its projection on
        // the flattened forward axis, which removes sideways sliding at a rate of deltaTime times
        // velocityForwardLerp.
        rb.velocity = Vector3.Lerp(
            rb.velocity,
            Vector3.Project(horizontalVelocity, Vector3.ProjectOnPlane(transform.forward, Vector3.up)) + verticalVelocity,
            Time.deltaTime * velocityForwardLerp
        );
        // The force fades as speed nears maxSpeed in the driven direction: with maxSpeed 10 and
        // full throttle, 5 forward gives half force and 10 or more gives none; full reverse at 5
        // backwards also gives half force.
        rb.AddForce(transform.forward * currentMove * moveForce * Mathf.InverseLerp(maxSpeed * currentMove, 0, speed * direction));
        
        angularVlocity = rb.angularVelocity;
        // The target holds only yaw, so rotation about the other axes is also eased toward zero.
        angularVlocity = Vector3.Lerp(
            angularVlocity,
            new Vector3(0f, turnForce * currentTurn, 0f),
            Time.deltaTime * angularVelocityLerp
        );
        rb.angularVelocity = angularVlocity;

        // Stored so the next frame can detect a change of state.
        lastInUse = inUse;
    }

    void ResetInput()
    {
        currentMove = 0f;
        currentTurn = 0f;
    }
}
