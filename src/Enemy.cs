/*
 * Registers each enemy with GameManager at Start; Damage lets its body parts fall under physics
 * and reports the kill.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	[SerializeField]
	private Rigidbody2D[] bodyPart;

	public bool canGetHit;




	void Start(){

		GameManager.instance.enemyList.Add (this.gameObject);

	}

	public void Damage(){

		for (int i = 0; i < bodyPart.Length; i++) {
				bodyPart[i].isKinematic = false;
		
		}

		GameManager.instance.KillEnemy ();


	}
}
