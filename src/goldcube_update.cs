/*
 * Shows GData.goldcube in this object's Text and logs it, but only when the value differs from the
 * last one shown. The starting value of -1 forces a first write unless the count is itself -1.
 */
using UnityEngine;
using UnityEngine.UI;
using dorveno;

public class goldcube_update : MonoBehaviour {
    private int currgoldcube=-1;

    void Awake()
    {
    }

	void Start () {
	}

	
	// Update is called once per frame
	void FixedUpdate () {
		if(currgoldcube != dorveno.wboglobal.GData.goldcube)
        {
            Debug.Log("Gold cubes update at " + dorveno.wboglobal.GData.goldcube);
            this.GetComponent<Text>().text = dorveno.wboglobal.GData.goldcube.ToString();
            currgoldcube = dorveno.wboglobal.GData.goldcube;
        }
	}
}
