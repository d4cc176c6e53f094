using UnityEngine;
using UnityEngine.UI;

public class MrJack_InnocentCardFront : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        // Front clicks do nothing. Choices are sent from the back face.
        this.gameObject.GetComponent<Button>().onClick.AddListener(delegate ()
        {

        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
