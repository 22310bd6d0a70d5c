/*
 * Draws a hold note as a line between this start object and the end object given to atach_endobj,
 * which must run before Update reads them. The start Note's touch_flag, shared with InputManager,
 * is null until touched, true while held and false once missed.
 */
using UnityEngine;

public class HoldLineRenderer : MonoBehaviour
{
	public LineRenderer lineRenderer;
	public ScoringManager _ScoringManager;
	public GameObject EndPosition;
	Note _Note_Start,_Note_End;
	Vector3 startposition;
	float time,front_time;
	MeshRenderer meshrender_s;
	void Awake()
	{
		lineRenderer = this.GetComponent<LineRenderer>();
	}
	public void atach_startobj()
	{
		time = 0;
		front_time = 0;
	}
	public void atach_endobj(GameObject end)
	{
		EndPosition = end;
		_Note_End = EndPosition.GetComponent<Note>();
		meshrender_s = this.gameObject.GetComponent<MeshRenderer>();
	}

	private void Update()
	{
		try
		{
			startposition = transform.position - new Vector3(0, 0.01f, 0);
		}
		catch
		{
		}
		lineRenderer.SetPosition(0, startposition);
		lineRenderer.SetPosition(1, EndPosition.transform.position - new Vector3(0, 0.01f, 0));
		// When the start passes z -7.5 it stops there, and with no touch after the grace time it
		// fades as missed. When the end passes, a held note scores grade 0, otherwise grade 4, and
		// both objects are parked and hidden.
		if (startposition.z < -7.5f)
		{
			_Note_Start = this.GetComponent<Note>();
			_Note_Start.note_speed = 0;
			front_time += Time.deltaTime;
			if (front_time > 0.20000039f)
				if (_Note_Start.touch_flag == null)
				{
					_Note_Start.touch_flag = false;
					meshrender_s.material.color = new Color(1, 1, 1, 0.5f);
				}
			if (EndPosition.transform.position.z < -7.5f)
			{
				_Note_End.note_speed = 0;

				if (_Note_Start.touch_flag == true)
				{
					_ScoringManager.scoring(0, _Note_End.difficulty);
				}
				else
					_ScoringManager.scoring(4, _Note_End.difficulty);

				meshrender_s.material.color = new Color(1, 1, 1, 1f);
				transform.position = new Vector3(10, 10, 10);
				EndPosition.transform.position = new Vector3(10, 10, 10);
				gameObject.SetActive(false);
				EndPosition.SetActive(false);
			}
		}
	}

}
