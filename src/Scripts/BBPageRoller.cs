/*
 * Bends a mesh every frame by rebuilding each vertex from a stored copy of the originals, so the
 * bends never build up on one another. Start stores the vertices shifted by 5 along x, and deform
 * maps each one using theta, which Mathf.Sin takes in radians, and apex.
 */
using UnityEngine;

public class BBPageRoller : MonoBehaviour {
	
	private Mesh mesh = null;
	private Vector3[] originalVerts;
	private Vector3[] outputVerts;

	public float theta = 6;
	public float rho = 50;
	public float apex = -4;
	
	
	public float direction = 1.0f;
	
	// Use this for initialization
	void Start () {
		MeshFilter mf = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
		// MeshFilter.mesh returns an instance owned by this object, so other objects that share
		// the mesh are not bent.
		mesh = mf.mesh;
		
		originalVerts = new Vector3[mesh.vertexCount];
		outputVerts = new Vector3[mesh.vertexCount];
		
		for (int i=0; i<mesh.vertexCount; i++) {
			Vector3 vert = mesh.vertices[i];
			vert.x += 5;
			originalVerts[i] = vert;
		}
		deform();
	}
	
	// Update is called once per frame
	void Update () {
		deform();
	}
	
	public void deform() {
		
		Vector3 original, output;
		float Q, R, beta;
		
		for (int i=0; i<mesh.vertexCount; i++) {
			original = originalVerts[i];
			
			// Q is the vertex's distance from the point (0, apex) in the x-z plane, R = Q
			// sin(theta) is the radius it is wrapped at, and beta is the angle it is turned
			// through.
			Q = Mathf.Sqrt(original.x * original.x + Mathf.Pow(original.z - apex, 2));
			R = Q * Mathf.Sin(theta);
			beta = Mathf.Asin(original.x / Q) / Mathf.Sin(theta);
			
			output.x = R * Mathf.Sin(beta);
			output.y = R * ( 1 - Mathf.Cos(beta) ) * Mathf.Cos(theta);
			output.z = Q + apex - (R * (1 - Mathf.Cos(beta)) * Mathf.Sin(theta));
			outputVerts[i] = output;
		}
		
		mesh.vertices = outputVerts;
	
	}
}
