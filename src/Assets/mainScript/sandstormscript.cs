using UnityEngine;

// A sandstorm: it drifts with its wind, and the nearer the player is, the more napszakvaltakozas turns the fog, sky,
// clouds, light and ambient sound towards the storm's own (distanceLerp, 0..1). It fades in, lives lifeTime seconds,
// fades out and destroys itself. sandStormSpawnScript makes it; savedatascript keeps it through save_sandstorm.
public class sandstormscript : MonoBehaviour
{
    public float lifeTime = 600f;
    public float fadeTime = 30f;
    public float time;
    public Vector3 windDir;
    public float speed = 6f;
    public float radius = 300f;
    public float fadeDist = 500f;
    public float distanceLerp;

    public Color skyColor = new Color(0.75f, 0.55f, 0.35f, 1f);
    public Color skyGroundColor = new Color(0.6f, 0.45f, 0.3f, 1f);
    public Color fogColor = new Color(0.7f, 0.55f, 0.4f, 1f);
    public Color CloudColor = new Color(0.7f, 0.55f, 0.4f, 1f);
    public float fogDensity = 0.03f;
    public float atmosphereThickness = 3f;
    public float intensityMultipler = 0.4f;
    public float ambientMultipler = 0.6f;
    public float volume = 1f;
    public float ambientDecrease = 0.5f;

    // The storm's dust: its colour goes from day to night with SetColorLerp; the triggers let interiors keep it out.
    public ParticleSystem bigParticles;
    public ParticleSystem smallParticles;
    public ParticleSystem.TriggerModule bt;
    public ParticleSystem.TriggerModule st;
    public Color dayColor = new Color(0.8f, 0.65f, 0.45f, 1f);
    public Color nightColor = new Color(0.15f, 0.12f, 0.1f, 1f);
    public float colorLerp;

    void Awake()
    {
        var ps = GetComponentsInChildren<ParticleSystem>(true);
        if (bigParticles == null) bigParticles = ps.Length > 0 ? ps[0] : gameObject.AddComponent<ParticleSystem>();
        if (smallParticles == null) smallParticles = ps.Length > 1 ? ps[1] : bigParticles;
        bt = bigParticles.trigger;
        st = smallParticles.trigger;
    }

    void Start()
    {
        if (windDir == Vector3.zero)
        {
            windDir = transform.forward;
        }
        windDir.y = 0f;
        windDir = windDir.sqrMagnitude > 0f ? windDir.normalized : Vector3.forward;
        if (GetComponent<visszarako>() == null)
        {
            gameObject.AddComponent<visszarako>().dontlookUnderMap = true;
        }
        if (napszakvaltakozas.s != null && !napszakvaltakozas.s.sandStorms.Contains(this))
        {
            napszakvaltakozas.s.sandStorms.Add(this);
        }
        if (mainscript.s != null && mainscript.s.interiorCols != null)
        {
            for (int j = 0; j < mainscript.s.interiorCols.Count; j++)
            {
                bt.SetCollider(j, mainscript.s.interiorCols[j]);
                st.SetCollider(j, mainscript.s.interiorCols[j]);
            }
        }
        SetColorLerp(colorLerp);
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.position += windDir * speed * Time.deltaTime;

        distanceLerp = 0f;
        if (mainscript.s != null && mainscript.s.player != null)
        {
            Vector3 d = mainscript.s.player.transform.position - transform.position;
            d.y = 0f;
            distanceLerp = Mathf.InverseLerp(radius + fadeDist, radius, d.magnitude);
        }
        float fade = fadeTime > 0f ? Mathf.Clamp01(Mathf.Min(time, lifeTime - time) / fadeTime) : 1f;
        distanceLerp *= fade;

        if (time >= lifeTime)
        {
            Destroy(gameObject);
        }
    }

    // _lerp: 0 by day, 1 by night (napszakvaltakozas calls it as the day turns).
    public void SetColorLerp(float _lerp)
    {
        colorLerp = Mathf.Clamp01(_lerp);
        Color c = Color.Lerp(dayColor, nightColor, colorLerp);
        if (bigParticles != null)
        {
            var m = bigParticles.main;
            m.startColor = c;
        }
        if (smallParticles != null && smallParticles != bigParticles)
        {
            var m = smallParticles.main;
            m.startColor = c;
        }
    }

    void OnDestroy()
    {
        if (napszakvaltakozas.s != null)
        {
            napszakvaltakozas.s.sandStorms.Remove(this);
        }
    }
}
