/*
 * Marks its GameObject with DontDestroyOnLoad so it survives scene loads.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour {
	
	int i;
		
	void Awake () {
		DontDestroyOnLoad(this.gameObject);
	}

	void Start () {
	}
	
	void Update () {
	}
}
