/*
 * Scatters eight randomly rotated and scaled fake trees along a strip and passes them to
 * TerrainMeshCreator to build one mesh; Destroy frees the mesh and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TerrainTreeBorderMesh : MonoBehaviour {
	public enum TYPE {
		SIDE,
		CORNER,
	}
	public partial class FakeTree {
	  public int		Index;
	  public Vector3	Position;
	  public Quaternion	Rotation;
	  public Vector3	Scale;
	}
	
	[SerializeField]	public List <Mesh>	Meshes;
	[SerializeField]	public MeshFilter	MeshFilter;

	public List <FakeTree> FakeTrees = new List <FakeTree>();


	public void Init(TYPE type) {
	CreateMesh();
	}

	public void CreateMesh() {
		// Adds one tree per even z from 0 to 14, placed at z offsets -8 to 6. The integer
		// Random.Range(3,5) yields 3 or 4, so x is 1 or 2.
		for(int z = 0; z < 16; z+=2) { 
		  for(int y = 0; y < 5;) {
		  	int newY = UnityEngine.Random.Range(3,5);
		  	y = newY;
			Vector3 position = new Vector3(y-2, y == 1 ? 0 : -1.8f, z-8);
			Quaternion rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-180, 180), 0);
			float scale = UnityEngine.Random.Range(0.7f, 0.9f);
			Vector3 scaleVector = new Vector3(scale, scale, scale);
			FakeTrees.Add(new FakeTree(){Index = 1, Position = position, Rotation = rotation, Scale = scaleVector});
			break;
		  }
		}
	  TerrainMeshCreator.CreateTerrainTreeBorderMesh(this);
	}

	public void Destroy() {
	//remove old fake trees
		DestroyImmediate(MeshFilter.mesh);
		DestroyImmediate(MeshFilter.sharedMesh);
		FakeTrees.Clear();
	}
}
