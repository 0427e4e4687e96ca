/*
 * Drives one circle: it builds a disc mesh that matches its collider, spreads an end-game flag
 * between circles that touch, and explodes in two steps. After Exploded is set, the next Update
 * sets Exploded2, and the Update after that plays the explosion and destroys the object. A loss is
 * reported when a flagged circle sits wholly above the top screen bound.
 */
using UnityEngine;
using System;

public class Circle : MonoBehaviour {

    public GameObject ScoreLabel;
    public GameObject SuccessAudio;
    public GameObject FailAudio;
    public ParticleSystem ExplosionPrefab;
    public ParticleSystem ImplosionPrefab;

    public bool Exploded;
    public bool Exploded2;

	public bool CanEndGame = false;

    private float _radius = 1.0f;
    /// <summary>
    /// Setting the radius also resizes the CircleCollider2D and rebuilds the mesh, so the physics
    /// shape and the visible shape stay the same size.
    /// </summary>
    public float Radius 
    {
        get
        {
            return _radius;
        }

        set
        {
            _radius = value;

            CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();
            circleCollider.radius = value;

            GenerateCircleMesh(value);
        }
    }

    void Start()
    { 
        GenerateCircleMesh(Radius);
        Timer timer = GetComponentInChildren<Timer>();
        timer.Radius = Radius;
    }
	
	/// <summary>
	/// Exploded2 is checked before Exploded is copied into it, which puts one frame between marking
	/// a circle and destroying it. The trigger handler can set Exploded2 sooner.
	/// </summary>
	protected void Update () {
        if (Exploded2)
        {
            PlayExplosion();
            Destroy(gameObject);
        }
        if (Exploded)
        {
            Exploded2 = true;
        }
	}

    public void PlayImplosion()
    {
        // The sound object is always created, but it plays only when a PlayerPreferences-tagged
        // object exists with SoundSettings on. It is destroyed after one second either way.
        AudioSource src = (Instantiate(SuccessAudio, this.transform.position, Quaternion.identity) as GameObject).GetComponent<AudioSource>();
        GameObject playerPrefs = GameObject.FindWithTag("PlayerPreferences");
        if (playerPrefs != null)
        {
            PlayerPreferences prefs = playerPrefs.GetComponent<PlayerPreferences>();
            if (prefs.SoundSettings)
            {
                src.Play();
            }
        }

        Destroy(src.gameObject, 1);
        
        ParticleSystem particleSystem = Instantiate(ImplosionPrefab, this.transform.position, Quaternion.identity) as ParticleSystem;
        particleSystem.startColor = gameObject.GetComponent<Renderer>().material.color;
        // The burst takes the circle's colour and is scaled by the radius; a radius-2 circle gets
        // a 2×2×2 effect.
        particleSystem.transform.localScale = new Vector3(Radius , Radius, Radius );
        particleSystem.Play();

        Destroy(particleSystem.gameObject, 2);
    }
    public void PlayExplosion(bool shouldShake = true)
    {
        AudioSource src = (Instantiate(FailAudio, this.transform.position, Quaternion.identity) as GameObject).GetComponent<AudioSource>();
        GameObject playerPrefs = GameObject.FindWithTag("PlayerPreferences");
        if (playerPrefs != null)
        {
            PlayerPreferences prefs = playerPrefs.GetComponent<PlayerPreferences>();
            if (prefs.SoundSettings)
            {
                src.Play();
            }
        }

        Destroy(src.gameObject, 1);

        ParticleSystem particleSystem = Instantiate(ExplosionPrefab, this.transform.position, Quaternion.identity) as ParticleSystem;
        particleSystem.startColor = gameObject.GetComponent<Renderer>().material.color;
        particleSystem.Play();
        if (shouldShake)
        {
            Camera.main.GetComponent<CameraShaker>().Shake();
        }

        Destroy(particleSystem.gameObject, 2);
    }

    public void GenerateCircleMesh(float radius)
    {
        int numberOfVertices = 128;
        Vector3[] vertices = new Vector3[numberOfVertices];
        Vector2[] uv = new Vector2[numberOfVertices];
        int[] indexArray = new int[3 * numberOfVertices];  

        // Points run clockwise from the top: angle 0 gives (0, radius) and i = 32 gives (radius,
        // 0). Triangles fan out from vertex 0. The loop stops at 126, so vertex 127 and the last
        // index triple keep their zero defaults.
        for (int i = 0; i < numberOfVertices - 1; i++)
        {
            double angle = 2 * Math.PI * i / numberOfVertices;
            float x = radius * (float)Math.Sin(angle);
            float y = radius * (float)Math.Cos(angle);
            vertices[i] = new Vector3(x, y, 0);
            indexArray[3 * i + 0] = 0;
            indexArray[3 * i + 1] = i;
            indexArray[3 * i + 2] = i + 1;
        }
        
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            filter.sharedMesh = mesh;
        }
        // The shared mesh is reused from call to call, so it is cleared before the new arrays are
        // set.
        mesh.Clear();

        mesh.vertices = vertices;
        mesh.triangles = indexArray;
        mesh.uv = uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (GameController.EndGame)
        {
            return;
        }
		// The flag spreads by contact: touching a BOT-tagged collider or a flagged circle flags
		// this one too. Any body with a Rigidbody2D is treated as having a Circle component.
		if(coll.collider.tag == "BOT" || (coll.gameObject.rigidbody2D != null && coll.gameObject.GetComponent<Circle>().CanEndGame)){
			this.CanEndGame = true;
		}

        if (coll.gameObject.rigidbody2D != null && coll.gameObject.GetComponent<Circle>().CanEndGame)
        {
            // The test uses the other circle's lowest point. For example, with y = 5.2 and radius
            // 1, the value 4.2 must exceed the top collider's centre y.
            if (coll.transform.position.y - coll.gameObject.GetComponent<Circle>().Radius > GameObject.Find("ScreenBounds").GetComponent<ScreenBounds>().TopColider.center.y)
            {
                GameObject.Find("GameController").GetComponent<GameController>().OnLoseLevel();
            }
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (GameController.EndGame)
        {
            return;
        }
		if(this.Exploded && coll.gameObject.rigidbody2D != null)
        {
            Exploded2 = true;
			Vector2 direction = coll.gameObject.transform.position - this.transform.position;
			direction.Normalize();
			// Each physics step, an exploded circle pushes every overlapping rigidbody straight
			// away from its centre with a force of 140.
			coll.gameObject.rigidbody2D.AddForce(direction*140);
		}
	}
}
