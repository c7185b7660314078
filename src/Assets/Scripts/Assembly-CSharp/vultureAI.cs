/*
 * Controls a vulture that is either steered by the player or run by a small state machine, using a
 * separate transform T as the point it heads toward. Each Update, ApplyPhysics first measures
 * height, the ground point and the direction to T. While the bird is alive, AIThink or GetInputs
 * then sets T and the go, turn and fly flags. Move and Animate turn those flags into forces,
 * rotation and wing blend values. Hunger drives the AI: food drains while awake, and low food
 * sends the bird searching for food by day or for a place at dusk and night.
 */
using UnityEngine;

public class vultureAI : MonoBehaviour
{
    public bool controlAble = false;
    public bool tamed = false;
    public bool AION;
    public bool alive;
    public bool wounded = false;
    public float FwingsOpen;
    public float FwingsDown;
    public float FdefWalkSpeed;
    public float FturnSpeed;
    public float FflapM;
    public float minDist;
    public Rigidbody RB;
    public Transform T;
    public Transform Body;
    public float dt;
    public GameObject Cam;
    public bool grounded;
    public Vector3 dir;
    public Vector3 projectedDir;
    public float Angle;
    public float minRotDist;
    public bool go;
    public bool turn;
    public bool fly;
    public float flapSpeed;
    public sens groundedsens;
    public Animator anim;
    public bool wingWasDown = false;
    public bool wingWasUp = false;
    public float maxSpeed;
    public float speed;
    public Vector3 dirplus;
    public float dirplusM;
    public float distance;
    public float minSpeed;
    public float flyDist;
    public float flyHeight;
    public Transform CustomT;
    public float height;
    public float planeDist;
    public LayerMask LM;
    public soundplayscript Splay;
    public bool stateSleep;
    public bool stateSearchFood;
    public bool stateSearchPlace;
    public bool stateSit;
    public bool stateEat;
    public float maxFood;
    public float foodlimitM;
    public float food;
    public float foodDrain;
    public float foodGain;
    public float scanDistance;
    public LayerMask scanLayer;
    public float camZoom;
    Vector3 down;
    public smellsourcescript selectedSmell;
    public Vector3 selectedPos;
    private void Start()
    {
        // T is a separate scene object, not a child, so it stays put while the bird moves. An
        // object named CustomSpace must exist for CustomT.
        T = new GameObject().transform;
        T.gameObject.name = "Vulture Target";
        T.position = transform.position;
        CustomT = GameObject.Find("CustomSpace").transform;
    }
    
    private void Update()
    {
        // The bird's camera is active only while the player steers.
        if (Input.GetButtonDown("mindControl") && controlAble)
        {
            AION = !AION;
            Cam.SetActive(!AION);
        }
        dt = Time.deltaTime;
        // ApplyPhysics runs before the AI or input so they read this frame's height and ground
        // point. Move then runs whether or not the bird is alive.
        ApplyPhysics();
        if (alive)
        {
            GetSenses();

            if (AION) AIThink();
            else GetInputs();
        }
        Move();
        Animate();
    }

