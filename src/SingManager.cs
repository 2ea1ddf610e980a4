/*
 * Each frame, sets the FMOD global parameters "False" and "Crowd" from the SfxManager instrument
 * levels, treating a level of exactly 1 as the special case.
 */
using UnityEngine;

public class SingManager : MonoBehaviour
{
    SfxManager sfx;
    // Start is called before the first frame update
    void Start()
    {
        sfx = FindObjectOfType<SfxManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // All three levels must equal 1 for the top setting. Checking this first stops the broader
        // any-is-1 branch from catching it.
        if(sfx.drums==1 && sfx.bass == 1 && sfx.guitar == 1)
        {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("False", 2);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Crowd", 2);
        }else if(sfx.drums == 1 || sfx.bass == 1 || sfx.guitar == 1)
        {
            // At least one level is 1 but not all, such as 1, 3, 0.
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("False", 0.2f);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Crowd", 2);
        }
        else
        {
            // No level equals 1, such as 0, 2, 4.
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("False", 0f);
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Crowd", 1);
        }
    }
}
