/*
 * A MonoBehaviour whose Start and Update both do nothing.
 */
using UnityEngine;

public class manager : MonoBehaviour
{
    void Start()
    { }

    void Update()
    {
    }

  
}
