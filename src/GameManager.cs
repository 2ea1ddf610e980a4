/*
 * Handles world switching, the carried-musician panel and a repeating timer flag. Pressing Fire2
 * while switching is allowed swaps which of the two world objects is active, plays a sound and
 * locks switching for one second through delayWorldSwitch. While currentlyCarrying holds an
 * object, Update shows playerUI and refreshes it every frame from that object's Musician
 * component, using playStyle to turn each skill number into a label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class GameManager : MonoBehaviour
{
    public GameObject wBeach;
    public GameObject wEgypt;

    /// <summary>
    /// Period in seconds for OneSecondTimer; it is an int, so fractional periods cannot be set.
    /// </summary>
    public int secondsToPass = 1;

    public bool canSwitchWorlds;

    public GameObject playerUI;

    bool canMoveMusician = false;

    Player playerScript;

    public GameObject currentlyCarrying;

    /// <summary>
    /// Set true by OneSecondTimer each period and cleared by the next Update, so it reads true for
    /// at most one frame.
    /// </summary>
    bool secondPassed = false;

    SfxManager sfx;
    void Start()
    {
        playerScript = FindObjectOfType<Player>();
        sfx = FindObjectOfType<SfxManager>();
        StartCoroutine(OneSecondTimer(secondsToPass));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire2") && canSwitchWorlds)
        {
            if (wBeach.activeSelf)
            {
                wEgypt.SetActive(true);
                wBeach.SetActive(false);
            }
            else if (wEgypt.activeSelf)
            {
                wBeach.SetActive(true);
                wEgypt.SetActive(false);
            }
            RuntimeManager.PlayOneShot(sfx.world, playerScript.gameObject.transform.position);
            StartCoroutine(delayWorldSwitch(1f));
        }

        if(currentlyCarrying != null)
        {
            playerUI.SetActive(true);
            GetMusicianInfo();
            
        }
        else
        {
            playerUI.SetActive(false);
        }

        if (secondPassed)
        {
            secondPassed = false;
        }
    }

    void GetMusicianInfo()
    {
        // Relies on playerUI's layout: child 1 holds the name Text and child 2 holds one row per
        // instrument.
        Text txtName = playerUI.transform.GetChild(1).GetComponent<Text>();

        Musician musician = currentlyCarrying.GetComponent<Musician>();

        txtName.text = musician.firstName;

        foreach(Transform child in playerUI.transform.GetChild(2))
        {
            GameObject childObject = child.gameObject;
            Slider slid = childObject.GetComponentInChildren<Slider>();
            Text childTxt = slid.GetComponentInChildren<Text>();
            // Rows are matched by object name; a row with any other name keeps its old slider
            // value and text.
            switch (childObject.name)
            {
                case "drums":
                    slid.value = musician.drums;
                    childTxt.text = playStyle(musician.drums);
                    break;
                case "bass":
                    slid.value = musician.bass;
                    childTxt.text = playStyle(musician.bass);
                    break;
                case "guitar":
                    slid.value = musician.guitar;
                    childTxt.text = playStyle(musician.guitar);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a musician skill value to a label: 0 Awful, 1 Okay, 2 Good, anything else Unknown.
    /// </summary>
    public string playStyle(int input)
    {
        switch (input)
        {
            case 0:
                return "Awful";
            case 1:
                return "Okay";
            case 2:
                return "Good";
            default:
                return "Unknown";
        }
    }


    IEnumerator delayWorldSwitch(float sec)
    {
        canSwitchWorlds = false;
        yield return new WaitForSeconds(sec);
        canSwitchWorlds = true;
    }

    IEnumerator OneSecondTimer(int secs)
    {
        while (true)
        {
            yield return new WaitForSeconds(secs);

            secondPassed = true;
        }
    }
}
