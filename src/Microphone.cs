/*
 * Lets the player toggle singing at the microphone once any instrument spot is filled. While the
 * player is inside the trigger, pressing Fire1 flips isSinging, sets the FMOD global parameter
 * "Sing" to match, swaps the button text and plays a click. CrowdManager reads isSinging for its
 * full-band case.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class Microphone : MonoBehaviour
{
    public GameObject singUI;

    SfxManager sfx;

    bool inHitbox = false;
    public bool isSinging = false;

    bool canSing = false;

    public Text txt;

    void Start()
    {
        sfx = FindObjectOfType<SfxManager>();
        singUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so the prompt follows the band while the player stands here.
        canSing = (sfx.drums > 0 || sfx.bass > 0 || sfx.guitar > 0);
        singUI.SetActive(inHitbox && canSing);

        if (Input.GetButtonDown("Fire1") && inHitbox && canSing)
        {
            if (isSinging)
            {
                RuntimeManager.StudioSystem.setParameterByName("Sing", 0);
                txt.text = "SING";
                isSinging = false;
            }
            else
            {
                RuntimeManager.StudioSystem.setParameterByName("Sing", 1);
                txt.text = "STOP SINGING";
                isSinging = true;
            }

            RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().button, FindObjectOfType<Player>().transform.position);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            inHitbox = true;
            // Uses the canSing computed in the last Update; the next Update sets the prompt again
            // anyway.
            singUI.SetActive(canSing);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            inHitbox = false;
            singUI.SetActive(false);
        }
    }
}
