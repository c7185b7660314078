/*
 * Sets up a terrain tile at runtime. FStart adds a mesh filter, an optional mesh collider, a
 * renderer and a visszarako component; UpdMesh and UpdPos then feed the tile its mesh and
 * position. FStart must run before UpdMesh or UpdPos, since they use the references it fills.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class newTerrainTileScript : MonoBehaviour
{	
	public Transform t;
	public MeshFilter mf;
	public MeshCollider mc;
	public MeshRenderer mr;
	
	private bool hasCollider;
	private bool destroyMesh;
	
	public visszarako vissza;
	
	public void FStart(terrainGenScript _terrainGen) {
		FStart(_terrainGen.terrainName,
			_terrainGen.hasCollider,
			_terrainGen.destroyMesh,
			_terrainGen.parent,
			_terrainGen.material,
			_terrainGen.reflection,
			_terrainGen.shadow);
	}
	/// <summary>
	/// The collider is added only when _hasCollider is true. UpdMesh checks the same flag before
	/// touching mc, so mc stays null on tiles without a collider.
	/// </summary>
	public void FStart(string _terrainName, bool _hasCollider, bool _destroyMesh, Transform _parent, Material _mat, ReflectionProbeUsage _reflection, ShadowCastingMode _shadow) {
		name = _terrainName;
		
		hasCollider = _hasCollider;
		destroyMesh = _destroyMesh;
		t = transform;
		t.parent = _parent;
		mf = gameObject.AddComponent<MeshFilter>();
		if (hasCollider) {
			mc = gameObject.AddComponent<MeshCollider>();
		}
		mr = gameObject.AddComponent<MeshRenderer>();
		mr.sharedMaterial = _mat;
		mr.reflectionProbeUsage = _reflection;
		mr.shadowCastingMode = _shadow;
		
		vissza = gameObject.AddComponent<visszarako>();
		
		vissza.moveWhenParented = true;
		vissza.dontlookUnderMap = true;
	}
	
	public void UpdMesh(Mesh _mesh) {
		mf.sharedMesh = _mesh;
		if (hasCollider) {
			mc.sharedMesh = _mesh;
		}
	}
	/// <summary>
	/// Converts the double-precision global position into Unity space through mainscript before
	/// placing the tile.
	/// </summary>
	public void UpdPos(Vector3d _gpos) {
		t.position = mainscript.UnityPosFromGlobal(_gpos);
	}
	
	public void Destroy() {
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The mesh is destroyed with the tile only when destroyMesh was set; with false, the mesh
	/// outlives the tile.
	/// </summary>
	void OnDestroy() {
		if (destroyMesh && mf != null && mf.sharedMesh != null) {
			Destroy(mf.sharedMesh);
		}
	}
}