    public void GetInputs()
    {
        // T is rebuilt each frame as the bird's position plus one unit per pressed direction, so
        // opposite keys cancel; e.g. forward plus jump puts T one unit ahead and one up.
        dirplus = Vector3.zero;
        T.position = transform.position;
        go = false;
        turn = false;
        fly = false;
        if (Input.GetButtonDown("Burp"))
            Splay.PlaySound(Splay.clipsReggel);
        if (Input.GetButton("forward"))
        {
            T.position += transform.forward;
            go = true;
        }
        // Backward and sideways keys only turn the bird toward T; they do not set go.
        if (Input.GetButton("backward"))
        {
            T.position += -transform.forward;
            turn = true;
        }
        if (Input.GetButton("left"))
        {
            T.position += -transform.right;
            turn = true;
        }
        if (Input.GetButton("right"))
        {
            T.position += transform.right;
            turn = true;
        }
        if (Input.GetButton("jump"))
        {
            T.position += transform.up;
            go = true;
            fly = true;
        }
        CameraMove();
    }
    public void AIThink()
    {
        if (stateSleep) { AISleep(); return; }
        // While eating, food rises by foodGain per second up to maxFood, then the bird switches to
        // searching for a place. Eating and sleeping both return before the hunger drain.
        if (stateEat) { AIEat();stateSearchFood = false; if (food < maxFood) { food += foodGain * dt; } else { food = maxFood; stateEat = false; stateSearchPlace = true; } return; }
        food -= foodDrain * dt;
        // The threshold is maxFood * foodlimitM; e.g. 100 * 0.3 = 30, so food below 30 picks a
        // search state from the time of day.
        if (maxFood * foodlimitM > food)
        {
            if (napszakvaltakozas.s.este || napszakvaltakozas.s.esteledik) { stateSearchPlace = true; stateSearchFood = false; }
            else { stateSearchPlace = false; stateSearchFood = true; }
        }
        if (stateSearchPlace) { AISearchPlace(); return; }
        if (stateSearchFood) { AISearchFood(); return; }
        // With no search state active, the bird sits.
        AISit();
    }
    public void AISearchPlace()
    {
        selectedSmell = null;
        // down is the ground point below the bird from ApplyPhysics, so the target is straight
        // beneath it and it descends with fly off.
        selectedPos = down;
        T.position = selectedPos;
        go = turn = true;
        fly = false;
        // Below minDist above the ground the search ends; the bird sleeps only if este is set.
        if (height < minDist)
        {
            stateSearchPlace = false;
            stateSleep = napszakvaltakozas.s.este;
        }
    }
    public void AISearchFood()
    {
        stateSit = false;
        // A scan only happens while no smell is selected. A selected smell stays until it is
        // destroyed or cleared by AISearchPlace.
        if (selectedSmell == null) AIScan(true);
        go = turn = fly = true;
        if (selectedSmell == null)
        {
            // Without a smell, the bird wanders: T goes flyDist ahead, bent sideways by dirplusM,
            // and is shifted vertically toward flyHeight; e.g. at height 20 with flyHeight 30, T
            // is raised 10.
            T.position = transform.position + (transform.forward + transform.right * dirplusM) * flyDist + Vector3.up * (flyHeight - height);
            return;
        }
        T.position = selectedSmell.transform.position;
        // Within minDist of the smell, the next AIThink starts eating.
        if (Vector3.Distance(T.position, transform.position) < minDist) stateEat = true;
    }
    public void AIEat()
    {
        go = turn = fly = false;
        // If the smell object is gone, eating stops and the next AIThink picks a state again.
        if (selectedSmell == null) stateEat = false;
        else T.position = selectedSmell.transform.position;
    }
    public void AISleep()
    {
        go = turn = fly = false;
        if (!napszakvaltakozas.s.este) stateSleep = false;
    }
    public void AISit()
    {
        stateSit = true;
        go = turn = fly = false;
        T.position = transform.position + transform.forward;
    }
    public void AIScan(bool food)
    {
        // The sphere is centred on the ground point, but hits are ranked by distance from the
        // bird. The nearest collider with a smellsourcescript wins; if none is found,
        // selectedSmell stays null.
        Collider[] c = Physics.OverlapSphere(down, scanDistance, scanLayer);
        float lastd = float.MaxValue;
        if (food)
        {
            foreach(Collider col in c)
            {
                float t = Vector3.Distance(transform.position, col.transform.position);
                if (col.GetComponent<smellsourcescript>() != null && t < lastd)
                {
                    lastd = t;
                    selectedSmell = col.GetComponent<smellsourcescript>();
                }
            }
        }
    }

