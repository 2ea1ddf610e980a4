/*
 * Represents one stage spot where a carried musician can be placed or picked up again. Trigger
 * enter and exit with the player set inHitbox, the highlight and which prompt shows. Fire1 in
 * Update then places the musician held by GameManager or removes the one already here. Placing
 * writes the musician's skill for this spot's instrument into SfxManager as skill plus one, and
 * removing writes 0; CrowdManager and Microphone read these values. A one-second delayPlacing
 * window after each placement blocks removal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class Instrument : MonoBehaviour
{
    Outline outline;
    GameObject UI;
    GameManager mngr;
    SfxManager sfx;
    Musician musicianScript;

    /// <summary>
    /// Set true only on entering the trigger while carrying someone with the spot empty, and by
    /// Update after a removal; cleared on exit and on placing.
    /// </summary>
    bool canPlaceHere;

    bool someoneIsHere = false;
    bool delayPlacing = false;
    bool inHitbox = false;

    GameObject placeTxt;
    GameObject removeTxt;

    /// <summary>
    /// Must be "drums", "bass" or "guitar" to update SfxManager; any other value places and removes
    /// without changing the band's values.
    /// </summary>
    public string instrument;
    
    void Start()
    {
        mngr = FindObjectOfType<GameManager>();
        sfx = FindObjectOfType<SfxManager>();
        outline = GetComponent<Outline>();
        UI = transform.GetChild(0).gameObject;
        UI.SetActive(false);

        placeTxt = UI.transform.GetChild(0).GetChild(1).gameObject;
        removeTxt = UI.transform.GetChild(0).GetChild(2).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Placing needs the player inside the trigger, an empty spot and a carried musician seen
        // at trigger entry.
        if (Input.GetButtonDown("Fire1") && canPlaceHere && !someoneIsHere && inHitbox)
        {
            PlaceMusicianHere();
            canPlaceHere = false;
        }
        else if (Input.GetButtonDown("Fire1") && !canPlaceHere && someoneIsHere && inHitbox)
        {
            if(mngr.currentlyCarrying == null)
            {
                RemoveMusicianHere();
                // Within a second of placing nothing is removed, and the spot stays taken.
                canPlaceHere = !someoneIsHere;
            }
            else
            {
                print("someone is here already!");
            }
        }

    }

    void PlaceMusicianHere()
    {
        RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().place, FindObjectOfType<Player>().transform.position);

        Vector3 newPos = UI.transform.position;
        musicianScript = mngr.currentlyCarrying.GetComponent<Musician>();

        // Stands the musician just below the UI anchor, 0.1 units under its position.
        musicianScript.gameObject.transform.position = new Vector3(newPos.x, newPos.y - 0.1f, newPos.z);
        musicianScript.PlaceMusician();
     
        musicianScript.isPlaced = true;

        someoneIsHere = true;
        outline.OutlineWidth = 0;
        UI.SetActive(false);

        canPlaceHere = false;




        if (instrument == "drums")
        {
            // Stored as skill plus one so 0 can mean an empty spot: a musician with drums skill 2
            // (Good) sets drums to 3, and three such placements give CrowdManager its 3/3/3
            // full-crowd case.
            sfx.drums = musicianScript.drums + 1;
        }
        else if (instrument == "bass")
        {
            sfx.bass = musicianScript.bass + 1;
        }
        else if (instrument == "guitar")
        {
            sfx.guitar = musicianScript.guitar + 1;
        }

        StartCoroutine(delayPlace(1f));
    }
    void RemoveMusicianHere()
    {
        if (!delayPlacing)
        {
            // only do this if the player is not carrying a musician already
            if (mngr.currentlyCarrying == null)
            {
                RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().hire, FindObjectOfType<Player>().transform.position);

                musicianScript.MoveMusicianToGameManager();
                musicianScript.interactible = false;
                musicianScript.isPlaced = false;
                if (instrument == "drums")
                {
                    sfx.drums = 0;
                }
                else if (instrument == "bass")
                {
                    sfx.bass = 0;
                }
                else if (instrument == "guitar")
                {
                    sfx.guitar = 0;
                }
            }
            else
            {
                RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().wrong, FindObjectOfType<Player>().transform.position);

                musicianScript.alreadyMovingTextAnim.gameObject.SetActive(false);
                musicianScript.alreadyMovingTextAnim.gameObject.SetActive(true);
            }

            someoneIsHere = false;
            outline.OutlineWidth = 0;
            UI.SetActive(false);
        }
           
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            inHitbox = true;

            // Which prompt appears depends on what the player holds at the moment of entry;
            // picking up or dropping while inside does not change it until the player re-enters.
            if (mngr.currentlyCarrying != null)
            {
                // This spot is empty
                if (!someoneIsHere)
                {
                    outline.OutlineWidth = 10;
                    UI.SetActive(true);
                    canPlaceHere = true;
                    placeTxt.SetActive(true);
                    removeTxt.SetActive(false);
                }
            }
            else if (someoneIsHere)
            {
                outline.OutlineWidth = 10;
                UI.SetActive(true);
                placeTxt.SetActive(false);
                removeTxt.SetActive(true);
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            inHitbox = false;
            outline.OutlineWidth = 0;
            UI.SetActive(false);
            canPlaceHere = false;
        }
    }

    /// <summary>
    /// Started by PlaceMusicianHere; while it runs, RemoveMusicianHere ignores requests.
    /// </summary>
    IEnumerator delayPlace(float time)
    {
        delayPlacing = true;
        yield return new WaitForSeconds(time);
        delayPlacing = false;
    }
}
