/*
 * Scores any Note-tagged object entering this trigger as decision 4 with its difficulty, then
 * deactivates it so its pool can reuse it.
 */
using UnityEngine;

public class NoteDestroyer : MonoBehaviour {

	public ScoringManager _ScoringManager;

	void Start () {
		_ScoringManager = _ScoringManager.GetComponent<ScoringManager> ();
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Note") {
			var _Note = other.GetComponent<Note> ();
			_ScoringManager.scoring (4,_Note.difficulty);
			other.gameObject.SetActive(false);
		}
	}
}
