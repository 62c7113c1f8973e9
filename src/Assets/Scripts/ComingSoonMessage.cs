using UnityEngine;

public class ComingSoonMessage : MonoBehaviour
{
    public TextMesh textMesh;
	
	// Use this for initialization
	void Start ()
	{
        // The text is set once at start, so a later language change won't update it.
        textMesh.text = Localization.Get("ComingSoon");
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
