/*
 * Animates a mesh as waves every frame. Each vertex is offset from its original position in Y and
 * Z by a sine wave and by Perlin noise. The normals are then recalculated so that lighting follows
 * the new shape.
 */
using UnityEngine;

public class Waves : MonoBehaviour
{
    public float scaleY = 10;
    public float speedY = 1;
    public float noiseStrengthY = 4.0f;
    public float scaleZ = 10;
    public float speedZ = 1;
    public float noiseStrengthZ = 4.0f;
    Vector3[] baseHeight;

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // In Unity, reading MeshFilter.mesh gives this object its own mesh instance, so shared
        // meshes are not altered.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        // The original vertices are cached once, so each frame's offsets start from them and never
        // pile up.
        if (baseHeight == null)
            baseHeight = mesh.vertices;
        Vector3[] vertices = new Vector3[baseHeight.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 vertex = baseHeight[i];
            // The phase is the sum of the coordinates. For example, a vertex (1,0,2) at time 0
            // with speedY 1 rises by sin(3) × 10 ≈ 1.41.
            vertex.y += Mathf.Sin(Time.time * speedY + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scaleY;
            vertex.z += Mathf.Sin(Time.time * speedZ + baseHeight[i].x + baseHeight[i].y + baseHeight[i].z) * scaleZ;
            // Perlin noise returns values of about 0 to 1, so this term mostly lifts the vertex
            // rather than centring around zero.
            vertex.y += Mathf.PerlinNoise(baseHeight[i].x, baseHeight[i].y + Mathf.Sin(Time.time * 0.1f)) * noiseStrengthY;
            vertex.z += Mathf.PerlinNoise(baseHeight[i].x, baseHeight[i].y + Mathf.Sin(Time.time * 0.1f)) * noiseStrengthZ;
            vertices[i] = vertex;
        }
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
    }
}
