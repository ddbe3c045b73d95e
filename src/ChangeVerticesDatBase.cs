/*
 * Loads deform records from a binary file into a dictionary keyed by name and applies them to a
 * skinned model. Load fetches the file with UnityWebRequest and parses it. Change, implemented by
 * SkeletonMeshChangeVertices, moves the bones under the hip node to their stored positions, then
 * swaps in new meshes built from the vertices of type-0 records. Change relies on deformDataDic
 * and Parent being set by Load, so it must run after Load completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public abstract class ChangeVerticesDatBase
{
    /// <summary>
    /// Keyed by record name; a name that appears twice in one file makes Add throw.
    /// </summary>
    protected Dictionary<string,DeformData> deformDataDic;

    protected Transform Parent;

    public abstract void Change();

    //加载形态改变的DAT数据
    public IEnumerator Load(string Path, Transform parent, Action<System.Object> onCompleted)
    {
        //初始化变形缓冲
        deformDataDic = new Dictionary<string, DeformData>();
        Parent = parent;

        System.Uri uri = new System.Uri(Path);
        UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Get(uri.AbsoluteUri);
        yield return request.SendWebRequest();

        byte[] vertexBuffer = request.downloadHandler.data;


        // A failed read (a missing file) gives no data and nothing to change; the request is
        // released even when the data does not parse.
        try
        {
            if (!request.isNetworkError && !request.isHttpError) ReadByteToBuffer(vertexBuffer, Path);
        }
        finally
        {
            request.Dispose();
        }
        vertexBuffer = null;

        if (onCompleted != null) onCompleted(Path);
    }

    /// <summary>
    /// Reads a zero-terminated single-byte name of up to 128 characters and returns it without the
    /// terminator; a longer name throws.
    /// </summary>
    private string readCPPstring(System.IO.BinaryReader br)
    {
        byte[] buffer = new byte[128];
        char oneChar = ' ';
        int index = 0;
        while (oneChar != '\0')
        {
            oneChar = br.ReadChar();
            if (oneChar != '\0')
            {
                if (index >= buffer.Length)
                {
                    throw new System.IO.InvalidDataException("name length exceeds " + buffer.Length);
                }
                buffer[index] = (byte)oneChar;
            }
            index++;
        }

        return System.Text.Encoding.ASCII.GetString(buffer).Substring(0, index - 1);
    }

    /// <summary>
    /// Skips one byte, then reads a BinaryReader string, which starts with its length in 7-bit
    /// groups. Example: bytes 00 03 'a' 'r' 'm' yield "arm".
    /// </summary>
    private string readJAVAstring(System.IO.BinaryReader br)
    {
        br.ReadByte();
        return br.ReadString();

    }

    /// <summary>
    /// The float count is truncated and must fit the remaining bytes at 12 per vertex; otherwise it
    /// throws.
    /// </summary>
    private static int readVertexCount(System.IO.BinaryReader br)
    {
        int count = (int)br.ReadSingle();
        long remaining = br.BaseStream.Length - br.BaseStream.Position;
        if (count < 0 || count > remaining / 12)
        {
            throw new System.IO.InvalidDataException("vertex count out of range: " + count);
        }
        return count;
    }

    private void ReadByteToBuffer(byte[] byteArr, string path)
    {
        //使用从 byteArr 到新的内存存储流。 要写入当前流中的数据。 
        System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.MemoryStream(byteArr), System.Text.Encoding.ASCII);

        var totalLength = 0.0f;
        // Header: the first float is skipped and the second is the record count; an empty buffer
        // gives zero records.
        if (br.PeekChar() != -1) { br.ReadSingle(); }
        if (br.PeekChar() != -1) { totalLength = br.ReadSingle(); }

        MyLog.log.Debug("DefoarmDataByte file=" + path + " totalLength= " + totalLength);
        // Each record is a name, its type as a float, a vertex count as a float, and then that
        // many x, y, z floats. For a bone record, doBoneChange reads only the first vector.
        for (int dataIndex = 0; dataIndex < totalLength; dataIndex++)
        {
            DeformData data = new DeformData();
            string namestring = readJAVAstring(br);

            data.name = namestring;

            int type = (int)br.ReadSingle();

            data.type = type;

            int vertexCount = readVertexCount(br);
            Vector3[] newData = new Vector3[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {

                float x = br.ReadSingle();
                float y = br.ReadSingle();
                float z = br.ReadSingle();

                newData[i] = new Vector3(x, y, z);
            }
            data.vecdatas = newData;

            deformDataDic.Add(data.name, data);

        }




        br.Dispose();
    }
   
}




/// <summary>
/// 骨骼蒙皮动画定点变形方案
/// </summary>
public class SkeletonMeshChangeVertices : ChangeVerticesDatBase
{

    /// <summary>
    /// Expects Parent's first child to have a direct child named "hip". Bones are moved before the
    /// meshes are rebuilt, so the bind poses computed in doSkeletonMeshChange come from the moved
    /// bones.
    /// </summary>
    public override void Change()
    {
        //骨骼动作变形

        doBoneChange(Parent.GetChild(0).Find("hip").transform);
        //蒙皮网格变形
        foreach (var key in deformDataDic.Keys)
        {

            int typ = deformDataDic[key].type;
            // Only type 0 builds a new mesh; all other types are skipped here.
            switch (typ)
            {
                //DEF_TYP_SKELMESH:骨骼蒙皮动画
                case 0:

                    // Searches for the name anywhere below Parent; a missing object is logged and
                    // skipped.
                    Transform trans = SearchObject.FindChild(Parent, key);
                    if (!trans) { 
                        MyLog.log.DebugFormat("骨骼Skeleton变形对象模型找不到,name={0}", key);
                        }
                    else {
                        doSkeletonMeshChange(trans, key, deformDataDic[key].vecdatas);
                        
                        }
                   


                    break;
                //DEF_TYP_PUREBONE:骨点(未起效，方案已废弃)
                case 1:

                    break;
                //DEF_TYP_STDMESH:标准蒙皮网格(未起效，方案已废弃)
                case 2:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Walks the hierarchy depth first. Any node whose name has a record gets that record's first
    /// vector as its local position. A record with no vectors throws.
    /// </summary>
    private void doBoneChange(Transform node)
    {

        if (deformDataDic.ContainsKey(node.name))
        {
            node.localPosition = deformDataDic[node.name].vecdatas[0];
        }

        foreach (Transform childTransform in node)
        {
            if (childTransform != node.transform)
            {
                doBoneChange(childTransform);
            }

        }

    }

    /// <summary>
    /// 作用与目标节点的骨骼网格变形，需要变形模型和骨骼数量顶点数量对应
    /// </summary>
    /// <param name="tran"></param>
    /// <param name="newVertices"></param>
    private void doSkeletonMeshChange(Transform tran, string name, Vector3[] newVertices)
    {
        SkinnedMeshRenderer msr = tran.GetComponent<SkinnedMeshRenderer>();

        // The shared mesh is read but not changed. The new Mesh replaces it on this renderer only,
        // so other renderers that share it keep the original.
        Mesh curr_mesh = msr.sharedMesh;

        // A mismatch is only logged; the new mesh is still built from newVertices.
        if (curr_mesh.vertices.Length != newVertices.Length)
        {
            Debug.LogError(string.Format("{0}的定点数不一致！默认{1},变形数据顶点数{2}", name, curr_mesh.vertices.Length, newVertices.Length));
        }
        //生成变形mesh

        var deformedMesh = new Mesh();


        // Vertices are set first because the engine checks triangle indices against the vertex
        // count when triangles are set.
        deformedMesh.vertices = newVertices;
        // Normals are copied from the old mesh, not recomputed for the new positions.
        deformedMesh.normals = curr_mesh.normals;
        deformedMesh.bindposes = curr_mesh.bindposes;
        deformedMesh.triangles = curr_mesh.triangles;

        deformedMesh.boneWeights = curr_mesh.boneWeights;
        deformedMesh.uv = curr_mesh.uv;
        // Setting subMeshCount and then each submesh's triangles replaces the single index list
        // set above.
        deformedMesh.subMeshCount = curr_mesh.subMeshCount;
        for (int i = 0; i < curr_mesh.subMeshCount; i++)
        {
            var submeshTriangles = curr_mesh.GetTriangles(i);
            deformedMesh.SetTriangles(submeshTriangles, i);
        }


        // Bind poses are rebuilt from the bones' current transforms, so the current pose becomes
        // the rest pose. bones[i] maps to bindPoses[i], and more bones than bind poses throws.
        Transform[] bones = msr.bones;
        Matrix4x4[] bindPoses = new Matrix4x4[deformedMesh.bindposes.Length];

        for (int i = 0; i < bones.Length; i++)
        {
            // The bone's worldToLocal times the renderer's localToWorld maps mesh space into bone
            // space.
            bindPoses[i] = bones[i].worldToLocalMatrix * msr.transform.localToWorldMatrix;
        }

        deformedMesh.bindposes = bindPoses;

        deformedMesh.RecalculateBounds();
        tran.GetComponent<SkinnedMeshRenderer>().sharedMesh = deformedMesh;

    }

    /// <summary>
    /// Groups vertex indices by position. It keeps only triangles with at least one vertex whose
    /// position occurs more than once, and rebuilds them over one vertex per distinct position.
    /// Example: triangles (0,1,2) and (3,4,5), where 3 and 4 sit at the positions of 1 and 2,
    /// become 4 vertices with triangles 0,1,2,1,2,3.
    /// </summary>
    private void recalculateNormals(Mesh srcMesh)
    {
        //每次该调用计算解析模型的法线
        MyLog.log.DebugFormat("开始生成法线");

        // Dictionary keys use Vector3 equality, so positions merge only when they are exactly
        // equal.
        Dictionary<Vector3, List<int>> point_indexs = new Dictionary<Vector3, List<int>>();

        Vector3[] vertices = srcMesh.vertices;


        for (int i = 0; i < vertices.Length; i++)
        {
            if (point_indexs.ContainsKey(vertices[i]))
            {
                point_indexs[vertices[i]].Add(i);
            }
            else
            {
                List<int> newlist = new List<int>();
                newlist.Add(i);
                point_indexs.Add(vertices[i], newlist);
            }

        }
        MyLog.log.DebugFormat("去重表生成结束，去重前个数{0}，去重后个数{1}", vertices.Length, point_indexs.Keys.Count);

        //变换网格数据
        //构建缓冲池
        List<Vector3> rebuildvertices = new List<Vector3>();
        List<Vector2> rebuilduv = new List<Vector2>();

        List<int> rebuildtriangles = new List<int>();



        List<int> rebuildnormalsint = new List<int>();
        // Maps a position to its index in the rebuilt arrays, so a position used by several kept
        // triangles is added only once.
        Dictionary<Vector3, int> calctable = new Dictionary<Vector3, int>();



        int trisCount = srcMesh.triangles.Length / 3;

        for (int i = 0; i < trisCount; i++)
        {

            int vindex1 = srcMesh.triangles[i * 3];
            int vindex2 = srcMesh.triangles[i * 3 + 1];
            int vindex3 = srcMesh.triangles[i * 3 + 2];

            // A triangle whose three positions each occur only once is left out of the result.
            if (point_indexs[srcMesh.vertices[vindex1]].Count > 1 ||
                point_indexs[srcMesh.vertices[vindex2]].Count > 1 ||
                point_indexs[srcMesh.vertices[vindex3]].Count > 1)
            {

                Vector3 temppoint = srcMesh.vertices[vindex1];
                if (calctable.ContainsKey(temppoint))
                {
                    rebuildnormalsint.Add(calctable[temppoint]);
                }
                else
                {
                    rebuildvertices.Add(temppoint);
                    rebuilduv.Add(srcMesh.uv[vindex1]);

                    rebuildnormalsint.Add(rebuildvertices.Count - 1);
                    calctable.Add(temppoint, rebuildvertices.Count - 1);


                }



                temppoint = srcMesh.vertices[vindex2];
                if (calctable.ContainsKey(temppoint))
                {
                    rebuildnormalsint.Add(calctable[temppoint]);
                }
                else
                {
                    rebuildvertices.Add(temppoint);
                    rebuilduv.Add(srcMesh.uv[vindex2]);

                    rebuildnormalsint.Add(rebuildvertices.Count - 1);
                    calctable.Add(temppoint, rebuildvertices.Count - 1);


                }
                temppoint = srcMesh.vertices[vindex3];
                if (calctable.ContainsKey(temppoint))
                {
                    rebuildnormalsint.Add(calctable[temppoint]);
                }
                else
                {
                    rebuildvertices.Add(temppoint);
                    rebuilduv.Add(srcMesh.uv[vindex3]);

                    rebuildnormalsint.Add(rebuildvertices.Count - 1);
                    calctable.Add(temppoint, rebuildvertices.Count - 1);


                }

            }
        }


        int[] triangles = rebuildnormalsint.ToArray();
        Vector3[] newVertices = rebuildvertices.ToArray();
        Vector2[] uv = rebuilduv.ToArray();

        // Triangles are replaced before vertices, since the engine refuses fewer vertices than
        // the triangles use; the new indices all fall inside the smaller array. Each merged point
        // keeps the UV of its first use.
        srcMesh.triangles = triangles;
        srcMesh.vertices = newVertices;
        srcMesh.uv = uv;
        MyLog.log.DebugFormat("法线缓冲生成完毕");




    }
}
