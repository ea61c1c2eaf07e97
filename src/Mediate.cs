/*
 * Shares level object references through a static instance; Awake replaces both gai arrays with
 * three empty slots, discarding any inspector values.
 */
using UnityEngine;

public class Mediate : MonoBehaviour {

	public static Mediate instance;

	public GameObject polaxe;

	public GameObject bridge;

	public GameObject rightRotateObj;

	public GameObject leftRotateObj;

	public GameObject[] gai1;

	public GameObject[] gai2;

	public GameObject pushBall;

	public GameObject objSpringJoint;

	void Awake(){
	
		instance = this;

		gai1 = new GameObject[3];

		gai2 = new GameObject[3];
	}

}
