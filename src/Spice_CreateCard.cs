using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this component does nothing at run time.
/// </summary>
public class Spice_CreateCard : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
