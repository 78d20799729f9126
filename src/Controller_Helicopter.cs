/*
 * Helicopter MonoBehaviour whose constructor and Start are empty, so it adds no behaviour.
 */
using UnityEngine;

public class Controller_Helicopter : MonoBehaviour {


    public Controller_Helicopter()
    {        
    }

    void Start()
    {
    } 
}
