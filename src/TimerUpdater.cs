using UnityEngine;

/// <summary>
/// No behaviour yet: both Start and Update are empty.
/// </summary>
public class TimerUpdater : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
