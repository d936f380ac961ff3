/*
 * Remaps this object's mesh UVs onto a w by h pixel rectangle of the texture atlas at (x, y), with
 * y measured from the top. For a 1024x256 atlas with x=256, y=64, w=256 and h=64, UV (0,0) becomes
 * (0.25, 0.5) and (1,1) becomes (0.5, 0.75).
 */
using UnityEngine;

public class TextureOffset: MonoBehaviour
{
    public int x;
    public int y;

    public int w = 256;
    public int h = 64;
    private int atlasSizeX;
    private int atlasSizeY;

    private float factorX;
    private float factorY;
    private float factorW;
    private float factorH;

    [HideInInspector]
    public Vector2[] UvsOriginal;
    [HideInInspector]
    public Vector2[] Uvs;
    private Mesh mesh;

    // Use this for initialization
    void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        UvsOriginal = (Vector2[])mesh.uv.Clone();
        Renderer rend = GetComponent<Renderer>();


        atlasSizeX = rend.sharedMaterial.mainTexture.width;
        atlasSizeY = rend.sharedMaterial.mainTexture.height;


        factorW = (float)w / atlasSizeX;
        factorH = (float)h / atlasSizeY;

        factorX = (float)x / atlasSizeX;
        factorY = (float)-y / atlasSizeY;

        Resize();
    }

    private void Resize()
    {
        // Starting from the untouched copy means a repeat call does not compound the offsets.
        Uvs = (Vector2[])UvsOriginal.Clone();
        for(int i = 0; i<Uvs.Length; i++)
        {
            Uvs[i] = GetUv(Uvs[i]);
        }

        mesh.uv = Uvs;
    }

    private Vector2 GetUv(Vector2 point)
    {
        float newX = point.x * factorW + factorX;
        float newY = point.y * factorH + (1 - factorH) + factorY;
        return new Vector2(newX, newY);
    }
}