    public void GetSenses()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, LM))
        {
            height = (transform.position - hit.point).magnitude;
        }
        else
        {
            // With no ground hit, height is the vertical distance from CustomT.
            height = Vector3.Project(transform.position - CustomT.position, Vector3.up).magnitude;
        }

    }
    public void ApplyPhysics()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, Mathf.Infinity, LM))
        {
            height = (transform.position - hit.point).magnitude;
            down = hit.point;
        }
        else
        {
            height = Vector3.Project(transform.position - CustomT.position, Vector3.up).magnitude;
            // With no ground hit, down falls back to the bird's own position.
            down = transform.position;
        }
        distance = (T.position - transform.position).magnitude;
        speed = RB.velocity.magnitude;
        grounded = groundedsens.sensed;
        dir = (T.position - transform.position).normalized;
        // projectedDir is not renormalised, so it shrinks as T gets more directly above or below;
        // T straight above gives length 0.
        projectedDir = Vector3.ProjectOnPlane(dir, Vector3.up);
        planeDist = Vector3.ProjectOnPlane(T.position - transform.position, Vector3.up).magnitude;
    }
    public void Move()
    {
        if (turn)
        {
            // minRotDist stops turning toward a nearly vertical target, where the horizontal
            // heading is too short to give a facing.
            if (projectedDir.magnitude > minRotDist)
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(projectedDir), FturnSpeed * dt);
        }
        if (go)
        {
            if (grounded)
            {
                // On the ground, a target within Angle degrees of horizontal gets a flat push, and
                // only once the bird already faces it. A steeper target gets a push along the full
                // direction.
                if (Vector3.Angle(projectedDir, dir) < Angle)
                {
                    if (Vector3.Angle(transform.forward, projectedDir) < Angle)
                        RB.AddForce(dt * FdefWalkSpeed * (projectedDir + dirplus));
                }
                else
                {
                    RB.AddForce(dt * FdefWalkSpeed * (dir + dirplus));
                }
            }
            else
            {
                RB.AddForce(dt * FdefWalkSpeed * (dir + dirplus));
            }
        }
        // Speed is clamped every frame, in every mode and state.
        RB.velocity = Vector3.ClampMagnitude(RB.velocity, maxSpeed);
    }
    public void Animate()
    {
        // All wing values ease toward their goals by flapSpeed * dt per frame.
        float d = flapSpeed * dt;
        if (grounded)
        {
            FwingsOpen = Mathf.Lerp(FwingsOpen, 0, d);
            FwingsDown = Mathf.Lerp(FwingsDown, 0, d);
        }
        else
        {
            FwingsOpen = Mathf.Lerp(FwingsOpen, 1, d);
            if (fly)
            {
                // Flapping starts only once the wings are more than 80% open. FwingsDown then
                // swings between 0.01 and 0.99, with wingWasDown setting the direction.
                if (FwingsOpen > 0.8f)
                {
                    if (wingWasDown)
                    {
                        FwingsDown = Mathf.Lerp(FwingsDown, 0, d);
                        if (FwingsDown < 0.01f)
                            wingWasDown = false;
                    }
                    else
                    {
                        FwingsDown = Mathf.Lerp(FwingsDown, 1, d);
                        if (FwingsDown > 0.99f)
                            wingWasDown = true;
                    }
                }
                else
                    FwingsDown = Mathf.Lerp(FwingsDown, 0, d);
            }
            else
                FwingsDown = Mathf.Lerp(FwingsDown, 0, d);
        }
        anim.SetFloat("WingOpen", FwingsOpen);
        anim.SetFloat("WingDown", FwingsDown);
    }
    public void CameraMove()
    {

        Cam.transform.RotateAround(transform.position, Cam.transform.right, -Input.GetAxis("Mouse Y") * settingsscript.s.S.FMouseSensXY);
        Cam.transform.RotateAround(transform.position, transform.up, Input.GetAxis("Mouse X") * settingsscript.s.S.FMouseSensXY);
        // Scrolling back increases the distance, which is kept between 0.5 and 10 units. The
        // camera is then placed along its current offset at that distance.
        camZoom = Mathf.Clamp(camZoom + -Input.GetAxis("Mouse ScrollWheel") * 5, 0.5f, 10);
        Cam.transform.position = transform.position + (Cam.transform.position - transform.position).normalized * camZoom;
    }
}
