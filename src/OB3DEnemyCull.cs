/*
 * An empty MonoBehaviour whose parameterless constructor does nothing.
 */
using UnityEngine;

public class OB3DEnemyCull : MonoBehaviour
{
    public OB3DEnemyCull()
    {
    }
}
