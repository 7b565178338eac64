/*
 * Pools line renderers made from one prefab. GetLineRenderer takes the oldest returned line or
 * instantiates a new one and activates it. ReturnLine deactivates a line and reparents it under
 * the pool for reuse.
 */
using System.Collections.Generic;
using ZalviZo;
using UnityEngine;

public class LineRendererPool : Singleton<LineRendererPool>
{

	[SerializeField]
	GameObject m_lineRendererPrefab;

	List<LineRenderer> m_lineRenderers = new List<LineRenderer>();

	public float GetMaterialAlpha()
	{
		return m_lineRendererPrefab.GetComponent<LineRenderer>().sharedMaterial.color.a;
	}

	public LineRenderer GetLineRenderer()
	{
		LineRenderer lineRenderer = null;
		if (m_lineRenderers.Count > 0)
		{
			lineRenderer = m_lineRenderers[0];
			m_lineRenderers.RemoveAt(0);
		}

		// This also covers a pooled line destroyed after it was returned, since Unity compares a
		// destroyed object equal to null.
		if (lineRenderer == null)
		{
			lineRenderer = GameObject.Instantiate(m_lineRendererPrefab).GetComponent<LineRenderer>();
		}

		lineRenderer.gameObject.SetActive(true);

		return lineRenderer;
	}

	public void ReturnLine(LineRenderer line)
	{
		line.transform.SetParent(transform);
		line.gameObject.SetActive(false);
		m_lineRenderers.Add(line);
	}

}
