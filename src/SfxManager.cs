/*
 * Each frame, sends the three instrument levels (0–4 in the Inspector) to FMOD global parameters
 * and totals them into `score`. It also holds the FMOD events that other scripts play as
 * one-shots.
 */
using UnityEngine;
using FMODUnity;

public class SfxManager : MonoBehaviour
{
    [Range(0, 4)]
    public int drums;
    [Range(0, 4)]
    public int bass;
    [Range(0, 4)]
    public int guitar;

    public int score;

    public FMODUnity.EventReference world;
    public FMODUnity.EventReference button;
    public FMODUnity.EventReference place;
    public FMODUnity.EventReference hire;
    public FMODUnity.EventReference wrong;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        RuntimeManager.StudioSystem.setParameterByName("Drums", drums);
        RuntimeManager.StudioSystem.setParameterByName("Bass", bass);
        RuntimeManager.StudioSystem.setParameterByName("Guitar", guitar);
        // For example, drums 2, bass 1 and guitar 4 give 7. With inspector values the total runs
        // from 0 to 12.
        score = drums + bass + guitar;
    }
}
