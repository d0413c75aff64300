/*
 * Freezes the current screen and plays a page turn over it. CreateSwitching spawns one overlay
 * under the main panel unless one exists. Its Awake at once renders each active, enabled game
 * camera in turn into a shared static texture shown on the sprite's own material. TurnPage then
 * waits a frame, restores the clear camera's clear flags, bends the sprite as a book page for 0.6
 * seconds of real time and destroys the overlay.
 */
using UnityEngine;
using System.Collections;

public class Switching : MonoBehaviour
{
    public UISprite m_Sprite;

    protected static RenderTexture m_RT;

    public static Switching g_Instance;

    public static void CreateSwitching()
    {
        CreateSwitching(true);
    }

    public static void CreateSwitching(bool turnPage)
    {
        if (g_Instance != null)
            return;

        GameObject obj = GameObject.Instantiate(GData.dataLoadManager.LoadObject("THSGUIEx/Common/Switching")) as GameObject;
        g_Instance = obj.GetComponent<Switching>();

        g_Instance.transform.parent = GData.m_MainPanel.transform;
        
        // Without turnPage the coroutine isn't started, so neither the clear-flag restore nor the
        // self-destroy in TurnPage happens.
        if (turnPage)
        {
            g_Instance.StartCoroutine(g_Instance.TurnPage());
        }
    }

    void Awake()
    {
        // A new material per instance keeps the snapshot texture on this sprite only, and
        // OnDestroy releases it. outerUV takes the background camera's viewport rect so the sprite
        // shows the region the cameras drew into.
        m_Sprite.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        m_Sprite.outerUV = GData.m_CameraBackground.camera.rect;
        m_Sprite.Radius = 0.1f;
        m_Sprite.type = UISprite.Type.Simple;
        this.GetComponent<UIPanel>().Refresh();
        
        // The texture is static: it is created once at 2048 by 2048 and reused by later overlays,
        // and DiscardContents drops the previous snapshot.
        if (m_RT == null)
        {
            m_RT = new RenderTexture(2048, 2048, 16, RenderTextureFormat.RGB565);
            m_RT.Create();
        }

        m_RT.DiscardContents();
        RenderTexture.active = m_RT;

        // Cameras render in this order, each drawing over the last, with the clear camera first;
        // one that is inactive or disabled is skipped.
        if (GData.m_CameraClear.gameObject.activeInHierarchy && GData.m_CameraClear.enabled)
        {            
            GData.m_CameraClear.targetTexture = m_RT;
            GData.m_CameraClear.Render();
            // Clearing is turned off here and put back to Skybox in TurnPage one frame later.
            GData.m_CameraClear.clearFlags = CameraClearFlags.Nothing;
            GData.m_CameraClear.targetTexture = null;
        }
        
        if (GData.m_CameraBackground.gameObject.activeInHierarchy && GData.m_CameraBackground.camera.enabled)
        {
            GData.m_CameraBackground.camera.targetTexture = m_RT;
            GData.m_CameraBackground.camera.Render();
            GData.m_CameraBackground.camera.targetTexture = null;
        }              

        if (GData.m_CameraMain.gameObject.activeInHierarchy && GData.m_CameraMain.camera.enabled)
        {            
            GData.m_CameraMain.camera.targetTexture = m_RT;
            GData.m_CameraMain.camera.Render();            
            GData.m_CameraMain.camera.targetTexture = null;
        }

        if (GData.m_CameraMap.gameObject.activeInHierarchy && GData.m_CameraMap.camera.enabled)
        {
            GData.m_CameraMap.camera.targetTexture = m_RT;
            GData.m_CameraMap.camera.Render();
            GData.m_CameraMap.camera.targetTexture = null;
        }

        if (GData.m_CameraBattle.gameObject.activeInHierarchy && GData.m_CameraBattle.camera.enabled)
        {
            GData.m_CameraBattle.camera.targetTexture = m_RT;
            GData.m_CameraBattle.camera.Render();
            GData.m_CameraBattle.camera.targetTexture = null;
        }        

        if (GData.m_CameraForeground.gameObject.activeInHierarchy && GData.m_CameraForeground.camera.enabled)
        {
            GData.m_CameraForeground.camera.targetTexture = m_RT;
            GData.m_CameraForeground.camera.Render();
            GData.m_CameraForeground.camera.targetTexture = null;
        }

        if (GData.m_CameraTalk.gameObject.activeInHierarchy && GData.m_CameraTalk.camera.enabled)
        {
            GData.m_CameraTalk.camera.targetTexture = m_RT;
            GData.m_CameraTalk.camera.Render();
            GData.m_CameraTalk.camera.targetTexture = null;
        }

        
        RenderTexture.active = null;
        m_Sprite.material.SetTexture("_MainTex", m_RT);
    }

    void OnDestroy()
    {
        if (m_Sprite.material != null)
        {
            Destroy(m_Sprite.material);
        }
    }

    public IEnumerator TurnPage()
    {
        yield return null;
        GData.m_CameraClear.clearFlags = CameraClearFlags.Skybox;
        m_Sprite.type = UISprite.Type.Book;

        float time = Time.realtimeSinceStartup;
        // Bend y falls from 1 to 0 while z rises from 0 to 1, so at 0.3 s it is (-1, 0.5, 0.5).
        while((Time.realtimeSinceStartup - time) < 0.6f)
        {            
            m_Sprite.Bend = new Vector3(-1f, 1.0f - (Time.realtimeSinceStartup - time) / 0.6f, (Time.realtimeSinceStartup - time) / 0.6f);

            yield return null;
        }
        
        GameObject.Destroy(gameObject);        
    }
}
