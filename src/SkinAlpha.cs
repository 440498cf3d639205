using UnityEngine;
using UnityEngine.UI;

public class SkinAlpha : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Taps on pixels with alpha below 0.2 pass through, so the hit area follows the sprite
		// shape.
		gameObject.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.2f;
	}
	
}
