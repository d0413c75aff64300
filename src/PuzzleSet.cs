/*
 * Shows a nine-cell grid in which only the cells listed in Puzzles are visible, optionally
 * restyled by Type. SetType then shows a type marker on each visible cell. SetType reads the grid
 * cells' active state, so it reflects the last SetData call.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleSet : MonoBehaviour
{
    public UISprite[] m_Grids = new UISprite[9];
    /// <summary>
    /// Holds the indices from the last SetData call in their given order.
    /// </summary>
    public List<int> m_Puzzles = new List<int>();
    public UISprite[] m_Types = new UISprite[9];

    public void SetData(int[] Puzzles, byte Type, bool IsType)
    {
        m_Puzzles.Clear();

        // An empty list hides the whole set, and m_Puzzles stays cleared.
        if (Puzzles.Length > 0)
        {
            gameObject.SetActive(true);

            foreach (UISprite m in m_Grids)
            {
                m.gameObject.SetActive(false);
            }

            // Each entry indexes m_Grids directly, so values run from 0 to 8. A repeated index
            // shows one cell but is added twice.
            for (int i = 0; i < Puzzles.Length; i++)
            {
                m_Grids[Puzzles[i]].gameObject.SetActive(true);

                if (IsType)
                {
                    // Type 1 gives "0540_1", Type 2 gives "0540_3", and any other value, including
                    // 0, gives "0540_2". When IsType is false, cells keep their previous sprite.
                    if (Type == 1)
                        m_Grids[Puzzles[i]].spriteName = "0540_1";
                    else if (Type == 2)
                        m_Grids[Puzzles[i]].spriteName = "0540_3";
                    else
                        m_Grids[Puzzles[i]].spriteName = "0540_2";
                }

                m_Puzzles.Add(Puzzles[i]);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetType(int Type)
    {
        for (int i = 0; i < m_Types.Length; i++)
        {
            // A marker is shown only where its grid cell is active on its own.
            m_Types[i].gameObject.SetActive(m_Grids[i].gameObject.activeSelf);
            if (m_Types[i].gameObject.activeSelf)
            {
                // The name is built by concatenation. Example: Type 0 gives "0036", and Type 4
                // gives "00310".
                m_Types[i].spriteName = "003" + (6 + Type).ToString();
                // Resizes the marker to its new sprite's native size.
                m_Types[i].MakePixelPerfect();
            }
        }
    }
}
