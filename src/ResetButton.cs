using UnityEngine.UI;
using UnityEngine.Networking;

public class ResetButton : NetworkBehaviour {

    public Button Button;

	// Use this for initialization
	void Start () {
		// Listener added once, never removed.
		Button.onClick.AddListener(Reset);
	}

    void Reset()
    {
        
    }

	// Update is called once per frame
	void Update () {
		
	}
}
