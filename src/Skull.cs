/*
 * Runs a one-time pickup. While the player is inside its trigger, a Fire1 press enables world
 * switching on the GameManager, shows `msg`, plays the `world` sound at the player and destroys
 * the skull.
 */
using UnityEngine;

public class Skull : MonoBehaviour
{

    public GameObject msg, UI;
    GameManager mngr;
    bool canPickUp;
    SfxManager sfx;


    // Start is called before the first frame update
    void Start()
    {
        mngr = FindObjectOfType<GameManager>();
        sfx = FindObjectOfType<SfxManager>();

        // Replaces any Inspector value of `UI` with the first child, so the prompt must be child
        // 0.
        UI = transform.GetChild(0).gameObject;
        UI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1") && canPickUp)
        {
            mngr.canSwitchWorlds = true;
            msg.SetActive(true);
            FMODUnity.RuntimeManager.PlayOneShot(sfx.world, FindObjectOfType<Player>().transform.position);
            // Destroying the object makes the pickup happen only once and removes its trigger
            // prompt along with it.
            Destroy(gameObject);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            canPickUp = true;
            UI.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            canPickUp = false;
            UI.SetActive(false);
        }
    }

}
