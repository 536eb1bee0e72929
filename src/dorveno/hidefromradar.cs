/*
 * Makes its required BoxCollider a trigger. Any tank that enters it is hidden from radar, and the
 * tank is shown again when it leaves.
 */
using UnityEngine;
using dorveno;

namespace dorveno
{
[RequireComponent (typeof (BoxCollider))]
public class hidefromradar : MonoBehaviour {


	// Use this for initialization
	void Start () {
		BoxCollider col=GetComponent<BoxCollider>();
        col.isTrigger = true;
	}

    void OnTriggerEnter(Collider col)
    {
        tankobject tank = col.GetComponent<tankobject>();

        if (tank == null) return;
        
        tank.HideFromRadar(true);
    }

    void OnTriggerExit(Collider col)
    {
        tankobject tank = col.GetComponent<tankobject>();

		if (tank == null) return;

        tank.HideFromRadar(false);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
}
