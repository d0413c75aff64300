/*
 * Leaves fading afterimages of the attacker's model. For nParam[0] milliseconds it spawns copies
 * at nParam[1] per second, each a snapshot of the model's skinned and plain meshes drawn with
 * transparent materials tinted by the color NewColor builds from nParam[2]. Each copy's alpha
 * falls over nParam[3] milliseconds with exponent nParam[4] percent; then the copy is hidden and a
 * later spawn may reuse it. The effect ends once the last copy can have faded, and OnDestroy frees
 * the copies and meshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//攻击者拖尾
public class EffectAttackerBlur : EffectBase
{
    Vector3 m_Pos;
    Color m_Color;
    /// <summary>
    /// Copies in creation order, where index i is taken to appear at (i+1)/rate seconds. A slot
    /// becomes null when its copy is taken for reuse and appended again, so Count equals the number
    /// of copies spawned.
    /// </summary>
    List<GameObject> m_Blurs = new List<GameObject>();
    /// <summary>
    /// Every mesh created for copies; reused copies keep their meshes, and all of them are
    /// destroyed with the effect.
    /// </summary>
    List<Mesh> m_Meshs = new List<Mesh>();


    /// <summary>
    /// 总时间 频率 颜色 褪色时间 加速度系数
    /// </summary>
    protected override IEnumerator OnStart()
    {
        m_Pos = m_Adventure.m_Model.transform.position;

        m_Color = TELRELIN.Utility.NewColor((uint)m_EffectData.nParam[2]);

        yield break;
    }

    /// <summary>
    /// Writes one color, the tint with the given alpha, into every vertex of each readable mesh
    /// under the copy; unreadable meshes are skipped and keep their colors.
    /// </summary>
    private void SetAlpha(GameObject go, float alpha)
    {
        Color color = new Color(m_Color.r, m_Color.g, m_Color.b, alpha);
        MeshFilter[] mfs = go.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter mf in mfs)
        {
            if (!mf.mesh.isReadable)
            {
                continue;
            }
            Color[] colors = new Color[mf.mesh.vertexCount];
            for (int j = 0; j < colors.Length; j++)
            {
                colors[j] = color;
            }
            mf.mesh.colors = colors;
        }
    }

    /// <summary>
    /// Reuses the first inactive copy or makes a new one, then gives it one child per renderer of
    /// the model, named by the renderer's instance id so a reused copy finds the same child again.
    /// </summary>
    private GameObject CreateBlurObject(Vector3 pos)
    {
        GameObject go = null;

        for (int i = 0; i < m_Blurs.Count; i++)
        {
            if (m_Blurs[i] != null && !m_Blurs[i].activeSelf)
            {
                go = m_Blurs[i];
                go.SetActive(true);
                // Children are hidden first, and only those matching a current renderer are shown
                // again below.
                for (int j = 0; j < go.transform.childCount; j++)
                {
                    go.transform.GetChild(j).gameObject.SetActive(false);
                }
                // The slot is cleared because the caller appends the copy again at the end of the
                // list.
                m_Blurs[i] = null;
                break;
            }
        }
        if (go == null)
        {
            go = new GameObject();
        }

        go.layer = GData.m_CameraMap.gameObject.layer;
        go.transform.parent = m_BattleWnd.m_BattleMainScreen;
        go.transform.position = pos;


        //蒙皮
        foreach (SkinnedMeshRenderer smr in m_Adventure.m_Model.GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            Transform tempBone = go.transform.FindChild(smr.GetInstanceID().ToString());
            if (tempBone != null)
            {
                // An existing child gets the renderer's current pose baked again into its own
                // mesh.
                GameObject bone = tempBone.gameObject;
                bone.SetActive(true);
                bone.transform.position = smr.transform.position;
                bone.transform.rotation = smr.transform.rotation;
                smr.BakeMesh(bone.GetComponent<MeshFilter>().mesh);
            }
            else
            {
                GameObject bone = new GameObject(smr.GetInstanceID().ToString());
                bone.layer = GData.m_CameraMap.gameObject.layer;
                bone.transform.parent = go.transform;
                bone.transform.position = smr.transform.position;
                bone.transform.rotation = smr.transform.rotation;
                Mesh mesh = new Mesh();
                smr.BakeMesh(mesh);
                // The baked mesh is tracked in m_Meshs so that OnDestroy frees it.
                mesh.hideFlags = HideFlags.DontSave;
                mesh.MarkDynamic();
                m_Meshs.Add(mesh);
                bone.AddComponent<MeshFilter>().mesh = mesh;
                List<Material> materials = new List<Material>();
                foreach (Material material in smr.sharedMaterials)
                {
                    // Materials whose names start with FY/NpcOutline are dropped; the rest become
                    // transparent copies with VERTEX_COLOR enabled.
                    if (!material.name.StartsWith("FY/NpcOutline"))
                    {
                        materials.Add(m_BattleWnd.CreateTransparencyMaterial(material));
                        materials[materials.Count - 1].EnableKeyword("VERTEX_COLOR");
                    }
                }
                MeshRenderer mr = bone.AddComponent<MeshRenderer>();
                mr.sharedMaterials = materials.ToArray();
            }
        }



        //mesh
        foreach (MeshRenderer mr in m_Adventure.m_Model.GetComponentsInChildren<MeshRenderer>())
        {
            Transform tempBone = go.transform.FindChild(mr.GetInstanceID().ToString());
            if (tempBone != null)
            {
                // A plain mesh is copied only once, so a reused child only takes the new
                // transform.
                GameObject bone = tempBone.gameObject;
                bone.SetActive(true);
                bone.transform.position = mr.transform.position;
                bone.transform.rotation = mr.transform.rotation;
                bone.transform.localScale = mr.transform.lossyScale;
            }
            else
            {
                GameObject bone = new GameObject(mr.GetInstanceID().ToString());
                bone.layer = GData.m_CameraMap.gameObject.layer;
                bone.transform.parent = go.transform;
                bone.transform.position = mr.transform.position;
                bone.transform.rotation = mr.transform.rotation;
                bone.transform.localScale = mr.transform.lossyScale;
                Mesh mesh = Instantiate(mr.GetComponent<MeshFilter>().mesh) as Mesh;
                mesh.hideFlags = HideFlags.DontSave;
                mesh.MarkDynamic();
                m_Meshs.Add(mesh);
                bone.AddComponent<MeshFilter>().mesh = mesh;
                List<Material> materials = new List<Material>();
                foreach (Material material in mr.sharedMaterials)
                {
                    if (!material.name.StartsWith("FY/NpcOutline"))
                    {
                        materials.Add(m_BattleWnd.CreateTransparencyMaterial(material));
                        materials[materials.Count - 1].EnableKeyword("VERTEX_COLOR");
                    }
                }
                MeshRenderer bonemr = bone.AddComponent<MeshRenderer>();
                bonemr.sharedMaterials = materials.ToArray();
            }
        }
        return go;

    }

    protected override void OnUpdate(float time)
    {
        //创建拖影
        if (time * 1000 <= m_EffectData.nParam[0])
        {
            // Spawns enough copies that floor(time * rate) exist. Example: rate 20 at time 0.26 s
            // wants 5, so with 3 spawned n is 2, placed at the current position and halfway back
            // toward m_Pos, both shifted by Vector3.forward * 2.
            int n = (int)(time * m_EffectData.nParam[1]) - m_Blurs.Count;
            for (int i = 0; i < n; i++)
            {
                m_Blurs.Add(CreateBlurObject(m_Adventure.m_Model.transform.position + (m_Pos - m_Adventure.m_Model.transform.position) * i / (float)n + Vector3.forward * 2));
                SetAlpha(m_Blurs[m_Blurs.Count - 1], m_Color.a);
            }
            // Remembered so the next frame's copies spread over the path moved since this frame.
            m_Pos = m_Adventure.m_Model.transform.position;
        }
        float fPower = m_EffectData.nParam[4] / 100.0f;
        if (fPower <= 0.0f)
        {
            fPower = 1.0f;
        }
        //褪色
        for (int i = 0; i < m_Blurs.Count; i++)
        {
            if (m_Blurs[i] == null)
            {
                continue;
            }
            // This is the age of copy i since (i+1)/rate; a copy exists only once time reaches
            // that point, so the age is never negative.
            float blurtime = time - (i + 1) / (float)m_EffectData.nParam[1];
            if (blurtime * 1000 >= m_EffectData.nParam[3])
            {
                m_Blurs[i].gameObject.SetActive(false);
            }
            else
            {
                // Alpha falls from the tint's alpha to zero: a 500 ms fade at age 0.25 s with
                // power 1 gives half.
                SetAlpha(m_Blurs[i], Mathf.Lerp(0, m_Color.a, Mathf.Pow(1 - blurtime * 1000 / m_EffectData.nParam[3], fPower)));
            }
        }

        // The effect ends after the last spawn time plus one full fade.
        if (time * 1000 >= m_EffectData.nParam[0] + m_EffectData.nParam[3])
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Destroys the remaining copies and every mesh made for them.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < m_Blurs.Count; i++)
        {
            if (m_Blurs[i] != null)
            {
                Destroy(m_Blurs[i]);
            }
        }
        for (int i = 0; i < m_Meshs.Count; i++)
        {
            Destroy(m_Meshs[i]);
        }
    }
}
