/*
 * Every second, writes the number of live enemies from enemy.Count into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using dorveno;
public class enemyscount_update : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		Text tx=GetComponent<Text>();		
		while(true)
		{
			yield return new WaitForSeconds(1f);
			tx.text = enemy.Count.ToString ();
		}
		
	}
}
