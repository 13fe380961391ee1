/*
 * Only holds five slot references and a selection border, with no behaviour.
 */
using UnityEngine;

public class SlotsWindow : MonoBehaviour {
	
	public GameObject[] Slots = new GameObject[5];
	public GameObject SelectBorder;
	
}
