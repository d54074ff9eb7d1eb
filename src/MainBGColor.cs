using UnityEngine;

public class MainBGColor : MonoBehaviour {

    public Color startColor = Color.red;
    public Color endColor = Color.blue;

	// Use this for initialization
	void Start () {
        Mesh mesh = transform.GetComponent<MeshFilter>().mesh;
        // Needs at least four vertices or indexing throws; vertices 0 and 2 get startColor, 1 and
        // 3 endColor.
        Color[] colors = new Color[mesh.vertices.Length];
        // assign the array of colors to the Mesh.
        colors[0] = this.startColor;
        colors[1] = this.endColor;
        colors[2] = this.startColor;
        colors[3] = this.endColor;
        mesh.colors = colors;

    }

    // Update is called once per frame
    void Update () {
	
	}
}
