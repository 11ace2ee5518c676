/*
 * Empty MonoBehaviour component; its Start and Update do nothing.
 */
using UnityEngine;


public class ThIcon : MonoBehaviour {
	/*****************************************************
	 * mono function
	 * **************************************************/
	void Start () {
	
	}

	void Update () {
	
	}


}
