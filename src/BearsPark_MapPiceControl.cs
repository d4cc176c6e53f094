using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BearsPark_MapPiceControl : MonoBehaviour {

	[HideInInspector]
    public BearsPark_MapPiceBean bean = new BearsPark_MapPiceBean();

    public GameObject highlightFlag;

    // Use this for initialization
    void Start () 
	{
		
	}

    // Update is called once per frame
    void Update()
    {

    }
}
