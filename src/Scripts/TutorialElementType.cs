/*
 * Unity component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class TutorialElementType : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
