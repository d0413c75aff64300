/*
 * On start, loads the atlas object at m_AtlasPath, assigns its UIAtlas and the named sprite, and
 * optionally resizes pixel-perfect.
 */
using UnityEngine;

public class SetSprite : MonoBehaviour
{
    public UISprite m_Sprite;
    public string m_AtlasPath;
    public string m_SpriteName;
    public bool IsMakePixelPerfect;

	void Start () {
	    if(m_Sprite != null)
        {
            GameObject Go = GData.dataLoadManager.LoadObject(m_AtlasPath);

            // A failed load leaves the sprite untouched; if the object has no UIAtlas, atlas is
            // set to null.
            if(Go != null)
            {
                m_Sprite.atlas = Go.GetComponent<UIAtlas>();

                m_Sprite.spriteName = m_SpriteName;

                if(IsMakePixelPerfect)
                {
                    m_Sprite.MakePixelPerfect();                   
                }
                
            }
            
        }
	}
}
