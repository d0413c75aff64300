/*
 * On start, compares the camera aspect with 9:16 and shows m_UpDown when narrower, m_RightLeft
 * when wider, and neither when exactly equal.
 */
using UnityEngine;

public class RetinaControl : MonoBehaviour
{
    public GameObject m_UpDown;
    public GameObject m_RightLeft;

    void Start()
    {
        if (this.camera.aspect < 0.5625f)
        {
            m_RightLeft.SetActive(false);
            m_UpDown.SetActive(true);
        }
        else if (this.camera.aspect > 0.5625f)
        {
            m_RightLeft.SetActive(true);
            m_UpDown.SetActive(false);
           
        }
        else
        {
            m_RightLeft.SetActive(false);
            m_UpDown.SetActive(false);
        }
    }

 
}
