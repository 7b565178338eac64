/*
 * Each frame copies the two serialized endpoints into the attached LineRenderer, so changes to
 * those fields appear at once; Awake matches the width to the board's line renderer.
 */
using ZalviZo;
using UnityEngine;

public class AnimateLineRenderer : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_linePos1;
    [SerializeField]
    private Vector3 m_linePos2;

    private LineRenderer m_line;


    void Awake()
    {
        m_line = GetComponent<LineRenderer>();
        m_line.widthMultiplier = BoardLoader.Instance.GetBoardManager.LineRenderer.widthMultiplier;
    }

    void Update()
    {
        if(m_line != null)
        {
            m_line.SetPosition(0, m_linePos1);
            m_line.SetPosition(1, m_linePos2);
        }
    }
}
