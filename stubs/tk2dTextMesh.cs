// Stand-in for 2D Toolkit's text mesh (a renderer, not here): it only holds its text and colour.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text;
	public Color color;
}
