/*
 * Passes any collider tagged "Note" that enters this trigger to the demo's restart, which hides
 * the next note in order.
 */
using UnityEngine;

public class Config_timing_destroy : MonoBehaviour {

    public Config_timing_demo _Config_timing_demo;

    void OnTriggerEnter(Collider other){
        if (other.tag == "Note")
        {
            var note = other.GetComponent<Note>();
            _Config_timing_demo.restart();
        }
    }
}
