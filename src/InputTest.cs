/*
 * Shows live input for four players: each frame it writes each one's horizontal and vertical axis
 * values into a Text and turns that Text green while the matching Eat button is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputTest : MonoBehaviour {
    [SerializeField, Range(1, 4)]
    int playerNumber = 1;
    public Text[] input1;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // The loop always runs four times, so input1 needs at least four entries; axis names are
        // 1-based, e.g. i = 0 reads Horizontal_1.
        for(int i = 0; i < 4; i++) {
            input1[i].text = (i + 1) + ": " + Input.GetAxis(string.Format("Horizontal_{0}", i + 1)) +
            "," + Input.GetAxis(string.Format("Vertical_{0}", i + 1));

            if(Input.GetButton(string.Format("Eat_{0}", i + 1))) {
                input1[i].color = Color.green;
            }
            else {
                input1[i].color = Color.black;
            }
        }
    }
}
