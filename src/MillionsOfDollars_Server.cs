using UnityEngine;

/// <summary>
/// Has no behaviour. The empty Start and Update are still called by Unity while it is attached.
/// </summary>
public class MillionsOfDollars_Server : MonoBehaviour
{


    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
