using UnityEngine;

public class LocalizeChecker : MonoBehaviour
{
    void Awake()
    {
    }

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
