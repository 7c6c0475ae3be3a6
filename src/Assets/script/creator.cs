/*
 * Builds a flat ring-sector mesh from an outer and inner radius, a sweep angle and a segment
 * count, and places a note-head object at the band's middle radius on the local x axis, scaled to
 * half the band width. Because it also runs in edit mode, Update rebuilds the mesh every frame, so
 * inspector changes show at once. Start sets the renderer's sorting layer, order, texture and
 * shader once.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class creator : MonoBehaviour
{
    // Start is called before the first frame update
    public float Radius = 6;
    public float innerRadius = 3;
    public float angleDegree = 90;
    public int Segments = 60;
    public Texture2D texture;
    public Shader shader;
    public GameObject note_head;
    MeshFilter meshFilter;
    MeshRenderer meshrenderer;
    // Generate a mesh variable, and then assign it to your object's mesh property
    // This piece of code will generate a ring like Mesh
    void Start(){
        meshFilter=GetComponent<MeshFilter>();
        meshrenderer=GetComponent<MeshRenderer>();
        meshrenderer.sortingLayerName="fgeffect";
        //设定渲染图层
        meshrenderer.sortingOrder=2;
        meshrenderer.material.mainTexture=texture;
        meshrenderer.material.shader=shader;
        //将notehead的位置设定为圆弧中点
        meshFilter.mesh=CreateMesh(Radius,innerRadius,angleDegree,Segments);
        note_head.transform.localPosition=new Vector3((Radius+innerRadius)/2,note_head.transform.localPosition.y
        ,note_head.transform.localPosition.z);
        note_head.transform.localScale=new Vector3((Radius-innerRadius)/2,note_head.transform.localScale.y
        ,note_head.transform.localScale.z);
    }

    // Update is called once per frame
    void Update()
    {
        // The previous shared mesh is destroyed before each rebuild, so a new mesh per frame does
        // not pile up; DestroyImmediate also works in edit mode.
        DestroyImmediate(meshFilter.sharedMesh);
        meshFilter.mesh=CreateMesh(Radius,innerRadius,angleDegree,Segments);
        note_head.transform.localPosition=new Vector3((Radius+innerRadius)/2,note_head.transform.localPosition.y
        ,note_head.transform.localPosition.z);
        note_head.transform.localScale=new Vector3((Radius-innerRadius)/2,note_head.transform.localScale.y
        ,note_head.transform.localScale.z);
    }
    Mesh CreateMesh(float radius, float innerradius, float angledegree, int segments){	

		// The sweep is kept just under 360 degrees so the first and last edges never meet, and
		// segments are capped at 200.
		angledegree=Mathf.Min(angledegree,359.9f);
		segments=Mathf.Min(segments,200);
		// Each of the segments+1 steps along the arc stores an outer vertex at an even index and
		// an inner one at the next odd index, so 60 segments give 122 vertices.
		int nbVerticesCap = segments*2+2;
		Vector3[] vertices = new Vector3[nbVerticesCap];
		Vector2[] uvs = new Vector2[nbVerticesCap];
		Vector3[] normals = new Vector3[nbVerticesCap];


		float angle = angledegree * Mathf.Deg2Rad;
		float dif=angle;
		float deltaAngle = angle/ segments;
		// The arc is walked from the full angle down to zero, so pair 0 sits at angledegree and
		// the last pair on the x axis.
		for (int i=0; i < nbVerticesCap;i+=2)
		{
			float c = Mathf.Cos(dif);
			float s = Mathf.Sin(dif);	
			vertices[i]= new Vector3( radius *c, radius *s, 0);
			vertices[i+1]= new Vector3( innerradius *c, innerradius *s, 0);
			dif-=deltaAngle;

			// v is 1 on the outer edge and 0 on the inner edge.
			uvs[i]= new Vector2(1-(dif/angle),1);
			uvs[i+1]=new Vector2(1-(dif/angle),0);

			normals[i]= new Vector3(0.0f,0.0f,1.0f);
			normals[i+1]= new Vector3(0.0f,0.0f,1.0f);

		}

		int nbTriangles = segments * 2 * 3;
		int[] triangles = new int[nbTriangles];

		for(int i=0,vi=0; i<nbTriangles; i+=6, vi += 2)
		{
			// Each segment is a quad of two triangles between pair vi, vi+1 and the next pair
			// vi+2, vi+3.
			triangles[i]=vi+0;
			triangles[i+1]=vi+3;
			triangles[i+2]=vi+1;
			triangles[i+3]=vi+2;
			triangles[i+4]=vi+3;
			triangles[i+5]=vi+0;
		}

		Mesh mesh = new Mesh
		{
			vertices = vertices,
			triangles = triangles,
			uv = uvs,
			normals=normals
		};
		return mesh;

	}
}
