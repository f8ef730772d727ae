/*
 * Sets one of four player labels on every client: SetText sends an RPC, and TextSetter applies it
 * locally.
 */
using UnityEngine;

public class UIRPC : MonoBehaviour {

	public GameObject Player1Text;
	public GameObject Player2Text;
	public GameObject Player3Text;
	public GameObject Player4Text;

	GameObject[] UIElements;
	// Use this for initialization
	void Start () {
		UIElements = new GameObject[]{Player1Text, Player2Text, Player3Text, Player4Text};
	}

	public void SetText(int UIElementNumber, string newText){
		PhotonView phView = PhotonView.Get (this);
		// AllBufferedViaServer routes the call through the server to every client, the sender
		// included, and buffers it so players who join later receive it too.
		phView.RPC ("TextSetter", PhotonTargets.AllBufferedViaServer , UIElementNumber, newText);
	}

	[PunRPC]
	public void TextSetter(int UIElementNumber, string newText){
		// Ignores an index outside 0..3, a missing label, or a call made before Start has filled
		// the array.
		if (UIElements == null || UIElementNumber < 0 || UIElementNumber >= UIElements.Length || UIElements [UIElementNumber] == null) {
			return;
		}
		UIElements [UIElementNumber].GetComponent<UnityEngine.UI.Text> ().text = newText;
	}
}
