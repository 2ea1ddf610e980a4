/*
 * Animates one spawned audience member. Start randomises its size, dance speed, dance amplitude
 * and hop force, adds a Rigidbody to the person child, shrinks it to zero and sets fadeIn. Update
 * then grows it back with a particle burst, bobs its height while idle, and keeps it facing the
 * object tagged Player. RemoveThisPerson, called by CrowdManager, switches to a shrinking fade-out
 * and destroys the whole object a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Member : MonoBehaviour
{
    public GameObject person;
    public ParticleSystem ps;
    Vector3 startScale;

    public bool fadeIn = false;
    public bool fadeOut = false;

    bool togglePs = false;

    Vector3 startPos;
    Vector3 newPos;

    public float appearSpeed = 10f;
    public float unitCircleScale = 1f;
    public float movementSpeed = 5f;
    public float newPosEverySec = 1f;
    public float dancingSpeed = 4f;
    public float dancingAmt = 2f;
    public float newForceEverySec = 1f;
    public Vector2 thrustRange;
    float thrust;

    GameObject player;

    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        // random size for the audience member
        float rndScale = Random.Range(0.65f, 0.75f);
        person.transform.localScale = new Vector3(rndScale, rndScale, rndScale);

        // Dancing speed must be even
        int speedRange = 8;
        // Integer Range excludes the upper bound, so this yields 2 to 7 and, after the rounding
        // below, 2, 4, 6 or 8.
        int rndDancingSpeed = Random.Range(2, speedRange);
        // Round an odd number up to the next even one
        if (rndDancingSpeed % 2 != 0)
        {
            rndDancingSpeed++;
        }

        dancingSpeed = rndDancingSpeed;

        // Integer range again, 25 to 39; it divides the sine, so the bob is at most 1/25 = 0.04 of
        // scale.
        dancingAmt = Random.Range(25, 40);

        startScale = person.transform.localScale;
        startPos = person.transform.localPosition;

        rb = person.AddComponent<Rigidbody>();

        rb.constraints = RigidbodyConstraints.FreezeRotationY;
        thrust = Random.Range(thrustRange.x, thrustRange.y);

        player = GameObject.FindGameObjectWithTag("Player");

        person.transform.localScale = new Vector3(0, 0, 0);

        fadeIn = true;

        StartCoroutine(getNewPosEvery(newPosEverySec));
        StartCoroutine(addForceEvery(newForceEverySec));
    }
    
    // Update is called once per frame
    void Update()
    {
        // Make the person fade in when they are spawned
        if (fadeIn)
        {
            if (!togglePs)
            {
                ps.Play();
                togglePs = true;
            }

            // Unity's Vector3 inequality allows a tiny tolerance, so the Lerp, which only
            // approaches the target, still ends the fade-in.
            if (person.transform.localScale != startScale)
            {
                person.transform.localScale = Vector3.Lerp(person.transform.localScale, startScale, Time.deltaTime * appearSpeed);
            }
            else
            {
                fadeIn = false;
                togglePs = false;
            }
        }

        // Make the person fade out when they are destroyed
        else if (fadeOut)
        {
            if (!togglePs)
            {
                ps.Play();
                togglePs = true;
            }

            if (person.transform.localScale != new Vector3(0, 0, 0))
            {
                // The fade-out rate reuses movementSpeed rather than appearSpeed.
                person.transform.localScale = Vector3.Lerp(person.transform.localScale, new Vector3(0, 0, 0), Time.deltaTime * movementSpeed);
            }
            else
            {
                togglePs = false;
            }
        }

        // Once the person has faded into existence make them dance

        if (!fadeIn && !fadeOut)
        {
            // Only the y scale moves, by sin(time * dancingSpeed) / dancingAmt around
            // startScale.y.
            person.transform.localScale = new Vector3(startScale.x, startScale.y + Mathf.Sin(Time.time * dancingSpeed) / dancingAmt, startScale.z);
        }
        person.transform.LookAt(player.transform);
    }

    public void RemoveThisPerson()
    {
        fadeOut = true;
        // Calls the private Destroy method below by name after one second, which lets the shrink
        // play out first.
        Invoke("Destroy", 1f);
    }

    void Destroy()
    {
        Destroy(gameObject);
    }

    IEnumerator getNewPosEvery(float secs)
    {
        while (true)
        {
            yield return new WaitForSeconds(secs);

            // Get a new random position within the unit circle
            Vector3 insideUnitCircle = Random.insideUnitCircle * unitCircleScale;
            newPos = new Vector3(insideUnitCircle.x, startPos.y, insideUnitCircle.z);
        }
    }

    IEnumerator addForceEvery(float secs)
    {
        while (true)
        {
            yield return new WaitForSeconds(secs);
            // Pushes the person's Rigidbody along this object's up axis with the thrust picked in
            // Start, giving a periodic hop.
            rb.AddForce(transform.up * thrust);
        }
    }
}
