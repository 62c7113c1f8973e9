 using UnityEngine;

 public class VertexColor : MonoBehaviour {
 // Use this for initialization
 public Color vertexColor;
 void Start () {
     // Reading .mesh gives this object its own mesh copy, so the shared mesh asset is not
     // modified.
     Mesh mesh = this.gameObject.GetComponent<MeshFilter>().mesh;

     // Normals are set to the vertex positions, which point them away from the mesh origin.
     mesh.normals = mesh.vertices;

     Color[] vertexColors = new Color[mesh.vertices.Length];

     // Every vertex gets the same color.
     for(int i=0; i<vertexColors.Length; i++){
         vertexColors[i] = vertexColor;
     }

     mesh.colors = vertexColors;
 }
	
 // Update is called once per frame
 void Update () {
	
 }
 }
