/*
 * Runs a hireable musician that the player can pick up, carry and place. Start fills the
 * instrument sliders and name text and hides the panel. Trigger enter and exit toggle
 * `interactible`. A Fire1 press hires the musician only if `GameManager.currentlyCarrying` is
 * empty, which limits the player to one carried musician. `MoveMusicianToGameManager` hides the
 * musician and fills that slot, while `PlaceMusician` shows it, starts the dance and clears the
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Musician : MonoBehaviour
{

    public string firstName;
    public int guitar, bass, drums;
    public GameObject InstrumentPanel;
    GameObject Panel;
    Text firstNameTxt;
    public bool interactible, isPlaced;
    MeshRenderer mr;
    CapsuleCollider capCol;
    Collider col;
    GameManager mngr;
    public Animator alreadyMovingTextAnim;
    Transform startPos;
    GameObject key;
    public float dancingAmt=10f, dancingSpeed=2f;
    bool dancing;
    Vector3 startScale;

    // Start is called before the first frame update
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
        capCol = GetComponent<CapsuleCollider>();
        col = GetComponent<BoxCollider>();

        mngr = FindObjectOfType<GameManager>();
        alreadyMovingTextAnim.gameObject.SetActive(false);
        startScale = this.transform.localScale;

        startPos = transform;

        // Only children named exactly "drums", "bass" or "guitar" get values; other children are
        // skipped, and each child needs a Slider with a Text beneath it.
        foreach (Transform i in InstrumentPanel.transform)
        {
            GameObject ins = i.gameObject;
            Slider slide = ins.GetComponentInChildren<Slider>();
            Text text = slide.GetComponentInChildren<Text>();
            switch (ins.name)
            {
                case "drums":
                    slide.value=drums;
                    text.text = mngr.playStyle(drums);
                    break;
                case "bass":
                    slide.value = bass;
                    text.text = mngr.playStyle(bass);
                    break;
                case "guitar":
                    slide.value = guitar;
                    text.text = mngr.playStyle(guitar);
                    break;
            }
        }
        Panel = InstrumentPanel.transform.parent.gameObject;
        // `GetComponentInChildren` returns the first Text found, so the name label must come
        // before the instrument texts in the panel's hierarchy.
        firstNameTxt = Panel.GetComponentInChildren<Text>();
        firstNameTxt.text = firstName;
        // The panel's third child is shown while the musician is unplaced and hidden once
        // `isPlaced` is set.
        key = Panel.transform.GetChild(2).gameObject;
        Panel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // `interactible` is only true while the player is inside the trigger, so the click must
        // happen in range.
        if (Input.GetButtonDown("Fire1") && interactible && !isPlaced)
        {
            if (mngr.currentlyCarrying == null)
            {
                FMODUnity.RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().hire, FindObjectOfType<Player>().transform.position);
                MoveMusicianToGameManager();
                interactible = false;
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot(FindObjectOfType<SfxManager>().wrong, FindObjectOfType<Player>().transform.position);
                // Turning the object off and back on restarts its Animator, so the warning replays
                // on every rejected click.
                alreadyMovingTextAnim.gameObject.SetActive(false);
                alreadyMovingTextAnim.gameObject.SetActive(true);
            }

        }
        // Once placed, the panel is forced on every frame, and trigger exits no longer hide it.
        if (isPlaced)
        {
            key.SetActive(false);
            Panel.SetActive(true);
        }
        else
        {
            key.SetActive(true);
        }

        if (dancing)
        {
            // With the defaults (speed 2, amount 10), the Y scale swings between startScale.y -
            // 0.1 and startScale.y + 0.1, repeating every π seconds.
            transform.localScale = new Vector3(startScale.x, startScale.y + (Mathf.Sin(Time.time * dancingSpeed) / dancingAmt), startScale.z);
        }
        else
        {
            transform.localScale = startScale;
        }
    }

    /// <summary>
    /// Hides the mesh and both colliders so the carried musician is invisible and cannot fire its
    /// trigger again. Clearing the parent keeps its world pose.
    /// </summary>
    public void MoveMusicianToGameManager()
    {
        mr.enabled = false;
        col.enabled = false;
        capCol.enabled = false;
        Panel.SetActive(false);
        transform.parent = null;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 100f, 0f));
        dancing = false;

        mngr.currentlyCarrying = gameObject;
        
    }

    /// <summary>
    /// Neither sets `isPlaced` nor moves the musician, so the caller must do both.
    /// </summary>
    public void PlaceMusician()
    {
        mr.enabled = true;
        col.enabled = true;
        capCol.enabled = true;
        Panel.SetActive(true);
        dancing = true;

        mngr.currentlyCarrying = null;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !isPlaced)
        {
            Panel.SetActive(true);
            alreadyMovingTextAnim.gameObject.SetActive(false);
            interactible = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && !isPlaced)
        {
            Panel.SetActive(false);
            interactible = false;
        }
    }
}
