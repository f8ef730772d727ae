/*
 * Finds the SpManagement on the object tagged SinglePlayerManager at Awake and forwards GiantDeath
 * calls to it.
 */
using UnityEngine;

public class GiantDeathManager : MonoBehaviour
{

    SpManagement SPM;
    // Use this for initialization
    void Awake()
    {
        SPM = GameObject.FindGameObjectWithTag("SinglePlayerManager").GetComponent<SpManagement>();
    }

    public void GiantDeath()
    {
        SPM.GiantDeath();
    }
}
