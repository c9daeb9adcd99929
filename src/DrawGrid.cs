/*
 * Builds a single mesh of thin quads that draws a grid of w by h cells, each interval units wide,
 * offset by worldPos. Every line becomes two triangles with six unshared vertices. Rows are added
 * first, then columns, into one vertex list and one index list. The mesh goes onto a new child
 * object that replaces the one from the previous Init call.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawGrid : MonoBehaviour
{
    /// <summary>
    /// Cell counts across and up; Init overwrites both with its arguments before building.
    /// </summary>
    public int w;
    public int h;

    public float interval;
    /// <summary>
    /// Thickness of each line, laid below horizontal lines and to the left of vertical ones.
    /// </summary>
    public float lineW;
    public Material mater;

    private Mesh drawMesh;
    GameObject lastObj;
    /// <summary>
    /// Not read or written by the methods shown.
    /// </summary>
    List<Vector3> poss=new List<Vector3>();

    public Vector3 worldPos;

	void Awake () {
	    
	}

	[ContextMenu("asdasd")]
    public void TestInit()
    {
        // Rebuilds the grid from the inspector values.
        Init(w,h);
    }
    /// <summary> 创建网格层 </summary>
	public void Init(int w,int h)
	{
	    this.w = w;
	    this.h = h;

        #region 绘制水平线
        // Destroy is deferred to the end of the frame in Unity, so the old grid object still
        // exists while the new one is built.
        if (lastObj != null)
	    {
	        GameObject.Destroy(lastObj);
	    }

	    List<Vector3> vertices=new List<Vector3>();
	    List<int> trianglesL=new List<int>();
	    int idL = 0;
	    // Uses <= so h cells get h + 1 bounding lines; for w = 3 and h = 2 that is 3 rows plus 4
	    // columns, 42 vertices in all.
	    for (int j = 0; j <=h; j++)
	    {
	        // Two clockwise triangles per line, extending lineW below y, w*interval long so it spans
	        // the whole grid.
	        Vector3[] lineVertices =

	        {
                new Vector3(0, j * interval, 0)+worldPos,  new Vector3(w * interval, j * interval, 0) + worldPos,   new Vector3(w * interval, j * interval - lineW, 0) + worldPos ,
	            new Vector3(0, j * interval, 0)+worldPos,  new Vector3(w * interval, j * interval-lineW, 0) + worldPos,   new Vector3(0, j * interval - lineW, 0) + worldPos 
	        };
	        vertices.AddRange(lineVertices);
	        // Vertices are never shared, so each index equals its vertex's position in vertices.
	        trianglesL.Add(idL++);
	        trianglesL.Add (idL++);
	        trianglesL.Add (idL++);
	        trianglesL.Add (idL++);
	        trianglesL.Add (idL++);
            trianglesL.Add(idL++);
	    }

	    #endregion
        #region 绘制垂直线

        // Each column runs from y = 0 to h * interval and is drawn lineW wide to the left of x = j
        // * interval.
        for (int j = 0; j <= w; j++)
        {
            Vector3[] lineVertices =
            {
                new Vector3(j * interval, 0, 0)+worldPos,  new Vector3(j * interval - lineW, h * interval, 0) + worldPos,   new Vector3(j * interval, h * interval, 0) + worldPos ,
                new Vector3(j * interval, 0, 0)+worldPos,  new Vector3(j * interval - lineW, 0, 0) + worldPos,   new Vector3(j * interval-lineW, h * interval, 0) + worldPos 
            };
            vertices.AddRange(lineVertices);
            trianglesL.Add(idL++);
            trianglesL.Add(idL++);
            trianglesL.Add(idL++);
            trianglesL.Add(idL++);
            trianglesL.Add(idL++);
            trianglesL.Add(idL++);
        }

	    #endregion

        GameObject obj = new GameObject("ll");
	    lastObj = obj;
        obj.transform.SetParent(transform);
	    MeshFilter mf = obj.AddComponent<MeshFilter>();
	    MeshRenderer mr = obj.AddComponent<MeshRenderer>();
	    Mesh mesh = new Mesh();
	    // With Unity's default 16-bit index format, the vertex count 6 * (w + h + 2) must stay
	    // within 65535.
	    mesh.vertices = vertices.ToArray();
	    mesh.triangles = trianglesL.ToArray();
	    mf.mesh = mesh;
	    mr.material = mater;
	}
}
