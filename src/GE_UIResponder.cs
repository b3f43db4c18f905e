/*
 * Sets the "Text Package Title" label to the package title at start, and opens the target URL when
 * the button handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GE_UIResponder : MonoBehaviour
{
    public string		m_PackageTitle	= "-";
    public string		m_TargetURL		= "www.unity3d.com";

    // Use this for initialization
    void Start()
    {
        GameObject go = GameObject.Find("Text Package Title");

        // If no object has that name, the label update is skipped. An object without a Text
        // component would throw.
        if (go != null)
            go.GetComponent<Text>().text = m_PackageTitle;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnButton_AssetName()
    {
        Application.OpenURL(m_TargetURL);
    }
}
