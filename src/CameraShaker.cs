/*
 * Shakes the camera and flashes its background red and then back to white. Shake starts one jitter
 * coroutine and one colour coroutine. Shakes that overlap share a counter, so only the first one
 * records the camera's position and only the last one restores it. StopShake halts every coroutine
 * on this component and resets the counter to zero.
 */
using UnityEngine;
using System.Collections;

public class CameraShaker : MonoBehaviour {

    private float duration = 0.75f;
    private float magnitude = 0.05f;
    // The camera's place before the running shakes, taken by the first and put back by the last.
    private Vector3 originalCamPos;
    private int shakes;
    
    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
	}

    public void Shake()
    {
        StartCoroutine(DoShaking());
        StartCoroutine(DoRed());
    }
    public void StopShake()
    {
        StopAllCoroutines();
        shakes = 0;
    }

    IEnumerator DoShaking()
    {
        float elapsed = 0.0f;

        if (shakes++ == 0)
        {
            originalCamPos = transform.position;
        }

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper stays at 1 until 4p²−3 turns positive, at about 87% of the duration, and
            // then falls to 0 at the end. For example, at p = 0.9 the value is 4·0.81−3 = 0.24,
            // which gives a damper of 0.76.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete * percentComplete - 3.0f, 0.0f, 1.0f);
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;

            x *= magnitude * damper;
            y *= magnitude * damper;
            Camera.main.transform.position = new Vector3(x, y, originalCamPos.z);

            yield return null;
        }
        if (--shakes == 0)
        {
            transform.position = originalCamPos;
        }
    }
    IEnumerator DoRed()
    {
        float elapsed = 0.0f;
        while (elapsed < duration * 0.5f)
        {
            elapsed += Time.deltaTime;
            // This runs from 0 to 0.5, so green and blue fall from 1 to 0.5 over half the
            // duration, which tints the background pink.
            float percentComplete = 0.5f * elapsed / (duration * 0.5f);

            camera.backgroundColor = new Color(1.0f, 1.0f - percentComplete, 1.0f - percentComplete);
            yield return null;
        }
        // The fade back to white starts only after the red phase has finished, so the two phases
        // together last the full duration.
        StartCoroutine(DoWhite());
    }
    IEnumerator DoWhite()
    {
        float elapsed = 0.0f;
        while (elapsed < duration * 0.5f)
        {
            elapsed += Time.deltaTime;
            // Runs from 0.5 up to 1.5; the line after the loop then sets exact white.
            float percentComplete = 0.5f + elapsed / (duration * 0.5f);
            camera.backgroundColor = new Color(1.0f, percentComplete, percentComplete);
            yield return null;
        }
        camera.backgroundColor = new Color(1.0f, 1.0f, 1.0f);
    }
}
