/*
 * Holds the score id that a list node's button reports.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreID : MonoBehaviour {
    public string score_id;
}
