/*
 * Keeps the first instance alive across scene loads and destroys every later one in Awake, using a
 * static flag that is never reset.
 */
using UnityEngine;


public class Persitent : MonoBehaviour
{
    static bool instanceFound;


    void Awake()
    {
        if (instanceFound == false)
        {
            DontDestroyOnLoad(gameObject);

            instanceFound = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
