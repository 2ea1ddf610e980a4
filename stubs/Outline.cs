// Stand-in for the Outline component of a third-party Unity asset, a renderer effect. It only
// holds the width that Instrument sets; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public float OutlineWidth;
}
