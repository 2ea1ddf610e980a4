/*
 * Keeps a crowd of spawned audience members sized to how the band sounds. Each frame Update reads
 * the SfxManager's per-instrument values, its score and whether the Microphone is singing, then
 * sets a head-count cap and a spawn-delay range. A coroutine started in Start waits a random delay
 * from that range and spawns one random prefab inside the collider's box, but only while below the
 * cap. When the count is over the cap, Update asks members to leave. The inAudience counter is
 * shared by both paths and counts members not yet asked to leave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrowdManager : MonoBehaviour
{
    public int maxInAudience = 100;
    /// <summary>
    /// Cap chosen each frame in Update; it keeps its last value when no branch matches, e.g. for a
    /// score of 9 or more or below 3.
    /// </summary>
    int maxAudience;
    int inAudience;

    public GameObject[] AudienceMembers;

    /// <summary>
    /// Minimum and maximum wait, in seconds, between spawn attempts; Update overwrites it whenever
    /// a branch matches.
    /// </summary>
    public Vector2 spawnRange;

    /// <summary>
    /// World-space box of this object's BoxCollider, read once in Start, so moving or resizing the
    /// collider later does not change where members appear.
    /// </summary>
    Bounds col;
    SfxManager sfx;
    Microphone mic;

    void Start()
    {
        col = GetComponent<BoxCollider>().bounds;
        sfx = FindObjectOfType<SfxManager>();
        mic = FindObjectOfType<Microphone>();
        StartCoroutine(spawner());
    }

    void Update()
    {
        if (sfx.drums == 0 && sfx.bass == 0 && sfx.guitar == 0) {
            // no audience
            maxAudience = 0;
            spawnRange = new Vector2(0, 0);
        }
        else if (sfx.drums == 1 && sfx.bass == 1 && sfx.guitar == 1) {
            // awful band: the smallest crowd, spawning slowest
            maxAudience = Mathf.RoundToInt(maxInAudience * 0.02f);
            spawnRange = new Vector2(3, 10f);
        }
        else if (sfx.drums == 3 && sfx.bass == 3 && sfx.guitar == 3) {
            if (mic.isSinging) {
                // normal crowd
                maxAudience = maxInAudience;
                spawnRange = new Vector2(0, 0.2f);
            }
            else {
                // singer not singing
                maxAudience = Mathf.RoundToInt(maxInAudience * 0.8f);
                spawnRange = new Vector2(0, 1f);
            }

        }

        // audience reacts based off score
        else if (sfx.score < 9 && sfx.score >= 7) {
            maxAudience = Mathf.RoundToInt(maxInAudience * 0.5f);
            spawnRange = new Vector2(0, 2f);
        }
        else if (sfx.score < 7 && sfx.score >= 5) {
            maxAudience = Mathf.RoundToInt(maxInAudience * 0.2f);
            spawnRange = new Vector2(1, 3f);
        }
        else if (sfx.score < 5 && sfx.score >= 3) {
            maxAudience = Mathf.RoundToInt(maxInAudience * 0.02f);
            spawnRange = new Vector2(3, 10f);
        }






        // The counter drops when removal is requested, while members stay children for a second as
        // they fade out; those already fading are not picked again.
        while(inAudience > maxAudience)
        {
            int removeAmt = inAudience - maxAudience;
            int count = 0;
            foreach (Transform child in transform)
            {
                if(count < removeAmt && !child.GetComponent<Member>().fadeOut)
                {
                    child.GetComponent<Member>().RemoveThisPerson();
                    count++;
                    inAudience--;
                }
            }
        }
    }

    void SpawnMember()
    {
        if(inAudience < maxAudience)
        {
            int rand = Random.Range(0, AudienceMembers.Length);

            var go = Instantiate(AudienceMembers[rand], RandomPointInBounds(col), Quaternion.identity);
            go.transform.SetParent(gameObject.transform);
            inAudience++;
        }
    }

    IEnumerator spawner()
    {
        while (true)
        {
            float rnd = Random.Range(spawnRange.x, spawnRange.y);
            yield return new WaitForSeconds(rnd);

            
            SpawnMember();
        }
    }

    public static Vector3 RandomPointInBounds(Bounds bounds)
    {
        return new Vector3(
            Random.Range(bounds.min.x, bounds.max.x),
            Random.Range(bounds.min.y, bounds.max.y),
            Random.Range(bounds.min.z, bounds.max.z)
        );
    }
}
