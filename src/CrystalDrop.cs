/*
 * Animates a dropped crystal pickup. Start picks one of three tumble axes at random and shifts the
 * drop by up to half a unit in x and z. Update spins the Crystal child about two axes at once, and
 * the TakeCrystal coroutine plays the pickup animation and particles, then removes the drop one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class CrystalDrop : MonoBehaviour {

	public GameObject Crystal;

	public bool Taken;

	private Vector3 _randVector;

	void Start () {

		int x = Random.Range(0, 3);

		if(x == 0){
			_randVector = Vector3.left;
		}else if(x == 1){
			_randVector = Vector3.right;
		}else if(x == 2){
			_randVector = Vector3.down;
		}

		transform.position += new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f));

	}
	
	void Update () {
		Crystal.transform.Rotate(Vector3.forward * Time.deltaTime * 150);
		Crystal.transform.Rotate(_randVector * Time.deltaTime * 50);
	}

	public IEnumerator TakeCrystal () {

		animation.Play("CrystalTaken");

		gameObject.GetComponent<ParticleSystem>().Play();

		yield return new WaitForSeconds(1);

		Destroy(gameObject);

	}

}
