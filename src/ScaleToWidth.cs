using UnityEngine;

public class ScaleToWidth : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // On different Android we can have different screen sizes and resolutions.
        // We must scale the text depending on the size.
        // There are better ways to do this with better coordinates but GUIText
        // requires pixel offsets which must be measured in actual pixels
        float w = 1024.0f;
        float h = 800.0f;
        float ws = Screen.width / w;
        float hs = Screen.height / h;
        GUIText gt = GetComponent<GUIText>();
        if (gt == null) { return; }
        int size = gt.fontSize;
        // Font size follows width only, so text keeps its proportion to screen width; e.g. size 20
        // at 2048 wide becomes 40.
        int size2 = (int)(size * ws);
        gt.fontSize = size2;
        float px = gt.pixelOffset.x * ws;
        float py = gt.pixelOffset.y * hs;
        gt.pixelOffset = new Vector2(px, py);
	}
}
