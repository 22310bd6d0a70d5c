/*
 * Displays an integer by toggling digit objects. Each ValueList is one decimal place, lowest
 * first, and its Numbers[d] shows digit d. setnumber resets every place to 0 through init, then
 * lights one digit per place, so 0 shows all zeros.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class NumSprite : MonoBehaviour {

	[System.SerializableAttribute]
	public class ValueList{
		public List<GameObject> Numbers = new List<GameObject>();
	
		public ValueList(List<GameObject> numbers) {
			Numbers= numbers;
		}
	}

	public bool fill_flag = false;
	public GameObject[] digits;

	[SerializeField]
	private List<ValueList> _valueListList = new List<ValueList>();

	public void init(int value){
		if (fill_flag) {
			for (int k = 0; k < digits.Length; k++) {
				digits [k].SetActive (false);
			}
			int m = 0;
			// With fill_flag set, turns on one digits entry per digit beyond the first: 345 turns
			// on digits[0] and digits[1].
			int n = value / 10;
			while (n>0) {
				n /= 10;
				digits [m].SetActive (true);
				m++;
			} 
		}

		for (int i = 0; i < _valueListList.Count; i++) {
			_valueListList [i].Numbers [0].SetActive (true);
			for (int n = 1; n < _valueListList [i].Numbers.Count; n++) {
				_valueListList [i].Numbers [n].SetActive (false);
			}
		}
	}

	public void setnumber(int value){
		init (value);
		int i = 0;
		while (value > 0) {
			int digit = value % 10;
			_valueListList [i].Numbers [0].SetActive (false); 
			_valueListList[i].Numbers[digit].SetActive(true);
			value = (value - digit) / 10;
			i++;
		}
	} 
}
