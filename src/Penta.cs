/*
 * Builds a six-vertex mesh from a ball's stats: vertex 0 is TransC, and vertices 1 to 5 lie on the
 * lines from TransC toward five marker transforms. Each distance comes from one stat: speed at 1,
 * charge at 2, ready at 3, attack at 4 and critical at 5. newUV and newTriangles must fit these
 * six vertices.
 */
using UnityEngine;

public class Penta : MonoBehaviour
{
	public Transform TransC;
	public Transform TransV1;
	public Transform TransV2;
	public Transform TransV3;
	public Transform TransV4;
	public Transform TransV5;

    public Vector2[] newUV;
    public int[] newTriangles;

    public MeshFilter meshFilter;
    public Mesh mesh;

    /// <summary>
    /// Minimum and maximum of each stat. rdyRange runs from 10 down to 3, so a smaller ready value
    /// gives a longer spoke.
    /// </summary>
    private float[] atkRange = new float[] { 0, 6 };
    private float[] spdRange = new float[] { 80, 130 };
    private float[] crtRange = new float[] { 0, 40 };
    private float[] chgRange = new float[] { 1, 5 };
    private float[] rdyRange = new float[] { 10, 3 };

    private Vector3[] newVertices = new Vector3[6];
    
    void Start()
    {
    }

    public void UpdateUI(int ballId, int level)
    {
        meshFilter = GetComponent<MeshFilter>();

        // Level 0 uses the level 1 stats.
        bool isInit = (level == 0);
        if (isInit)
        {
            level = 1;
        }

        float atk = Config.atkOfBall[ballId, level - 1];
        float spd = Config.spdOfBall[ballId, level - 1];
        float crt = Config.crtOfBall[ballId, level - 1];
        float chg = Config.chgOfBall[ballId, level - 1];
        float rdy = Config.rdyOfBall[ballId, level - 1];
        
        newVertices[0] = TransC.localPosition;
        // Each spoke covers 1/6 of its full length plus 5/6 times the stat's normalised value:
        // attack 3 gives 3/6 * 0.8333 + 0.1667 = 0.583. Values outside a range move the vertex
        // past either end.
        newVertices[4] = TransC.localPosition + (TransV4.localPosition - TransC.localPosition) * ((atk - atkRange[0]) * 0.8333333f / (atkRange[1] - atkRange[0]) + 0.16666667f);
        newVertices[1] = TransC.localPosition + (TransV1.localPosition - TransC.localPosition) * ((spd - spdRange[0]) * 0.8333333f / (spdRange[1] - spdRange[0]) + 0.16666667f);
        newVertices[5] = TransC.localPosition + (TransV5.localPosition - TransC.localPosition) * ((crt - crtRange[0]) * 0.8333333f / (crtRange[1] - crtRange[0]) + 0.16666667f);
        newVertices[2] = TransC.localPosition + (TransV2.localPosition - TransC.localPosition) * ((chg - chgRange[0]) * 0.8333333f / (chgRange[1] - chgRange[0]) + 0.16666667f);
        newVertices[3] = TransC.localPosition + (TransV3.localPosition - TransC.localPosition) * ((rdy - rdyRange[0]) * 0.8333333f / (rdyRange[1] - rdyRange[0]) + 0.16666667f);

        mesh = meshFilter.sharedMesh;
        // When the filter has no shared mesh, a new one is assigned, and the shared mesh is read
        // again so the new mesh is the one that gets edited.
        if (mesh == null)
        {
            meshFilter.mesh = new Mesh();
            mesh = meshFilter.sharedMesh; 
        }

        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }

    void ChangeMeshColor()
    {
    }
}
